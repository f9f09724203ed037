/*
 * Holds the data for one room in the server list, for display in a MoneyGameCollection. The
 * constructor sets most fields once, and properties expose them read-only. ActiveGame, IsShowGame,
 * CountPlayers and SetNames raise events so a bound view can react. MoneyGameLogic reads Cost,
 * Pass, GameType and the photon fields when the player picks a room.
 */
using ru.evrevex.durak;


public class MoneyGameModel : IMoneyGame 
{
	//Уникальный идентификатор комнаты
	string id;
	
	//Название 
	string name;
	
	//вхождение
	int cost;
	
	//Количество игроков в комнате
	int countPlayers;
	
	int countCards;
	
	string gameType;
	bool isAllThrowIn;
	
	string pass;
	
	public bool activeGame;
	public bool showGame;
	
	MoneyGameCollection collection;
	
	public ItemMoneyGameView view;
	
	/// <summary>
	/// The defaults of -1 and empty strings mean a field was not given. MoneyGameLogic.InitGames
	/// builds ph_host from two colon fields joined again with ':', and ph_name from the last field.
	/// </summary>
	public MoneyGameModel (string id = "", 
	                       string name = "", 
	                       int cost = -1, 
	                       int cPlayers = -1, 
	                       int cCards = -1,
	                       string gType = "",
	                       bool isAll = true,
	                       bool active = false,
	                       bool show = true,
	                       string pass = "",
							string ph_host = "",
							string ph_name = ""
	 ) 
	{
		this.id = id;
		this.name = name;
		this.cost = cost;
		this.countPlayers = cPlayers;
		this.countCards = cCards;
		this.gameType = gType;
		this.isAllThrowIn = isAll;
		this.activeGame = active;
		this.showGame = show;
		this.pass = pass;

		this.photonHost = ph_host;
		this.photonName = ph_name;
	}

	public event MainGameController.DChanged OnActiveChange;
	public event MainGameController.DChanged OnCountPlayerChange;
	public event MainGameController.DChanged OnCostChange;
	public event MainGameController.DChanged OnShowChange;
	public event MainGameController.DChanged OnNameRoomChange;

	public bool ActiveGame 
	{
		set 
		{
			// The field is stored before the event fires, so a handler that reads ActiveGame sees
			// the new value.
			activeGame = value;
			
			OnActiveChange(value);
		}
		
		get 
		{
			return activeGame;
		}
	}
	
	//Присвоение текущего значения игроков в комнате
	public void SetPlayers (int count)
	{
		CountPlayers = count;
	}
	
	//Присвоение названия комнаты
	public void SetNames (string names)
	{
		OnNameRoomChange (names);
	}
	
	//Возвращение уникального идентификатора комнаты
	public string Id {
		get {
			return id;
		}
	}
	
	//Возварщение имени комнаты
	public string Name {
		get {
			return name;
		}
	}
	
	//Возвращение вхождение комнаты
	public int Cost {
		get {
			return cost;
		}
	}
	
	public int CountPlayers
	{
		get
		{
			return countPlayers;
		}

		set 
		{
			// Handlers receive the new count as the event argument.
			OnCountPlayerChange(value);
		}
	}
	
	public string GameType
	{
		get 
		{
			return gameType;
		}
	}
	
	public int CountCards 
	{
		get 
		{
			return countCards;
		}
	}
	
	public bool IsAllThrowIn
	{
		get 
		{
			return isAllThrowIn;
		}
	}
	
	public string Pass
	{
		get 
		{
			return pass;
		}
	}

	public MoneyGameCollection Collection 
	{
		get 
		{
			return collection;
		}
		
		set 
		{
			collection = value;
		}
	}
	
	/// <summary>
	/// MoneyGameLogic sets this to false to hide rooms that don't fit the current open or private
	/// mode.
	/// </summary>
	public bool IsShowGame
	{
		set 
		{
			showGame = value;
			
			// Raised on every set, even when the value is the same as before.
			OnShowChange(value);
		}
		
		get
		{
			return showGame;
		}
	}

	public string photonHost;
	public string photonName;
}
