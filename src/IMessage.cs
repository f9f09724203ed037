/// <summary>
/// A message of the advanced chat, by the seat that sent it.
/// </summary>
public interface IMessage
{
	int SenderIndex { get; }
}
