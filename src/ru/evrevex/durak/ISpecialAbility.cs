namespace ru.evrevex.durak
{
	/// <summary>
	/// A special ability of online games, bought for coins and refreshed by the server.
	/// </summary>
	public interface ISpecialAbility
	{
		string Title { get; }
		float Cost { get; }
		bool IsPurchased { get; set; }
		bool IsRefreshed { get; set; }
	}
}
