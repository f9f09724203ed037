/// <summary>
/// Formats command 82 as code|idMsg, with idMsg set by the constructor.
/// </summary>
public class NewChatMessageRequestCmd: BaseRequestCmd{
	private int idMsg = -1;
	public NewChatMessageRequestCmd (int id) : base(82, null) {
		idMsg = id;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + idMsg;
	}
}
