/*
 * Builds find-game command 6 from the controller's MultiplayerFilter, a string of
 * underscore-separated prefix:value tokens. Each token is found by its prefix and converted by a
 * small helper. The results are joined by pipes after game_id, and a constant 2 field goes last.
 */
using System;
using ru.evrevex.durak;

public class FindGameRequestCmd: BaseRequestCmd{
	private String game_id ="01";
	private string mp_type = "10";
	
	public FindGameRequestCmd (MainGameController mgc) : base(6, mgc) {

	}
	
	public override string ToRequest () {

		// The request uses a different order from the extraction here: players, bets, game type,
		// cards, throw type.
		string gameType = GetGameType (GetByPrefix ("game:", this.Controller.MultiplayerFilter));
		string throwType = GetThrowType (GetByPrefix ("mode:", this.Controller.MultiplayerFilter));
		string playersCount = GetPlayersCount (GetByPrefix ("players:", this.Controller.MultiplayerFilter));
		string cardsCount = GetCardsCount (GetByPrefix ("cards:", this.Controller.MultiplayerFilter));
		string betsCount = GetBetsCount (GetByPrefix ("bets:", this.Controller.MultiplayerFilter));

		Debug.Log (Cmd + "|" + game_id + "|" + playersCount + "|" + betsCount + "|" + gameType + "|" + cardsCount + "|" + throwType);
		// The logged line leaves out the trailing |2 that the returned request carries.
		return Cmd + "|" + game_id + "|" + playersCount + "|" + betsCount + "|" + gameType + "|" + cardsCount + "|" + throwType + "|2";
	}

	/// <summary>
	/// Returns the first token that starts with prefix, with the prefix removed. For example,
	/// 'game:1,0' gives '1,0'. If no token matches, it returns an empty string.
	/// </summary>
	private string GetByPrefix(string prefix, string str){
		string[] filters = str.Split ('_');
		foreach (var item in filters) {
			if (item.StartsWith (prefix))
				return item.Replace (prefix, string.Empty);
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Reads two comma-separated flags: '1,1' gives 00, '1,0' gives 01, '0,1' gives 02, and any
	/// other pair gives an empty field.
	/// </summary>
	private string GetGameType(string games){
		string[] chGames = games.Split (',');
		string gameType = string.Empty;
		if (chGames [0] == "1" && chGames [1] == "1") {
			return "00";
		} else {
			if (chGames [0] == "1") return "01";
			if (chGames [1] == "1") return "02";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Maps the mode token's two flags the same way GetGameType maps the game flags.
	/// </summary>
	private string GetThrowType(string modes){
		string[] chModes = modes.Split (',');
		string throwType = string.Empty;
		if (chModes [0] == "1" && chModes [1] == "1") {
			return "00";
		} else {
			if (chModes [0] == "1") return "01";
			if (chModes [1] == "1") return "02";
		}
		return string.Empty;
	}
	
	private string GetPlayersCount(string players){
		return players;
	}
	
	/// <summary>
	/// Drops the commas and joins the parts, so '1,0,1' becomes '101'.
	/// </summary>
	private string GetCardsCount(string cards){
		string[] arrCards = cards.Split (',');
		string str = string.Empty;
		foreach (var i in arrCards)
			str += i;
		return str;
	}
	
	private string GetBetsCount(string bets){
		return bets;
	}
}
