/// <summary>
/// Sends command 133 as the code, a pipe, then the ids text unchanged.
/// </summary>
public class AckMailCmd: BaseRequestCmd{
	private string ids = string.Empty;
	public AckMailCmd (string ids) : base(133, null) {
		this.ids = ids;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + ids;
	}
}
