/*
 * Formats command 2222 as code|RoomUuid|HumanMultiplayerIndex|Pincode. All three values come from
 * the controller when ToRequest runs.
 */
using ru.evrevex.durak;

public class PrivateRoomConnectRequestCmd: BaseRequestCmd{
	public PrivateRoomConnectRequestCmd (MainGameController mgc) : base(2222, mgc) {
		
	}
	
	public override string ToRequest () {
		return this.Cmd + "|" +
			this.Controller.RoomUuid + "|" +
			this.Controller.HumanMultiplayerIndex + "|" +
			this.Controller.Pincode;
	}
}
