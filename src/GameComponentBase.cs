using UnityEngine;
using ru.evrevex.logic;

/// <summary>
/// Base of the views an assigner collects from its GameObject.
/// </summary>
public class GameComponentBase : MonoBehaviour, IGameComponent
{
	public virtual event DLogicEvent OnResult;

	public virtual void Show (params object[] args)
	{
	}

	public virtual void Hide (params object[] args)
	{
	}
}
