/// <summary>
/// Formats command 111 as the code, a pipe, then the text given to the constructor.
/// </summary>
public class AdvancedChatMessageRequestCmd: BaseRequestCmd{
	private string text = string.Empty;
	public AdvancedChatMessageRequestCmd (string t) : base(111, null) {
		text = t;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + text;
	}
}
