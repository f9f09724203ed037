/// <summary>
/// Command 130 takes no arguments; the request is only the code.
/// </summary>
public class PlayerInfoRequestCmd: BaseRequestCmd{
	
	public PlayerInfoRequestCmd () : base(130, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd.ToString();
	}
}
