/// <summary>
/// Formats command 137 as code|id|index, with both taken unchanged from the constructor.
/// </summary>
public class InvateFriendToGameCmd: BaseRequestCmd{
	private int id;
	private int index;
	public InvateFriendToGameCmd (int id, int index) : base(137, null) {
		this.id = id;
		this.index = index;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id + "|" + index;
	}
}
