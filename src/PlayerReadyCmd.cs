/// <summary>
/// Command 9 takes no arguments; the request is only the code.
/// </summary>
public class PlayerReadyCmd: BaseRequestCmd{
	
	public PlayerReadyCmd () : base(9, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd.ToString();
	}
}
