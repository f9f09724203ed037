/// <summary>
/// Formats command 134 as code|id|action, with both values passed in by the caller.
/// </summary>
public class FriendshipMailCmd: BaseRequestCmd{
private int id;
private int action;
public FriendshipMailCmd (int id, int action) : base(134, null) {
	this.id = id;
	this.action = action;
}

public override string ToRequest () {
	return Cmd + "|" + id + "|" + action;
}
}
