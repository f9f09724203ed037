/*
 * Formats command 2 as code|RoomUuid|HumanMultiplayerIndex|flag. The flag is 1 when the
 * controller's GAME_WITH_FRIENDS is set and 0 otherwise.
 */
using ru.evrevex.durak;

public class RoomConnectRequestCmd: BaseRequestCmd{
	public RoomConnectRequestCmd (MainGameController mgc) : base(2, mgc) {

	}
	
	public override string ToRequest () {
		string isWithFriends = "0";
		if(Controller.GAME_WITH_FRIENDS) isWithFriends = "1";
		return this.Cmd + "|" +
			this.Controller.RoomUuid + "|" +
			this.Controller.HumanMultiplayerIndex + "|" +
			isWithFriends;
	}
}
