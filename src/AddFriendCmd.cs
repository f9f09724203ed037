/// <summary>
/// Formats command 135 as code|id|action; action is never assigned, so it keeps its default 0.
/// </summary>
public class AddFriendCmd: BaseRequestCmd{
	private int id;
	private int action;
	public AddFriendCmd (int id) : base(135, null) {
		this.id = id;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id + "|" + action;
	}
}
