/// <summary>
/// Formats command 128 as code|id; id is never assigned, so 0 is sent.
/// </summary>
public class GetDailyBonusCmd: BaseRequestCmd{
	private int id;
	public GetDailyBonusCmd () : base(128, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id;
	}
}
