namespace ru.evrevex.durak
{
	/// <summary>
	/// A card as views and decks see it.
	/// </summary>
	public interface ICard
	{
		string CardId { get; }
		Deck Collection { get; }
	}
}
