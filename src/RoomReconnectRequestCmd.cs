/*
 * Formats command 4 as code|RoomUuid|lastResponseId, taking both from the controller when the
 * request is built.
 */
using ru.evrevex.durak;

public class RoomReconnectRequestCmd: BaseRequestCmd{
	public RoomReconnectRequestCmd (MainGameController mgc) : base(4, mgc) {
		
	}
	
	public override string ToRequest () {
		return this.Cmd + "|" +
			this.Controller.RoomUuid + "|" + 
			this.Controller.lastResponseId;
	}
}
