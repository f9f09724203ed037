/*
 * Formats command 222 as code|RoomUuid|HumanMultiplayerIndex, read from the controller when
 * ToRequest runs, not at construction.
 */
using ru.evrevex.durak;

public class PhotonRoomConnectRequestCmd: BaseRequestCmd{
	public PhotonRoomConnectRequestCmd (MainGameController mgc) : base(222, mgc) {
		
	}
	
	public override string ToRequest () {
		return this.Cmd + "|" +
			this.Controller.RoomUuid + "|" +
			this.Controller.HumanMultiplayerIndex;
	}
}
