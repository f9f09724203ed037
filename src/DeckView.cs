/*
 * Mirrors a Deck model as CardView objects parented under this transform and reports finished
 * steps to game logic through OnResult. Init subscribes to the deck's add and remove events: each
 * added card without a view gets one built from the prefab off screen, and every change updates
 * the count in deckInfo. Refresh and FastRefresh reset every view to a face-down, rotated deck
 * pose, and the trump methods then offset the trump card, reveal its face and set the suit icon.
 * After that, Update hides the deck once defTime elapses. The deckInfo button calls ShowDeck and
 * HideDeck. Init must run before deck events or refreshes.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;

public class DeckView : GameComponentBase, IGameComponent
{

	public Canvas mainCanvas;

	public Image darkBg;

	public DeckInfoController deckInfo;

	public GameObject cardPrefab;

	private Deck collection;

	private List<CardView> views;

	/// <summary>
	/// On-screen home of the deck, captured in Start and restored by Refresh, FastRefresh and
	/// ShowDeck.
	/// </summary>
	private Vector3 startPosition;

	private Vector3 startDarkBgPosition;

	private bool timerOn;

	/// <summary>
	/// Seconds before the auto-hide in Update: 2 after the animated trump move, 0.5 after
	/// FastRefreshTrumpCard.
	/// </summary>
	private float defTime = 2f;

	private float df;

	public override event DLogicEvent OnResult;

	private void Start()
	{
		this.startPosition = base.transform.position;
		this.startDarkBgPosition = this.darkBg.transform.position;
		// Pushes the dark background 10000 units left so it stays hidden until ShowDeck restores
		// startDarkBgPosition.
		this.darkBg.transform.position = new Vector3(this.darkBg.transform.position.x - 10000f, this.darkBg.transform.position.y, this.darkBg.transform.position.z);
		this.deckInfo.OnButtonActive += delegate(object[] args)
		{
			// The button passes its state as args[0]: "down" shows the deck, "up" hides it, and
			// any other value is ignored.
			string a = (string)args[0];
			if (a != null)
			{
				if (a == "down")
				{
					this.ShowDeck();
				}
				else if (a == "up")
				{
					this.HideDeck(new object[0]);
				}
			}
		};
	}

	private void Update()
	{
		if (this.timerOn)
		{
			this.df += Time.deltaTime;
			// Fires on the first frame on which the accumulated time exceeds defTime. The timer
			// then resets, so it fires only once per start.
			if (this.df > this.defTime)
			{
				this.timerOn = false;
				this.df = 0f;
				this.HideDeck(new object[0]);
			}
		}
	}

	public void Init(params object[] args)
	{
		// The arguments arrive wrapped in an outer array, so the first element is unwrapped and
		// the Deck is its first entry. The trump methods unwrap the same way.
		args = (args[0] as object[]);
		this.collection = (Deck)args[0];
		this.collection.OnAdded += this.HandleOnAdded;
		this.collection.OnRemoved += this.HandleOnRemoved;
		this.views = new List<CardView>();
	}

	private void HandleOnAdded(object[] args)
	{
		// Skips cards whose view is already tracked, so re-adding a card does not create a second
		// view.
		if (this.views.IndexOf(((Card)args[0]).view) == -1)
		{
			this.CreateItem((ICard)args[0]);
		}
		this.RefreshDeckCount();
	}

	private void HandleOnRemoved(object[] args)
	{
		this.RefreshDeckCount();
	}

	private void CreateItem(ICard card)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.cardPrefab);
		// The name uses the deck's count minus one at the time of the event.
		gameObject.name = "card" + (this.collection.Count - 1);
		gameObject.transform.SetParent(base.transform, false);
		gameObject.GetComponent<CardView>().SetCardAtlas();
		gameObject.GetComponent<CardView>().SetSprite(card.CardId);
		gameObject.GetComponent<CardView>().model = card;
		((Card)card).view = gameObject.GetComponent<CardView>();
		((Card)card).view.GetComponent<RectTransform>().sizeDelta = new Vector2(156f, 226f);
		((Card)card).view.GetComponent<RectTransform>().position = new Vector3(0f, -1000f, 0f);
		// Tracking the view here lets Refresh, FastRefresh and Clear reach every card created for
		// this deck.
		this.views.Add(gameObject.GetComponent<CardView>());
	}

	public void Refresh(params object[] args)
	{
		// Sibling order follows creation order, so the first created view is drawn at the bottom
		// of the stack.
		int num = 0;
		base.transform.position = this.startPosition;
		foreach (CardView cardView in this.views)
		{
			cardView.SetRubashka();
			cardView.tag = "Deck";
			cardView.transform.SetSiblingIndex(num);
			num++;
			cardView.transform.localScale = new Vector3(1f, 1f, 1f);
			cardView.transform.eulerAngles = new Vector3(0f, 0f, 110f);
			cardView.InitRotate(base.transform.eulerAngles);
			cardView.InitTransition(this.startPosition, 0.1f);
			cardView.isActiveToDrag = true;
			cardView.isActiveToHover = true;
			cardView.transform.SetParent(base.transform, false);
			cardView.transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
			cardView.ShadowHide();
		}
		// The result is raised right after the transitions start, not when they finish.
		this.OnResult(this, new LogicEventArgs("EventOnRefreshDeckEnd", new object[0]));
	}

	public void RefreshTrumpCard(params object[] args)
	{
		args = (args[0] as object[]);
		((Card)args[0]).view.OnTransitionEnd += this.HandleOnMoveTrumpEnd;
		((Card)args[0]).view.transform.SetAsFirstSibling();
		((Card)args[0]).view.InitTransition(new Vector3(((Card)args[0]).view.GetComponent<RectTransform>().position.x + 50f, ((Card)args[0]).view.GetComponent<RectTransform>().position.y + 20f, ((Card)args[0]).view.GetComponent<RectTransform>().position.z));
		((Card)args[0]).view.InitRotate(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 110f));
		// The trump card moves 50 right and 20 up from its current position and turns from 0 to
		// 110 degrees. HandleOnMoveTrumpEnd then reveals its face.
		this.RefreshTrumpSuitImg(((Card)args[0]).SuitCard);
	}

	/// <summary>
	/// Same reset as Refresh, but with a 0.15 transition, no shadow hiding and a different result
	/// event name.
	/// </summary>
	public void FastRefresh(params object[] args)
	{
		int num = 0;
		base.transform.position = this.startPosition;
		foreach (CardView cardView in this.views)
		{
			cardView.SetRubashka();
			cardView.tag = "Deck";
			cardView.transform.SetSiblingIndex(num);
			num++;
			cardView.transform.localScale = new Vector3(1f, 1f, 1f);
			cardView.transform.eulerAngles = new Vector3(0f, 0f, 110f);
			cardView.InitRotate(base.transform.eulerAngles);
			cardView.InitTransition(this.startPosition, 0.15f);
			cardView.isActiveToDrag = true;
			cardView.isActiveToHover = true;
			cardView.transform.SetParent(base.transform, false);
			cardView.transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
		this.OnResult(this, new LogicEventArgs("EventOnFastRefreshDeckEnd", new object[0]));
	}

	public void FastRefreshTrumpCard(params object[] args)
	{
		args = (args[0] as object[]);
		((Card)args[0]).view.transform.position = new Vector3(base.transform.position.x + 50f, base.transform.position.y + 20f, base.transform.position.z);
		((Card)args[0]).view.transform.eulerAngles = new Vector3(0f, 0f, 110f);
		((Card)args[0]).view.SetSprite(((Card)args[0]).view.model.CardId);
		this.RefreshTrumpSuitImg(((Card)args[0]).SuitCard);
		this.RefreshDeckCount();
		((Card)args[0]).view.transform.SetParent(base.transform, false);
		((Card)args[0]).view.transform.SetAsFirstSibling();
		// A shorter auto-hide than the animated path, which uses 2 seconds.
		this.defTime = 0.5f;
		this.timerOn = true;
		this.deckInfo.Show();
	}

	public void DeckInfoHide(params object[] arg)
	{
		this.deckInfo.Hide();
	}

	private void HandleOnMoveTrumpEnd(object[] args)
	{
		((CardView)args[0]).OnTransitionEnd -= this.HandleOnMoveTrumpEnd;
		((CardView)args[0]).SetSprite(((CardView)args[0]).model.CardId);
		// The handler unsubscribes first so it runs once per trump move, then shows the face
		// sprite, reports, and starts the 2-second hide timer.
		this.OnResult(this, new LogicEventArgs("EventOnRefreshTrumpCardEnd", new object[0]));
		this.deckInfo.Show();
		this.defTime = 2f;
		this.timerOn = true;
	}

	private void HandleOnMoveEnd(object[] args)
	{
		((CardView)args[0]).OnTransitionEnd -= this.HandleOnMoveEnd;
		this.OnResult(this, new LogicEventArgs("EventOnRefreshDeckEnd", new object[0]));
	}

	public void RefreshDeckCount()
	{
		this.deckInfo.SetDeckCount(this.collection.Count);
	}

	public void RefreshTrumpSuitImg(Card.CardSuits cv)
	{
		this.deckInfo.SetSuitImg(cv);
	}

	public void ShowDeck()
	{
		// Does nothing when the deck is empty.
		if (this.collection.Count > 0)
		{
			base.transform.position = this.startPosition;
			this.darkBg.transform.position = this.startDarkBgPosition;
			this.mainCanvas.enabled = true;
		}
	}

	public void HideDeck(params object[] args)
	{
		this.mainCanvas.enabled = false;
		// The deck goes to a fixed offset from startPosition, but darkBg moves 10000 units from
		// wherever it is; ShowDeck restores both stored positions.
		base.transform.position = new Vector3(this.startPosition.x - 1000f, this.startPosition.y, this.startPosition.z);
		this.darkBg.transform.position = new Vector3(this.darkBg.transform.position.x - 10000f, this.darkBg.transform.position.y, this.darkBg.transform.position.z);
	}

	public void Clear(params object[] args)
	{
		foreach (CardView cardView in this.views)
		{
			// Destroys every created card object; the emptied list lets later adds create fresh
			// views.
			UnityEngine.Object.Destroy(cardView.gameObject);
		}
		this.views.Clear();
	}

	public void ShowCanvas(params object[] args)
	{
		this.mainCanvas.enabled = true;
	}

	public void HideCanvas(params object[] args)
	{
		this.mainCanvas.enabled = false;
	}
}
