/// <summary>
/// Take command 14; the override just returns SocketRequestCmd's code|id form.
/// </summary>
public class TakeRequestCmd: SocketRequestCmd{
	public TakeRequestCmd ( int id) : base(14, id) {
		
	}
	
	public override string ToRequest () {
		return base.ToRequest ();
	}
}
