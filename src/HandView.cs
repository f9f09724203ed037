/*
 * Lays out, animates and decorates one hand of cards, either the local player's or an opponent's,
 * plus the seat UI around it: avatar, name label, turn timer bar, glow, arrow and coins popup.
 * Init binds it to a Deck; Refresh, TakeCards and Draw pick the cards whose views are not yet in
 * `views` and fly them in one at a time. Each transition-end handler starts the next flight, then
 * hands control back through controller.NextPlayer, controller.NextCard or an EventOnDrawEnd
 * raised via OnResult. RefreshSpacing and FastRefresh recompute fan positions from the edge
 * anchors, and RefreshAngle tilts the cards. Update drives the countdown, the glow pulse and the
 * delayed restore of the name label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class HandView : GameComponentBase, IGameComponent
{
	/// <summary>
	/// Seat number of this hand; it is sent with events, passed to the buttons panel and used in
	/// the PlayerPrefs key.
	/// </summary>
	public int indexHand ;
	/// <summary>
	/// Anchor objects whose world positions bound the fan; only their positions are read.
	/// </summary>
	public GameObject rightEdgePos;
	public GameObject leftEdgePos;
	public GameObject centerEdgePos;
	public GameObject extraYPos;

	public GameObject playerInfoPos;
	public GameObject handButtonsPos;

	public HandsController controller;
	/// <summary>
	/// Switches scale, tag, card back, tilt sign and whether the timer visuals and glow are used.
	/// </summary>
	public bool isPlayer;

	/// <summary>
	/// When true, a card's face sprite is set once it lands in the hand.
	/// </summary>
	public bool isShowing;
	/// <summary>
	/// Model hand; `views` mirrors the cards from it that have already been moved into this hand.
	/// </summary>
	public Deck collection;
	/// <summary>
	/// Order matters: list indices drive spacing, sibling order and tilt.
	/// </summary>
	public List<CardView> views;

	/// <summary>
	/// Card width in world units, used by every layout formula.
	/// </summary>
	private float cardWidth = 156f;
	private Vector3 opponentHandScale = new Vector3(0.5f,0.5f,0.5f);
	private Vector3 playerHandScale = new Vector3(1f,1f,1f);
	/// <summary>
	/// Glow pulse state; at most one of these two is true, and Update runs the matching fade step.
	/// </summary>
	private bool alphaToMax ;
	private bool alphaToMin;

	public Image arrow;

	public Image glow;
	public Sprite[] glowSprites;
	private float f_alpha ;
	/// <summary>
	/// Batch counters: the number of cards queued by Refresh or TakeCards, and the number whose
	/// flight has ended so far.
	/// </summary>
	private int startMovingCardCount;
	private int finishMovingCardCount;
	/// <summary>
	/// Sibling index of the card raised by ShowPlayerTrumpCard, restored when its animation ends.
	/// </summary>
	private int savedSiblingIndex;

	private float spacing;
	/// <summary>
	/// Cards waiting to fly in, consumed one per finished flight.
	/// </summary>
	private Queue<CardView> selectCardViews;

	private bool startTransition;
	private float dTimeTransition;

	public Canvas mainCanvas;

	public Image timerBar;
	public Sprite[] opponentTimerBar;
	/// <summary>
	/// Fraction of the countdown elapsed, from 0 to 1, used for the bar fill.
	/// </summary>
	private float f_amount ;
	/// <summary>
	/// Seconds accumulated toward the next whole-second tick.
	/// </summary>
	private float delayTimer;
	private float timerBarStep;
	private float timerCurrentValue;

	/// <summary>
	/// Length of the countdown in seconds; the start methods set it to 20 or 30.
	/// </summary>
	private float timerCount = 20f;

	private bool timerOn ;


    /// <summary>
    /// A win uses sprite 0 and green text; a loss uses sprite 1 and red text. Both show the
    /// formatted amount and play the scale-in.
    /// </summary>
    public void ShowCoinsUp( bool win, string count  ) {
		if (win) {
			coinsUpObj.GetComponent<Image>().sprite = coinsUpColors[0];
			coinsUpObj.GetComponentInChildren<Text>().text = CoinsPrizeTransform( count );
			coinsUpObj.GetComponentInChildren<Text>().color = new Color32(88, 207, 28, 255);;

		} else {
			coinsUpObj.GetComponent<Image>().sprite = coinsUpColors[1];
			coinsUpObj.GetComponentInChildren<Text>().text = CoinsPrizeTransform( count );
			coinsUpObj.GetComponentInChildren<Text>().color = new Color32(248, 43, 36, 255);;
		}
		coinsUpObj.GetComponent<ShowMessage>().InitScaleShow();
    }


    /// <summary>
    /// Parses the amount and abbreviates thousands to one decimal place, for example "999" gives
    /// "999", "1500" gives "1.5K" and "12000" gives "12K". float.Parse throws on non-numeric text.
    /// </summary>
    string CoinsPrizeTransform ( string count ) {
        float prizeValue = float.Parse( count );
        
        if (prizeValue < 1000) {
            return prizeValue +"";
        } else {
			double num = Math.Round( (prizeValue/1000f), 1);
            Debug.LogError("WIN = "+num);
            return num+"K";
        }
    }

	public void HideCoinsUp() {
		coinsUpObj.GetComponent<ShowMessage>().FastHide();
	}

	public GameObject avaPos;

	public GameObject avaObj;
	public Image headdress;
	public Image[] opponentAngle;
	public Button invateBtn;
	public Image placeForAva;

	public Animation invateAnim;

	/// <summary>
	/// Hides the headdress, arrow and coins popup before the first frame.
	/// </summary>
	void Start () {
		HideHeaddress();
		SetArrowEffect(false);
		HideCoinsUp();
	}

	public Text playerName;
	public Image[] imgToHide;
	public Text[] txtToHide;

	/// <summary>
	/// Opponent seats only: shows the empty placeholder with the localized waiting text, and hides
	/// the avatar, timer and invite button.
	/// </summary>
	private void ShowWaitPlayer() {
		if (!isPlayer) {
			avatarImage.enabled = false;
			timerBar.enabled = false;
			invateBtn.gameObject.SetActive(false);
			placeForAva.enabled = true;

			playerName.text = TextManager.GetString("WAITING PLAYER...");
		}
	}

	/// <summary>
	/// Opponent seats also move the avatar to avaPos and show both corner images, so opponentAngle
	/// needs at least two entries.
	/// </summary>
	public void ShowHeaddress() {
		if (!isPlayer) {
			avaObj.transform.position = avaPos.transform.position;
			opponentAngle[0].enabled = true;
			opponentAngle[1].enabled = true;
		}
		headdress.GetComponent<ShowMessage>().InitScaleShow();
	}

	/// <summary>
	/// Reverses ShowHeaddress by moving the avatar back onto this hand's own position.
	/// </summary>
	public void HideHeaddress() {
		if (!isPlayer) {
			avaObj.transform.position = this.transform.position;
			opponentAngle[0].enabled = false;
			opponentAngle[1].enabled = false;
		}
		headdress.GetComponent<ShowMessage>().InitScaleHide();
	}

	public Image avatarImage;
	public GameObject coinsUpObj;
	public Sprite[] coinsUpColors;
	/// <summary>
	/// Last real avatar, kept so SetOpponentConnectionTrouble can put it back after a disconnect.
	/// </summary>
	private Sprite avatarSprite;
	/// <summary>
	/// Name as given, not upper-cased; ShowPlayerButtons compares against it and SetPlayerName
	/// restores it.
	/// </summary>
	string saveName = string.Empty;

	/// <summary>
	/// The label always shows the name upper-cased. For opponents, the avatar string selects the
	/// seat state, and any unlisted value is treated as a download key. "default_ai" and "request"
	/// do not update avatarSprite, so a later reconnect restores whatever was stored before.
	/// </summary>
	public void SetPlayerInfo (string name, string avatar) {
		playerName.text = name.ToUpper();
		saveName = name; 
		if (!isPlayer) {
		    switch (avatar) {
				case "default_ai":
					invateBtn.gameObject.SetActive(false);
					avatarImage.enabled = true;
					timerBar.enabled = true;
					placeForAva.enabled = true;
					avatarImage.sprite = StaticHelpers.DefaultAvatarAI;
					break;
				case "default":
					invateBtn.gameObject.SetActive(false);
					avatarImage.enabled = true;
					timerBar.enabled = true;
					placeForAva.enabled = true;
					avatarImage.sprite = StaticHelpers.DefaultAvatar;
					avatarSprite = StaticHelpers.DefaultAvatar;
					break;
				case "wait":
					invateBtn.gameObject.SetActive(false);
					avatarImage.enabled = false;
					timerBar.enabled = false;
					placeForAva.enabled = true;
					break;
				case "invate":
					invateBtn.gameObject.SetActive(true);
					invateAnim.Play("InvatePlusAnim");
					avatarImage.enabled = false;
					timerBar.enabled = false;
					placeForAva.enabled = false;
					break;
				case "request":
					invateBtn.gameObject.SetActive(false);
					avatarImage.enabled = true;
					timerBar.enabled = true;
					placeForAva.enabled = true;
					avatarImage.sprite = StaticHelpers.DefaultAvatar;
					break;
				default:
					invateBtn.gameObject.SetActive(false);
					avatarImage.enabled = true;
					timerBar.enabled = true;
					placeForAva.enabled = true;
					avatarImage.sprite = StaticHelpers.DefaultAvatar;
					// Unknown avatar keys show the default image for now and ask listeners to
					// fetch the real one for this seat index.
					OnResult(this,new LogicEventArgs("EventOnDownloadOpponentAvatar",avatar,indexHand)); 
					break;
			}
		} else {
            avatarImage.sprite = StaticHelpers.MyAvatar;
            avatarSprite = StaticHelpers.MyAvatar;
		}
	}

	public void SetOpponentAvatar ( Sprite ava ) {
		avatarImage.sprite = ava;
		avatarSprite = ava;
	}


	/// <summary>
	/// Wraps the whole texture in a sprite pivoted at its center and remembers it for reconnects.
	/// </summary>
	public void SetInvitePlayerAvatar( Texture2D t) {
		Debug.Log(t);
        Sprite ava = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f,0.5f));
		avatarImage.sprite = ava;
		avatarSprite = ava;
	}

	/// <summary>
	/// A value of 1 restores the remembered avatar; any other value shows the disconnect image.
	/// </summary>
	public void SetOpponentConnectionTrouble( int res ) {
		if (res == 1) {
			avatarImage.sprite = avatarSprite;
		} else {
			avatarImage.sprite = StaticHelpers.DisconnectAvatar;
		}
	}

	/// <summary>
	/// Must run before the layout methods, because it creates `views` and subscribes to the deck.
	/// Clear undoes both subscriptions.
	/// </summary>
	public void Init(Deck hand) {
		collection = hand;
		collection.OnAdded += HandleOnAdded;
		collection.OnRemoved += HandleOnRemoved;
		views = new List<CardView>();

		ShowWaitPlayer();
	}

	/// <summary>
	/// Queues every card whose view is not yet in `views` and records the count for
	/// HandleOnMoveEnd. If none are new, the turn passes at once.
	/// </summary>
	public void Refresh () {

		selectCardViews = new Queue<CardView>();

		startMovingCardCount = 0;
		finishMovingCardCount = 0;

		foreach (Card cardModel in collection) {

			if (views.IndexOf(cardModel.view) == -1) {

				startMovingCardCount += 1;

				selectCardViews.Enqueue (cardModel.view);

			}
		}
		if (selectCardViews.Count > 0) {
			NewTransition ();
		} else {
			controller.NextPlayer();
		}

	}

	/// <summary>
	/// Vertical offset for the player's fan arc, symmetric about the middle card. With 5 cards,
	/// centerInd is 2 and the step is minY/2, so indices 0..4 give 0, step, 2·step, step, 0. With 4
	/// cards they give 0, step, step, 0. With fewer than 2 cards, every index gets minY.
	/// </summary>
	private float SetExtraYPos( int ind ) {
		float minY = centerEdgePos.GetComponent<RectTransform>().position.y - extraYPos.GetComponent<RectTransform>().position.y;
		// Integer division happens before the float conversion, so 5 cards give 2, not 2.5.
		float centerInd = collection.Count / 2;
		if (centerInd == 0) {
			return minY;
		} else {
			float cInd = minY/centerInd;
			if ( ind >= centerInd ) {
				return cInd * (collection.Count-ind-1);
			} else {

				return cInd * ind;
			}
		}
	}

	/// <summary>
	/// Moves only the first card not yet in `views` (see the break). HandleOnDrawMoveEnd then calls
	/// controller.NextCard, so the controller drives dealing one card per call.
	/// </summary>
	public void Draw () {
		foreach (Card cardModel in collection) {

			if (views.IndexOf(cardModel.view) == -1) {

				cardModel.view.OnTransitionEnd += HandleOnDrawMoveEnd;

				views.Add(cardModel.view);

				Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

				if (views.Count > 1) {
					// Later cards aim half a card width to the right of the previous card's
					// current position.
					newEdgePos = new Vector3(views[views.Count-2].GetComponent<RectTransform>().position.x + cardWidth/2f,centerEdgePos.GetComponent<RectTransform>().position.y,views[views.Count-2].GetComponent<RectTransform>().position.z);
				}

				cardModel.view.InitTransition(newEdgePos,0.1f);

				if (!isPlayer) {

					cardModel.view.InitScale(cardModel.view.transform.localScale,opponentHandScale);

				} else {

					cardModel.view.InitScale(cardModel.view.transform.localScale,playerHandScale);

				}


				break;
			}

		}

	}

	/// <summary>
	/// Like Refresh, but it uses the take animation and always finishes by raising EventOnDrawEnd:
	/// immediately if there is nothing to move, otherwise after the last card lands.
	/// </summary>
	public void TakeCards () {

		selectCardViews = new Queue<CardView>();

		startMovingCardCount = 0;
		finishMovingCardCount = 0;

		foreach (Card cardModel in collection) {

			if (views.IndexOf(cardModel.view) == -1) {

				startMovingCardCount += 1;

				selectCardViews.Enqueue (cardModel.view);

			}
		}

		if ( startMovingCardCount == 0 ) 
		{
            OnResult(this,new LogicEventArgs("EventOnDrawEnd"));
		} else {
			if (selectCardViews.Count > 0) {
				NewTakeTransition();
			}
		}
	}

	/// <summary>
	/// Returns a card to its stored position, re-fans the hand and re-enables input on all cards,
	/// undoing the lock set by HandleOnDragStart.
	/// </summary>
	public void RefreshCard (CardView cv) {
		cv.SetMainPosition();
		RefreshSpacing();
		cv.GetComponent<CanvasGroup>().blocksRaycasts = true;

		foreach ( CardView ccv in views) {
			ccv.isActiveToDrag = true;
			ccv.isActiveToHover = true;
		}
	}

	/// <summary>
	/// Dequeue throws on an empty queue, so this is only called while cards remain. The card is
	/// added to `views` before the target is chosen, so a count above 1 means another card is
	/// already present. The first card aims at the center anchor and later ones at the hand's own
	/// position.
	/// </summary>
	void NewTransition () {


		OnResult(this,new LogicEventArgs("EventOnSoundNewCardTransition"));
		CardView cv = selectCardViews.Dequeue();

		cv.OnTransitionEnd += HandleOnMoveEnd;

		views.Add(cv);

		Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

		if (views.Count > 1) {
			newEdgePos = new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z);
		}

		if (!isPlayer) {
			// Opponent cards are turned face down before they fly.
			if (!cv.IsRubashka()) {
							cv.SetRubashka ();
			}

			cv.InitScale(cv.transform.localScale,opponentHandScale);
		} else {

			cv.InitScale(cv.transform.localScale,playerHandScale);

		}

		cv.InitTransition(newEdgePos,0.1f);

	}

	/// <summary>
	/// Takes a card from the table into the hand. The card is reparented to the main canvas as the
	/// last sibling so it draws above everything during the 0.15 s flight.
	/// </summary>
	void NewTakeTransition () {
		OnResult(this,new LogicEventArgs("EventOnSoundTakeCardTransition"));
		CardView cv = selectCardViews.Dequeue();

		cv.OnTransitionEnd += HandleOnTakeEnd;
		views.Add(cv);

		Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

		if (views.Count > 1) {
			// This branch checks this object's tag, not isPlayer. The player's hand lines the card
			// up after the previous one; other hands use this hand's x and the first card's y and
			// z.
			if (tag == "PlayerHand") {
				newEdgePos = new Vector3(views[views.Count-2].GetComponent<RectTransform>().position.x + cardWidth/2f,views[views.Count-2].GetComponent<RectTransform>().position.y,views[views.Count-2].GetComponent<RectTransform>().position.z);
			} else {
				newEdgePos = new Vector3(this.transform.position.x,views[0].GetComponent<RectTransform>().position.y,views[0].GetComponent<RectTransform>().position.z);
			}
		} 

		cv.SetColorSpecialBorder(string.Empty);
		cv.transform.SetParent(mainCanvas.transform, false);
		cv.transform.SetAsLastSibling();

		if (!isPlayer) {
			cv.SetRubashka ();
			cv.InitScale(cv.transform.localScale,opponentHandScale);
		} else {

			cv.InitScale(cv.transform.localScale,playerHandScale);

		}

		cv.InitTransition(newEdgePos,0.15f);
	}

	/// <summary>
	/// args[0] is the landed CardView. It is parented to the hand, snapped to its target, tagged
	/// and unsubscribed so later transitions of the card do not land here again.
	/// </summary>
	void HandleOnMoveEnd (params object[] args)
	{
		finishMovingCardCount += 1;
		((CardView) args[0]).transform.SetParent(this.transform,false);

		if (isPlayer) {
			((CardView) args[0]).transform.gameObject.tag = "MyHand";
		} else {
			((CardView) args[0]).transform.gameObject.tag = "EnemyHand";
		}

		Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

		if (views.Count > 1) {
			newEdgePos = new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z);
		} 

		((CardView) args[0]).GetComponent<RectTransform>().position = newEdgePos;

		if (isShowing) {
			((CardView) args[0]).SetSprite (((CardView) args[0]).model.CardId);
		}

		((CardView) args[0]).OnTransitionEnd -= HandleOnMoveEnd;

		// Once every queued card has landed, the counters reset. The player's views are reordered
		// to model order, the hand is re-fanned and the turn passes. Otherwise the next queued
		// card starts.
		if ( startMovingCardCount == finishMovingCardCount) {

			startMovingCardCount = 0;
			finishMovingCardCount = 0 ;

			if (isPlayer) {
				RefreshOrder();
			} 

			RefreshSpacing();

			controller.NextPlayer();
		} else {

			RefreshSpacing();
			NewTransition ();
		}

	}

	/// <summary>
	/// Same flow as HandleOnMoveEnd, but player cards become draggable and hoverable, and the batch
	/// ends with EventOnDrawEnd instead of NextPlayer.
	/// </summary>
	void HandleOnTakeEnd (params object[] args)
	{
		finishMovingCardCount += 1;
		Debug.Log("End Take "+startMovingCardCount+" "+finishMovingCardCount+" "+views.Count);
		((CardView) args[0]).transform.SetParent(this.transform,false);

		if (isPlayer) {
			((CardView) args[0]).transform.gameObject.tag = "MyHand";
			((CardView) args[0]).isActiveToDrag = true;
			((CardView) args[0]).isActiveToHover = true;
		} else {
			((CardView) args[0]).transform.gameObject.tag = "EnemyHand";
		}

		Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

		if (views.Count > 1) {
			newEdgePos = new Vector3(views[views.Count-2].GetComponent<RectTransform>().position.x + cardWidth/2f,views[views.Count-2].GetComponent<RectTransform>().position.y,views[views.Count-2].GetComponent<RectTransform>().position.z);
		} 

		((CardView) args[0]).GetComponent<RectTransform>().position = newEdgePos;

		if (isShowing) {
			((CardView) args[0]).SetSprite (((CardView) args[0]).model.CardId);
		}

		((CardView) args[0]).OnTransitionEnd -= HandleOnTakeEnd;

		if ( startMovingCardCount == finishMovingCardCount) {

			startMovingCardCount = 0;
			finishMovingCardCount = 0 ;

			if (isPlayer) {
				RefreshOrder();
			} 

			RefreshSpacing();
            OnResult(this,new LogicEventArgs("EventOnDrawEnd"));
		} else {

			RefreshSpacing();
			NewTakeTransition ();
		}

	}

	/// <summary>
	/// Uses no counters: every single dealt card re-fans the hand and asks the controller for the
	/// next card.
	/// </summary>
	void HandleOnDrawMoveEnd (params object[] args)
	{
		((CardView) args[0]).transform.SetParent(this.transform,false);

		if (isPlayer) {
			((CardView) args[0]).transform.gameObject.tag = "MyHand";
		} else {
			((CardView) args[0]).transform.gameObject.tag = "EnemyHand";
		}

		Vector3 newEdgePos = new Vector3(centerEdgePos.GetComponent<RectTransform>().position.x,centerEdgePos.GetComponent<RectTransform>().position.y,centerEdgePos.GetComponent<RectTransform>().position.z);

		if (views.Count > 1) {
			newEdgePos = new Vector3(views[views.Count-2].GetComponent<RectTransform>().position.x + cardWidth/2f,views[views.Count-2].GetComponent<RectTransform>().position.y,views[views.Count-2].GetComponent<RectTransform>().position.z);
		} 

		((CardView) args[0]).GetComponent<RectTransform>().position = newEdgePos;

		if (isShowing) {
			((CardView) args[0]).SetSprite (((CardView) args[0]).model.CardId);
		}

		((CardView) args[0]).OnTransitionEnd -= HandleOnDrawMoveEnd;

		RefreshSpacing();
		controller.NextCard();
	}
	
	/// <summary>
	/// Hooks the input events of a card added to the deck; HandleOnRemoved unhooks them. The view
	/// joins `views` only when one of the move methods runs.
	/// </summary>
	void HandleOnAdded (params object[] args)
	{
		((Card) args[0]).view.OnDragStart += HandleOnDragStart;
		((Card) args[0]).view.OnDragEnd += HandleOnDragEnd;


		((Card) args[0]).view.OnPointerUp += HandleOnPointerUp;
		((Card) args[0]).view.OnPointerEnter += HandleOnPointerEnter;

	}

	/// <summary>
	/// While one card is dragged, every other card loses drag, and all cards, the dragged one
	/// included, lose hover.
	/// </summary>
	void HandleOnDragStart (params object[] args)
	{

		CardView cv = (CardView) args[0];
	
		foreach ( CardView ccv in views) {
			if (cv != ccv) {
				ccv.isActiveToDrag = false;
			} 
			ccv.isActiveToHover = false;

		}
        OnResult(this,new LogicEventArgs("EventOnDragStart"));
	}

	/// <summary>
	/// args[1] is the release position, forwarded with the card. Restoring the seat UI opacity and
	/// re-fanning follow.
	/// </summary>
	void HandleOnDragEnd (params object[] args)
	{
		Debug.LogError("HandleOnDragEnd "+((CardView)args[0]));

		SetShowAlpha ();

        OnResult(this,new LogicEventArgs("EventOnDragEnd", (CardView) args[0], (Vector3) args[1]));

		RefreshSpacing();

	}

	/// <summary>
	/// Raises the same EventOnDragEnd as a drag end, but before the opacity is restored.
	/// </summary>
	void HandleOnPointerUp (params object[] args)
	{
		Debug.LogError("HandleOnPointerUp "+((CardView)args[0]));

        OnResult(this,new LogicEventArgs("EventOnDragEnd", (CardView) args[0], (Vector3) args[1]));

		SetShowAlpha ();

		RefreshSpacing();

	}

	public override event DLogicEvent OnResult;

	/// <summary>
	/// args[1] is "enter" or "exit". Enter dims the seat UI to half opacity and spreads the cards
	/// away from the hovered one; exit restores both. Any other string is only forwarded.
	/// </summary>
	void HandleOnPointerEnter (params object[] args)
	{
			Debug.LogError("HandleOnPointerEnter "+((CardView)args[0]).model+" "+((string) args[1]));

            OnResult(this,new LogicEventArgs("EventOnPointerEnter", ((CardView)args[0]).model, ((string) args[1])));

			switch ( (string) args[1] ) {
			case "enter":
				SetHideAlpha ();
				RefreshSpacing((CardView) args[0]);

				break;
			case "exit":

				SetShowAlpha ();
				RefreshSpacing();

				break;
			}
	}

	/// <summary>
	/// Unhooks input, drops the view, closes the gap and re-enables input on the remaining cards.
	/// </summary>
	void HandleOnRemoved (params object[] args)
	{
		((Card) args[0]).view.OnDragStart -= HandleOnDragStart;
		((Card) args[0]).view.OnDragEnd -= HandleOnDragEnd;

		((Card) args[0]).view.OnPointerUp -= HandleOnPointerUp;
		((Card) args[0]).view.OnPointerEnter -= HandleOnPointerEnter;
	

		views.Remove(((Card) args[0]).view);

		RefreshSpacing();

		foreach ( CardView ccv in views) {
			ccv.isActiveToDrag = true;
			ccv.isActiveToHover = true;
		}
	}

	/// <summary>
	/// Rebuilds `views` in deck order and sets sibling order to match, so later cards draw on top.
	/// </summary>
	public void RefreshOrder () {

		views = new List<CardView>();
			
		for (int i = 0;i < collection.Count;i++) {
		
			views.Add(collection[i].view);
			views[i].transform.SetAsLastSibling();
		}
	
	}

	/// <summary>
	/// Hover layout: cards before the hovered one stack 20 units apart from the left edge, and
	/// cards after it stack 20 units apart inward from the right edge. With 5 cards and index 2
	/// hovered, cards 0 and 1 get left+0 and left+20, and cards 4 and 3 get right−20 and right−40.
	/// The hovered card is not moved. If cv is not found, num is −1 and every card goes to the
	/// right stack.
	/// </summary>
	public void RefreshSpacing (CardView cv)
	{
		int num = views.IndexOf(cv);

		float szDelta = 20f;

		for (int i = 0; i < num; ++i)
		{
			Vector3 newPos = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + szDelta * i,leftEdgePos.GetComponent<RectTransform>().position.y,leftEdgePos.GetComponent<RectTransform>().position.z);
			views[i].mainPosition = newPos;
			views[i].InitTransition(newPos);
		}

		int num2 = 0;

		for (int i = views.Count-1 ; i > num; --i)
		{
			num2 += 1;
			Vector3 newPos = new Vector3(rightEdgePos.GetComponent<RectTransform>().position.x - szDelta * num2,rightEdgePos.GetComponent<RectTransform>().position.y,rightEdgePos.GetComponent<RectTransform>().position.z);
			views[i].mainPosition = newPos;
			views[i].InitTransition(newPos);
		}

	}

	/// <summary>
	/// Instant version of the move and re-fan methods: it adopts every missing view with its tag,
	/// scale, back and face, then places cards directly with no animation. Y steps 1 unit per card
	/// from the left edge, and no arc is applied.
	/// </summary>
	public void FastRefresh() {
		foreach (Card card in collection) {
			if (views.IndexOf(card.view) == -1) {

				views.Add(card.view);

				card.view.transform.SetParent(this.transform, false);

				if (!isPlayer) {
                    if (!card.view.IsRubashka ()) {
                        card.view.SetRubashka ();
                    }

					card.view.transform.gameObject.tag = "EnemyHand";
					card.view.transform.localScale = opponentHandScale;
				} else {
					card.view.transform.gameObject.tag = "MyHand";

					card.view.transform.localScale = playerHandScale;
				}

				if (isShowing) {
					card.view.SetSprite(card.view.model.CardId);
				}
			}
		}

		// Positive when the cards at full width would exceed the hand rect. For example, 6 cards
		// in an 800-wide rect give 936 − 800 = 136, which selects the compressed GetDx spacing.
		float szDelta = (cardWidth * views.Count) - GetComponent<RectTransform>().rect.size.x;
		// Start offset for the loose layout: the center-to-left distance minus (n−1)·39. With 3
		// cards that is (center−left)−78, and the cards then step cardWidth/2+10 = 88 units apart.
		float szHandDelta = centerEdgePos.GetComponent<RectTransform>().position.x - leftEdgePos.GetComponent<RectTransform>().position.x - ((views.Count - 1) * (cardWidth/4f));
		spacing = 0f;

		if (szDelta > 0f) {
			spacing = GetDx(leftEdgePos.transform.position, rightEdgePos.transform.position);
			for (int i = 0; i < views.Count; i++) {
				views[i].transform.SetSiblingIndex(i);
				Vector3 newPos = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + (spacing * i) + cardWidth/4f,leftEdgePos.GetComponent<RectTransform>().position.y + i,leftEdgePos.GetComponent<RectTransform>().position.z);
				views[i].mainPosition = newPos;
				views[i].transform.position = newPos;
            }
		} else {
			for (int i = 0; i < views.Count; i++) {
				views[i].transform.SetSiblingIndex(i);
				Vector3 newPos = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + szHandDelta + (i * cardWidth/2) + 10 * i,leftEdgePos.GetComponent<RectTransform>().position.y + i,leftEdgePos.GetComponent<RectTransform>().position.z);
				views[i].mainPosition = newPos;
				views[i].transform.position = newPos;
			}
		}
		RefreshAngle();

	}

	/// <summary>
	/// Animated layout with the same two modes as FastRefresh. Y comes from the center anchor,
	/// lowered by SetExtraYPos for the player. mainPosition is stored so a card can return there
	/// later.
	/// </summary>
	public void RefreshSpacing () {

		float szDelta = (cardWidth * views.Count) - GetComponent<RectTransform>().rect.size.x;
		float szHandDelta = centerEdgePos.GetComponent<RectTransform>().position.x - leftEdgePos.GetComponent<RectTransform>().position.x - (( views.Count - 1) * (cardWidth/4f));
		spacing = 0f;

		if (szDelta > 0f) {
			spacing = GetDx(leftEdgePos.transform.position, rightEdgePos.transform.position);
			for (int i = 0; i < views.Count; i++) {
				views[i].transform.SetSiblingIndex(i);
				float ex = 0f;
    			if ( isPlayer ) {
					ex = SetExtraYPos(i);
				}
				Vector3 newPos = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + (spacing * i) + cardWidth/4f,centerEdgePos.GetComponent<RectTransform>().position.y - ex,leftEdgePos.GetComponent<RectTransform>().position.z);
				views[i].mainPosition = newPos;
				views[i].InitTransition(newPos);
			}
		} else {
			for (int i = 0; i < views.Count; i++) {
				views[i].transform.SetSiblingIndex(i);
				float ex = 0f;
				if ( isPlayer ) {
					ex = SetExtraYPos(i);
				}
				Vector3 newPos = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + szHandDelta + (i * cardWidth/2) + 10 * i ,centerEdgePos.GetComponent<RectTransform>().position.y - ex ,leftEdgePos.GetComponent<RectTransform>().position.z);
				views[i].mainPosition = newPos;
				views[i].InitTransition(newPos);
			}
		}

		RefreshAngle ();
	}

	/// <summary>
	/// Tilts cards linearly from +15 degrees down toward −15, mirrored for opponents. 30/(n−1) is
	/// integer division: 4 cards give 15, 5, −5, −15, but 5 cards give a step of 7, so 15, 8, 1,
	/// −6, −13.
	/// </summary>
	void RefreshAngle() {

		for (int i = 0; i < views.Count; i++) {
			float ang = 0;
			if (views.Count > 1) {

				ang = 15 - (30/(views.Count - 1)) * i;
			} 

			Vector3 rot = views[i].GetComponent<RectTransform>().rotation.eulerAngles;
			if (!isPlayer) {
				 ang *= -1;
			}
			Vector3 newRot = new Vector3(views[i].GetComponent<RectTransform>().rotation.x,views[i].GetComponent<RectTransform>().rotation.y,views[i].GetComponent<RectTransform>().rotation.z + ang);
			views[i].transform.rotation = Quaternion.Euler(newRot);


		}
	}

	/// <summary>
	/// Linear search for the smallest whole step, starting at 1, that puts the last card at or
	/// beyond the right edge minus a quarter card. For example, start 0, end 600 and 6 cards need
	/// 5·dx + 39 ≥ 561, which gives 105.
	/// </summary>
	float GetDx(Vector3 start, Vector3 end) {
		float minDx = 1;

		bool fl = true;

		while (fl) {

			float lastHandCardPos = start.x + ((views.Count - 1) * minDx) + cardWidth/4f;

			if (lastHandCardPos >= end.x - cardWidth/4f) {
				fl = false;
			} else {
				minDx += 1;
			}

		}

		return minDx;

	}

	/// <summary>
	/// Halts a card's running animations, detaches both trump-show handlers, restores the hand
	/// scale and zeroes the Y rotation left by a flip.
	/// </summary>
	public void StopCardUpdates (Card card) {
		Debug.Log(card.CardId);

		foreach (CardView cv in views) {
			if ( cv.model == card ) {
				Debug.Log(indexHand+" "+card.CardId);
				cv.StopUpdates();
				cv.OnTransitionEnd -= HandleOnShowPlayerTrumpCardFirstEnd;
				cv.OnFlipEnd -= HandleOnShowPlayerTrumpCardFirstEnd;
				cv.OnTransitionEnd -= HandleOnShowPlayerTrumpCardSecondEnd;
				cv.OnFlipEnd -= HandleOnShowPlayerTrumpCardSecondEnd;

				if ( isPlayer ) {
					cv.transform.localScale = new Vector3(1,1,1);
				} else {
					cv.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				}
				cv.transform.eulerAngles = new Vector3(cv.transform.eulerAngles.x,0,cv.transform.eulerAngles.z);
			}
		}
	}


	/// <summary>
	/// Two-stage reveal. The card rises 20 units (or drops 20 for opponents), grows by 0.25 and,
	/// for opponents, flips. Stage one ends on transition end for the player and on flip end for
	/// opponents. Only one reveal can run at a time, because savedSiblingIndex is shared.
	/// </summary>
	public void ShowPlayerTrumpCard (Card card) {
		foreach (CardView cv in views) {
			if ( cv.model == card ) {
				savedSiblingIndex = cv.transform.GetSiblingIndex();
				cv.transform.SetAsLastSibling();

				if (isPlayer) {
					cv.OnTransitionEnd += HandleOnShowPlayerTrumpCardFirstEnd;
				} else {
					cv.OnFlipEnd += HandleOnShowPlayerTrumpCardFirstEnd;
				}
				int k = 1;
				if (!isPlayer) {
					k = -1;
				}
				cv.InitTransition(new Vector3(cv.transform.position.x,cv.transform.position.y+(k*20),cv.transform.position.z));
				Vector3 to = new Vector3(cv.transform.localScale.x + 0.25f, cv.transform.localScale.y + 0.25f, cv.transform.localScale.y + 0.25f);
		 		cv.InitScale(cv.transform.localScale,to);

				if (!isPlayer) {
					cv.Flip();
				} 
				break;
			}
		}
	}

	/// <summary>
	/// Stage two reverses the first: it moves back, returns to the hand scale and flips the
	/// opponent card face down again.
	/// </summary>
	void HandleOnShowPlayerTrumpCardFirstEnd (params object[] args) {
		CardView cv = (CardView) args[0];

		if (isPlayer) {
			cv.OnTransitionEnd -= HandleOnShowPlayerTrumpCardFirstEnd;
			cv.OnTransitionEnd += HandleOnShowPlayerTrumpCardSecondEnd;
		} else {
			cv.OnFlipEnd -= HandleOnShowPlayerTrumpCardFirstEnd;
			cv.OnFlipEnd += HandleOnShowPlayerTrumpCardSecondEnd;
		}
		int k = 1;
		if (!isPlayer) {
			k = -1;
		}
		cv.InitTransition(new Vector3(cv.transform.position.x,cv.transform.position.y-(k*20),cv.transform.position.z));

		if ( isPlayer ) {
			cv.InitScale(cv.transform.localScale,new Vector3(1f,1f,1f));
		} else {
			cv.InitScale(cv.transform.localScale,new Vector3(0.5f,0.5f,0.5f));
		}

		if (!isPlayer) {
			cv.Flip();
		} 
	}

	/// <summary>
	/// Puts the card back in its original draw order and reports that the reveal is finished.
	/// </summary>
	void HandleOnShowPlayerTrumpCardSecondEnd (params object[] args) {
		CardView cv = (CardView) args[0];

		cv.transform.SetSiblingIndex(savedSiblingIndex);

		if (isPlayer) {
			cv.OnTransitionEnd -= HandleOnShowPlayerTrumpCardSecondEnd;
		} else {
			cv.OnFlipEnd -= HandleOnShowPlayerTrumpCardSecondEnd;
		}
        OnResult(this,new LogicEventArgs("EventOnShowPlayerTrumpCard"));
	}

	/// <summary>
	/// Acts only when this object is tagged "PlayerHand"; args are ignored.
	/// </summary>
	public void DisableRaycastHands (params object[] args) {
		if (gameObject.tag == "PlayerHand") {
			foreach (Card card in collection) {
				card.view.GetComponent<CanvasGroup>().blocksRaycasts = false;
			}
		}
	}

	public void EnableRaycastHands (params object[] args) {
		if (gameObject.tag == "PlayerHand") {
			foreach (Card card in collection) {
				card.view.GetComponent<CanvasGroup>().blocksRaycasts = true;
				card.view.isActiveToDrag = true;
				card.view.isActiveToHover = true;
			}
		}
	}

	public void OnHandAreaPointerDown () {
		ShowPlayerButtons();
		OnResult(this,new LogicEventArgs("EventOnHandAreaClicked",indexHand));
	}

	/// <summary>
	/// Stores card ids comma-joined under "saved_hand_" plus the seat index, with the trailing
	/// comma cut. An empty hand stores an empty string.
	/// </summary>
	private void SaveCards () {
		string szCards = string.Empty;
		foreach (Card card in collection) {
			szCards += card.CardId + ",";
		}

		if (szCards.Length > 0) {
			szCards = szCards.Substring(0, szCards.Length - 1);
		}

		PlayerPrefs.SetString("saved_hand_"+indexHand, szCards);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Opponents only: index 1 sprites mean defense and index 0 sprites mean attack. Other actions
	/// leave the sprites as they are.
	/// </summary>
	public void SetTimerColor ( string action ) {

		if (!isPlayer) {
			switch ( action ) {
			case "defense":
				timerBar.sprite = opponentTimerBar[1];
				glow.sprite = glowSprites[1];
				break;
			case "attack":
				timerBar.sprite = opponentTimerBar[0];
				glow.sprite = glowSprites[0];
				break;
			}
		}

	}

	/// <summary>
	/// 20 s countdown without arrow or glow. f_amount and delayTimer are not reset here, so the bar
	/// continues from its state unless StopTimer ran first.
	/// </summary>
	public void ReadyStartTimer () {
        Debug.LogError(">> TIMER IS START!");
        timerCount = 20f;
		timerCurrentValue = timerCount;
		timerOn = true;
	}

	/// <summary>
	/// Also shows the arrow and starts the glow pulse in its fading phase.
	/// </summary>
	public void StartTimer () {
		Debug.LogError(">> TIMER IS START!");
		timerCount = 20f;
		timerCurrentValue = timerCount;
		timerOn = true;
		SetArrowEffect (true);
		alphaToMin = true;
	}

	public void RequestStartTimer () {
		Debug.LogError(">> TIMER IS START!");
		timerCount = 30f;
		timerCurrentValue = timerCount;
		timerOn = true;
	}

	void SetArrowEffect ( bool isShow ) {
		if (!isPlayer) {
			if (isShow)
			{
				arrow.GetComponent<ShowMessage>().InitScaleShow ();
				arrow.GetComponent<Animation>().Play("arrow_transition");
			}
			else
			{
				arrow.GetComponent<ShowMessage>().InitScaleHide ();
				arrow.GetComponent<Animation>().Stop();
			}
			glow.enabled = isShow;

		}

	}

	/// <summary>
	/// Resets the fill and tick accumulators, shows a full bar and ends the pulse.
	/// </summary>
	public void StopTimer () {
		timerOn = false;
		delayTimer = 0f;
		f_amount = 0f;
		timerBar.fillAmount = 1f;
		SetArrowEffect (false);
		alphaToMax = false;
		alphaToMin = false;
	}

	/// <summary>
	/// One whole-second tick. On reaching zero it stops the timer, so EventOnTimeIsOver fires once.
	/// </summary>
	void RefreshTimer () {

		timerCurrentValue -= 1;
		if (timerCurrentValue <= 0f) {
            Debug.LogError("<< TIMER IS OVER! "+indexHand);
			timerOn = false;
            OnResult(this,new LogicEventArgs("EventOnTimeIsOver",indexHand));
		}
	}

	/// <summary>
	/// The bar fill advances every frame, while the count drops once per accumulated second. The
	/// glow pulse runs only for opponents.
	/// </summary>
	void Update () {
		if (timerOn) {
			
			delayTimer += Time.deltaTime;
			FillAmount ();
			if (delayTimer >= 1f) {
				delayTimer = 0f;
				RefreshTimer ();
			}
		}

		if (alphaToMax && !isPlayer) {
			AlphaToMax ();
		}
		if (alphaToMin && !isPlayer) {
			AlphaToMin ();
		}

		// Puts the name back 5 s after ShowPlayerButtons swapped it for the card count.
		if (startTimer) {
			df += Time.deltaTime;
			if (df > 5f) {
				startTimer = false;
				df = 0f;
				SetPlayerName();
			}
		}
	}


	/// <summary>
	/// Drains the bar over timerCount seconds; with 20 s, the fill is 0.75 after 5 s.
	/// </summary>
	void FillAmount () {
		f_amount +=  Time.deltaTime/timerCount;
		if (f_amount < 1f) {
			timerBar.fillAmount = 1f - f_amount;
 		} else {
			timerBar.fillAmount = 0f; 
 		}

	}

	/// <summary>
	/// The parameter hides the isShowing field, which is left unchanged.
	/// </summary>
	public void ActionShadow ( bool isShowing) {
		if (isShowing) {
			for (int i = 0; i < collection.Count; i++) {
				collection[i].view.ActionShadow(true);
			}
		} else {
			for (int i = 0; i < collection.Count; i++) {
				collection[i].view.ActionShadow(false);
			}
		} 
	}

	/// <summary>
	/// Moves the controller's shared info panel under this hand at playerInfoPos and fills it for
	/// this seat.
	/// </summary>
	public void ShowPlayerInfo () {
			Debug.Log(" >>> "+indexHand);
		controller.playerInfoObj.transform.SetParent(this.transform,false);
		controller.playerInfoObj.transform.position = playerInfoPos.transform.position;

		controller.playerInfoObj.GetComponent<PlayersStatInfoView>().ShowInfo (indexHand);
	}

	/// <summary>
	/// Unless the buttons panel is animating or the hand is empty, the label shows the card count
	/// for 5 s. The current label is read before controller.SetPlayersName, and the swap happens
	/// only if it still matched the saved name. The shared buttons panel is then shown at this
	/// hand's anchor.
	/// </summary>
	void ShowPlayerButtons () {

		if (!controller.playerButtonsObj.GetComponent<PlayerHandButtonsView>().animating) {
		if (collection.Count > 0) {

			string curStr = playerName.text;

			controller.SetPlayersName ();
				
			if (curStr == saveName.ToUpper()) {
                startTimer = true;
                df = 0f;
				playerName.text = TextManager.GetString("CARDS IN HAND:")+" "+collection.Count;
			}
		}
 		}
		controller.playerInfoObj.GetComponent<PlayersStatInfoView>().HideInfo();
		controller.playerButtonsObj.GetComponent<PlayerHandButtonsView>().Action(indexHand, handButtonsPos.transform.position, this.transform);
	}
	
	private void HidePlayerInfo () {
		if (controller.playerInfoObj != null) {
			controller.playerInfoObj.GetComponent<PlayersStatInfoView>().HideInfo();
		}
	}

	/// <summary>
	/// Empties `views` and unsubscribes from the deck. Input handlers already attached to card
	/// views are not detached here.
	/// </summary>
	public void Clear (params object[] args)
	{
		views.Clear ();

		if (collection != null) {

			collection.OnAdded -= HandleOnAdded;
			collection.OnRemoved -= HandleOnRemoved;
		}
	}

	/// <summary>
	/// Raises glow alpha from 0 toward 1 over 1.5 s, then hands over to AlphaToMin with the
	/// fraction reset to 0.
	/// </summary>
	private void AlphaToMax () {
		f_alpha += Time.deltaTime/1.5f;
		if (f_alpha < 1f) {
			glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, f_alpha);
		} else {
			glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, 1f);
			f_alpha = 0f;
			alphaToMax = false;
			alphaToMin = true;
		}
	}

	/// <summary>
	/// Lowers alpha from 1 to 0.5 over 0.75 s, then sets the fraction to 0.5, so the next rise also
	/// takes 0.75 s. The result is a pulse between 0.5 and 1.
	/// </summary>
	private void AlphaToMin () {
		f_alpha += Time.deltaTime/1.5f;
		if (f_alpha < 0.5f) {
			glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, 1f - f_alpha);
		} else {
			glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, 0.5f);
			f_alpha = 0.5f;
			alphaToMax = true;
			alphaToMin = false;
		}
	}

	/// <summary>
	/// Only the first text is faded, so txtToHide needs at least one entry.
	/// </summary>
	void SetShowAlpha () {
		foreach (Image img in imgToHide) {
			SetAlpha(img,1f);
		}
		txtToHide[0].color = new Color(txtToHide[0].color.r, txtToHide[0].color.g, txtToHide[0].color.b, 1f);
	}

	void SetHideAlpha () {
		foreach (Image img in imgToHide) {
			SetAlpha (img,0.5f);
		}
		txtToHide[0].color = new Color(txtToHide[0].color.r, txtToHide[0].color.g, txtToHide[0].color.b, 0.5f);
	}

	void SetAlpha (Image img, float alpha) {
		img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
	}

	/// <summary>
	/// Label-restore timer: the flag and the elapsed seconds.
	/// </summary>
	private bool startTimer;
	private float df;
	public bool isChatActive = true;
    /// <summary>
    /// Cancels the pending restore and shows the saved name upper-cased.
    /// </summary>
    public void SetPlayerName () {
        startTimer = false;
        df = 0f;
        playerName.text = saveName.ToUpper();
    }
}
