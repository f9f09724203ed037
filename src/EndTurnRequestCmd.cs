/// <summary>
/// End-turn command 13; the override just returns SocketRequestCmd's code|id form.
/// </summary>
public class EndTurnRequestCmd: SocketRequestCmd{
	public EndTurnRequestCmd ( int id) : base(13, id) {

	}
	
	public override string ToRequest () {
		return base.ToRequest ();
	}
}
