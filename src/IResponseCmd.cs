/// <summary>
/// A game server reply split from its pipe-separated text: command, result, step id and the whole text.
/// </summary>
public interface IResponseCmd
{
	int Cmd { get; }
	int Result { get; }
	int StepId { get; }
	string Body { get; }
}
