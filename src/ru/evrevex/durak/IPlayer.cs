namespace ru.evrevex.durak
{
	/// <summary>
	/// A seat at the table: its hand, name and index; Play makes a computer player move.
	/// </summary>
	public interface IPlayer
	{
		Deck Hand { get; }
		string Name { get; set; }
		int PlayerIndex { get; }
		void Play(params object[] args);
	}
}
