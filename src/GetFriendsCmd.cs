/// <summary>
/// Formats command 140 as code|mode, with mode taken from the constructor.
/// </summary>
public class GetFriendsCmd: BaseRequestCmd{
	private int mode;
	public GetFriendsCmd (int mode) : base(140, null) {
		this.mode = mode;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + mode;
	}
}
