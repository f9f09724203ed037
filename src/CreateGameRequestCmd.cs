/*
 * Builds command 1 from the controller's current single-game settings, read when ToRequest runs.
 * The fixed game_id and mp_type come first, then player count, bet, game type, card count and
 * throw-in mode, all joined by pipes.
 */
using System;
using ru.evrevex.durak;

public class CreateGameRequestCmd: BaseRequestCmd{
	private String game_id ="01";
	private string mp_type = "15";
	
	public CreateGameRequestCmd (MainGameController mgc) : base(1, mgc) {

	}
	
	public override string ToRequest () {

		string cardGameType = string.Empty;
		// A game type other than these two leaves the field empty, giving two adjacent pipes.
		switch (this.Controller.SingleGameType) {
			case PreMatchGameType.GameTypeDurak: cardGameType = "01"; break;
			case PreMatchGameType.GameTypePerevodnoy: cardGameType = "02"; break;
		}

		string throwIn = string.Empty;
		if (this.Controller.AllPlayersThrowIn) {
			throwIn = "01";
		}else {
			throwIn = "02";	
		}

		// GameBetCount indexes StaticHelpers.MainGameBets, so the bet value itself is sent, not
		// the index.
		string betGame = string.Empty + StaticHelpers.MainGameBets [this.Controller.GameBetCount];
		 
		return this.Cmd + "|" + 
			game_id + "|" + 
			mp_type + "|" + 
			this.Controller.CountPlayers + "|" + 
			betGame + "|" + 
			cardGameType + "|" + 
			this.Controller.SingleCardCount + "|" + 
			throwIn;
	}
}
