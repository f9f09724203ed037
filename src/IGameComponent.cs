using ru.evrevex.logic;

/// <summary>
/// A view that answers the logic through OnResult.
/// </summary>
public interface IGameComponent
{
	event DLogicEvent OnResult;
}
