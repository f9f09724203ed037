/// <summary>
/// Formats command 127 as code|id; id is never assigned, so it sends 0.
/// </summary>
public class CheckDailyBonusCmd: BaseRequestCmd{
	private int id;
	public CheckDailyBonusCmd () : base(127, null) {
		
	}
	
	public override string ToRequest () {
		return Cmd + "|" + id;
	}
}
