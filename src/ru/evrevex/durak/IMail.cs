namespace ru.evrevex.durak
{
	/// <summary>
	/// A mail item; MsgId tells its kind (system mail or a friendship request).
	/// </summary>
	public interface IMail
	{
		int Id { get; }
		int MsgId { get; }
	}
}
