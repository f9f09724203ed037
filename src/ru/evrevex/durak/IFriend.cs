namespace ru.evrevex.durak
{
	/// <summary>
	/// An entry of the friends lists.
	/// </summary>
	public interface IFriend
	{
		int Id { get; }
		string Name { get; }
	}
}
