/// <summary>
/// Command 3 takes no arguments; the request is only the code as text.
/// </summary>
public class ExitRoomRequestCmd: BaseRequestCmd{
	
	public ExitRoomRequestCmd () : base(3, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd.ToString();
	}
}
