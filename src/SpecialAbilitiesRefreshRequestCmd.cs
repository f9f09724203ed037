/// <summary>
/// Formats command 22 as code|body; unlike the buy command, it has no game id field.
/// </summary>
public class SpecialAbilitiesRefreshRequestCmd: BaseRequestCmd{
	private string body;
	public SpecialAbilitiesRefreshRequestCmd (string _body) : base (22, null) {
		this.body = _body;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + body;
	}
}
