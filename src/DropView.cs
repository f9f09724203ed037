/*
 * Moves the cards of the discard Deck to this transform's position face down and reports
 * "EventOnRefreshDrop" when they arrive. Refresh counts the cards whose views are not yet tracked
 * and starts a transition for each. HandleOnMoveEnd adopts each arriving view, and after the last
 * arrival Update waits 0.5 seconds before raising the event. If no card is new, the event is
 * raised at once. FastRefresh places every card instantly and raises nothing.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;

public class DropView : GameComponentBase, IGameComponent
{
	private Deck collection;

	private List<CardView> views;

	/// <summary>
	/// Number of views sent moving by the current Refresh; finishCountCards counts how many have
	/// arrived.
	/// </summary>
	private int startCountCards;

	private int finishCountCards;

	private bool timerOn;

	private float df;

	public override event DLogicEvent OnResult;

	public void Init(params object[] args)
	{
		args = (args[0] as object[]);
		this.collection = (Deck)args[0];
		this.views = new List<CardView>();
		this.collection.OnRemoved += this.HandleOnRemoved;
	}

	public void Refresh(params object[] args)
	{
		this.startCountCards = 0;
		this.finishCountCards = 0;
		// Counting first fixes the target before any transition can finish and bump
		// finishCountCards.
		foreach (ICard card in this.collection)
		{
			if (this.views.IndexOf(((Card)card).view) == -1)
			{
				this.startCountCards++;
			}
		}
		// Resetting the timer cancels a delay left pending by an earlier refresh.
		this.timerOn = false;
		this.df = 0f;
		if (this.startCountCards == 0)
		{
			this.OnResult(this, new LogicEventArgs("EventOnRefreshDrop", new object[0]));
		}
		else
		{
			foreach (ICard card2 in this.collection)
			{
				if (this.views.IndexOf(((Card)card2).view) == -1)
				{
					((Card)card2).view.gameObject.tag = "Drop";
					((Card)card2).view.SetRubashka();
					((Card)card2).view.OnTransitionEnd += this.HandleOnMoveEnd;
					((Card)card2).view.InitTransition(base.transform.position, 0.15f);
				}
			}
		}
	}

	public void FastRefresh(params object[] args)
	{
		foreach (ICard card in this.collection)
		{
			this.views.Add(((Card)card).view);
			((Card)card).view.gameObject.tag = "Drop";
			((Card)card).view.SetRubashka();
			((Card)card).view.transform.SetParent(base.transform, false);
			((Card)card).view.transform.position = base.transform.position;
		}
	}

	private void HandleOnMoveEnd(object[] args)
	{
		// For example, with 3 new cards the third arrival makes 3 == 3 and starts the 0.5-second
		// delay.
		this.finishCountCards++;
		((CardView)args[0]).transform.SetParent(base.transform, false);
		((CardView)args[0]).OnTransitionEnd -= this.HandleOnMoveEnd;
		this.views.Add((CardView)args[0]);
		if (this.finishCountCards == this.startCountCards)
		{
			this.timerOn = true;
		}
	}

	private void Update()
	{
		if (this.timerOn)
		{
			this.df += Time.deltaTime;
			if (this.df > 0.5f)
			{
				this.timerOn = false;
				this.df = 0f;
				this.OnResult(this, new LogicEventArgs("EventOnRefreshDrop", new object[0]));
			}
		}
	}

	private void HandleOnRemoved(object[] args)
	{
		// Keeps views in step when a card leaves the discard deck.
		this.views.Remove(((Card)args[0]).view);
	}

	/// <summary>
	/// Joins the CardIds with commas (ids 5 and 12 give "5,12"), strips the trailing comma and
	/// stores the result in PlayerPrefs under "saved_drop".
	/// </summary>
	private void SaveDrop()
	{
		string text = string.Empty;
		foreach (Card card in this.collection)
		{
			text = text + card.CardId + ",";
		}
		if (text.Length > 0)
		{
			text = text.Substring(0, text.Length - 1);
		}
		Debug.LogError("SAVED " + text);
		PlayerPrefs.SetString("saved_drop", text);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Forgets the tracked views and stops listening for removals, leaving the card objects in
	/// place.
	/// </summary>
	public void Clear(params object[] args)
	{
		this.views.Clear();
		this.collection.OnRemoved -= this.HandleOnRemoved;
	}
}
