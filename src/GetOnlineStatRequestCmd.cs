/// <summary>
/// Command 56 takes no arguments; the request is only the code.
/// </summary>
public class GetOnlineStatRequestCmd: BaseRequestCmd{
	public GetOnlineStatRequestCmd () : base(56, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd.ToString();
	}
}
