/// <summary>
/// An open online room as the room list shows it.
/// </summary>
public interface IMoneyGame
{
	string Id { get; }
	string Name { get; }
	int Cost { get; }
	int CountPlayers { get; set; }
	string GameType { get; }
	int CountCards { get; }
	bool IsAllThrowIn { get; }
	string Pass { get; }
	MoneyGameCollection Collection { get; set; }
}
