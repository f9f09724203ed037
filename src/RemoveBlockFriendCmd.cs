/// <summary>
/// Formats command 136 as code|id|2; the initializer fixes action at 2.
/// </summary>
public class RemoveBlockFriendCmd: BaseRequestCmd{
	private int id;
	private int action = 2;
	public RemoveBlockFriendCmd (int id) : base(136, null) {
		this.id = id;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id + "|" + action;
	}
}
