/// <summary>
/// Uses command 136 like RemoveBlockFriendCmd but sends action 0, its unassigned default.
/// </summary>
public class RemoveFriendCmd: BaseRequestCmd{
	private int id;
	private int action;
	public RemoveFriendCmd (int id) : base(136, null) {
		this.id = id;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id + "|" + action;
	}
}
