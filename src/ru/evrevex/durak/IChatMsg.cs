namespace ru.evrevex.durak
{
	/// <summary>
	/// A chat phrase: its id, tag, text key and whether the player chose it.
	/// </summary>
	public interface IChatMsg
	{
		int Id { get; }
		string Tag { get; }
		string Msg { get; }
		bool IsSelected { get; set; }
	}
}
