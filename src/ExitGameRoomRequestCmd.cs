/// <summary>
/// Command 333 takes no arguments; the request is only the code.
/// </summary>
public class ExitGameRoomRequestCmd: BaseRequestCmd{
	
	public ExitGameRoomRequestCmd () : base(333, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd.ToString();
	}
}
