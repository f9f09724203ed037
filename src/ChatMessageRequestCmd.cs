/// <summary>
/// Formats command 80 as code|idMsg; the -1 start value is always replaced by the constructor.
/// </summary>
public class ChatMessageRequestCmd: BaseRequestCmd{
	private int idMsg = -1;
	public ChatMessageRequestCmd (int id) : base(80, null) {
		this.idMsg = id;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + idMsg;
	}
}
