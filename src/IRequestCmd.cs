/// <summary>
/// A command to the game server: its number and its pipe-separated text.
/// </summary>
public interface IRequestCmd
{
	int Cmd { get; }
	string ToRequest();
}
