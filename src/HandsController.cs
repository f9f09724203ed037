/*
 * Lays out and drives the on-screen hands in a card game, one HandView per seat, and turns calls
 * from the game logic into per-hand view updates. Init must run first: it sets the player count,
 * which bounds most later loops, and places each seat's hand in a panel. Dealing is round-robin:
 * Draw or Refresh picks a starting seat, and NextCard or NextPlayer moves the shared cursor
 * currentPlayerIndexDraw on. Each step checks whether every hand's views have caught up with its
 * cards and raises "EventOnDrawEnd" through OnResult once they have. Most public methods take one
 * object[] wrapped in the params array, with the hand index first.
 */
using System.Collections.Generic;
using System;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;

public class HandsController : GameComponentBase,IGameComponent {

	/// <summary>
	/// One entry per seat, with index 0 as the local player's hand; Init hides entries past the
	/// player count.
	/// </summary>
	public GameObject[] hands;
	public GameObject handsPanelTop;
	public GameObject handsPanelDown;
	public GameObject playerInfoObj;
	public GameObject playerButtonsObj;
	public GameChatController gcc;
	public GameObject Canvas;

	/// <summary>
	/// Seat index of the hand currently being dealt to; shared by Draw, NextCard, Refresh and
	/// NextPlayer.
	/// </summary>
	private int currentPlayerIndexDraw;
	/// <summary>
	/// Stays 2 until Init reads the real count from the deck list; bounds the dealing, fullness and
	/// timer loops.
	/// </summary>
	private int countPlayers=2;
	/// <summary>
	/// Seat set by Refresh that NextPlayer skips while isRefreshHand is false.
	/// </summary>
	private int reflectPlayerIndexDraw;

	#region IGameComponent implementation

	public override event DLogicEvent OnResult;

	public void Init (params object[] args)
	{
		// The real arguments arrive as a single object[] inside the params array, so it is
		// unwrapped first; args[0] is then the list of decks, one per player.
		args = args[0] as object[];
		countPlayers = (args[0] as List<Deck>).Count;
		// Unused hands get their Canvas disabled and are moved under the root canvas at y 10000,
		// which puts them off screen.
		for(int a=0;a<hands.Length;a++){
			if(a>=(args[0] as List<Deck>).Count){
				hands[a].GetComponent<Canvas>().enabled = false;
				hands[a].transform.SetParent(Canvas.transform,false);
				hands[a].transform.position = new Vector3(hands[a].transform.position.x,10000,hands[a].transform.position.z); 
			} 
		}
		// Hand 0 is never reparented. With 2 players hand 1 goes to the top panel, with 3 both
		// opponents go to the top, and with 4 hands 1 and 3 go to the lower panel and hand 2 to
		// the top. Other counts place nothing.
		switch(countPlayers){
			case 2:
				hands[1].GetComponent<Canvas>().enabled = true;
				hands[1].transform.SetParent(handsPanelTop.transform,false);
				break;
			case 3:
				hands[1].GetComponent<Canvas>().enabled = true;
				hands[2].GetComponent<Canvas>().enabled = true;
				hands[1].transform.SetParent(handsPanelTop.transform,false);
				hands[2].transform.SetParent(handsPanelTop.transform,false);
				break;
			case 4:
				hands[1].GetComponent<Canvas>().enabled = true;
				hands[2].GetComponent<Canvas>().enabled = true;
				hands[3].GetComponent<Canvas>().enabled = true;
				hands[1].transform.SetParent(handsPanelDown.transform,false);
				hands[2].transform.SetParent(handsPanelTop.transform,false);
				hands[3].transform.SetParent(handsPanelDown.transform,false);
				break;
		}

		// Each active hand gets the deck at its own seat index.
		for (int a = 0; a < (args [0] as List<Deck>).Count; a++) {
			hands [a].GetComponent<HandView>().Init((args[0] as List<Deck>)[a]);
		}
	}

	/// <summary>
	/// Starts a deal at the given seat, or ends it at once if every hand is already full.
	/// </summary>
	public void Draw (params object[] args)
	{
		args = args [0] as object[];
		currentPlayerIndexDraw = (int)args [0];

		if (!CheckFullHands ()) {
			hands [currentPlayerIndexDraw].GetComponent<HandView>().Draw ();
		} else {
			OnResult (this, new LogicEventArgs ("EventOnDrawEnd"));
		}
	}

	/// <summary>
	/// Called after a card lands to pass the deal to the next seat, wrapping around: with 3
	/// players, seat 2 is followed by seat 0.
	/// </summary>
	public void NextCard(){

		if (!CheckFullHands ()) {
			currentPlayerIndexDraw++;

			if(currentPlayerIndexDraw >=countPlayers) currentPlayerIndexDraw = 0;

			hands [currentPlayerIndexDraw].GetComponent<HandView>().Draw ();
		} else {
			OnResult (this, new LogicEventArgs ("EventOnDrawEnd"));
		}
	}

	/// <summary>
	/// A hand counts as full when its view count has reached its card count. Only the first
	/// countPlayers hands are checked, and the first short hand returns false.
	/// </summary>
	bool CheckFullHands(){

		for(int a=0;a<countPlayers;a++){

			if(hands[a].GetComponent<HandView>().views.Count<hands[a].GetComponent<HandView>().collection.Count){
				return false;
			}

		}
		return true;
	}


	/// <summary>
	/// Like Draw, but args[1] also records the seat that NextPlayer must pass over.
	/// </summary>
	public void Refresh (params object[] args)
	{
		args = args [0] as object[];
		currentPlayerIndexDraw = (int)args [0];
		reflectPlayerIndexDraw = (int)args [1];
		if (!CheckFullHands ()) {
			hands [(int)args [0]].GetComponent<HandView>().Refresh ();
		} else {
			OnResult (this, new LogicEventArgs ("EventOnDrawEnd"));
		}
	}

	/// <summary>
	/// Moves to the next seat that still needs a refresh, wrapping at countPlayers. The reflect
	/// seat is skipped unless isRefreshHand reports exactly one non-full hand.
	/// </summary>
	public void NextPlayer(){
		Debug.Log ("next player");
		if (!CheckFullHands ()) {
			bool flag = false;
			while (!flag) {
				currentPlayerIndexDraw++;
		

				if (currentPlayerIndexDraw >= countPlayers) {
					currentPlayerIndexDraw = 0;
				}
				flag = true;
				if (currentPlayerIndexDraw == reflectPlayerIndexDraw && !isRefreshHand()) {
						flag = false;
				}
			}
			hands [currentPlayerIndexDraw].GetComponent<HandView> ().Refresh ();
		} else {
			OnResult (this, new LogicEventArgs ("EventOnDrawEnd"));
		}

	}

	/// <summary>
	/// Counts full hands and returns true only when exactly countPlayers - 1 are full. With 3
	/// players and two full hands it returns true; with all three full it returns false.
	/// </summary>
	bool isRefreshHand(){
		int fullcount = 0;
		for (int a = 0; a < countPlayers; a++) {

			if (hands [a].GetComponent<HandView> ().views.Count >=hands [a].GetComponent<HandView> ().collection.Count) {
				fullcount++;
			}

		}
		if (fullcount == (countPlayers - 1))
			return true;
		return false;
	}

	public void RefreshCard (params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView>().RefreshCard ((CardView)args[1]);
	}

	public void RefreshFast (params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().FastRefresh ();
	}

	public void ShowPlayerTrumpCard(params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().ShowPlayerTrumpCard ((Card)args[1]);
	}

	public void StopCardUpdates(params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().StopCardUpdates ((Card)args[1]);
	}


	public void TakeCards (params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().TakeCards ();
	}


	public void ReadyStartTimer(params object[] args){
		args = args [0] as object[];
		int index = (int)args [0];
		Debug.LogError("READY START TIMER INDEX  = "+index);
		hands [index].GetComponent<HandView> ().ReadyStartTimer();
	}

	/// <summary>
	/// Runs the timer on the given seat and clears its shadow, and shadows every other active seat.
	/// </summary>
	public void StartTimer (params object[] args)
	{
		args = args [0] as object[];
		int index = (int)args [0];
		Debug.LogError("START TIMER INDEX  = "+index);
		for(int a=0;a<countPlayers;a++){
			if(a == index){
				hands[a].GetComponent<HandView>().StartTimer();
				hands[ a].GetComponent<HandView> ().ActionShadow(false);
			}else{
				hands[ a].GetComponent<HandView> ().ActionShadow(true);
			}
		}
	}

	public void RequestStartTimer (params object[] args)
	{
		args = args [0] as object[];
		int index = (int)args [0];
		Debug.LogError("REQUEST START TIMER INDEX  = "+index);
		hands [index].GetComponent<HandView> ().RequestStartTimer();
	}

	/// <summary>
	/// Same shadowing as StartTimer, but no timer is started.
	/// </summary>
	public void StartTimerSingle (params object[] args)
	{
		args = args [0] as object[];
		int index = (int)args [0];
		Debug.LogError("START TIMER INDEX  = "+index+" "+countPlayers);
		for(int a=0;a<countPlayers;a++){
			if(a == index){
				
				hands[ a].GetComponent<HandView> ().ActionShadow(false);
			}else{
				hands[ a].GetComponent<HandView> ().ActionShadow(true);
			}
		}
	}


	public void StopTimer (params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().StopTimer ();
	}

	/// <summary>
	/// An index of -1 hides every headdress. Otherwise only the given seat shows one. Both loops
	/// cover all of hands, including hidden seats.
	/// </summary>
	public void ShowDurak(params object[] args){
		args = args[0] as object[];
		int index = (int)args [0];
		Debug.LogError ("ShowDurak "+index);
		if (index == -1) {
			for (int a = 0; a < hands.Length; a++) {
				hands [a].GetComponent<HandView> ().HideHeaddress ();
			}
		}else{
			for (int a = 0; a < hands.Length; a++) {
				if(a!=index)
					hands [a].GetComponent<HandView> ().HideHeaddress ();
				else
					hands [a].GetComponent<HandView> ().ShowHeaddress ();
			}
		}
	}

	/// <summary>
	/// The given seat is marked "defense" and every other hand "attack".
	/// </summary>
	public void SetTimerColor(params object[] args)
	{
		args = args [0] as object[];
		int index = (int)args [0];
		for(int a=0;a<hands.Length;a++){
			if(a == index){
				hands [a].GetComponent<HandView> ().SetTimerColor ("defense");
			}else{
				hands [a].GetComponent<HandView> ().SetTimerColor ("attack");
			}

		}
	}

	public void SetPlayerInfo(params object[] args)
	{
		args = args [0] as object[];
		// A negative index is ignored.
		if ((int)args [0] > -1) {
			hands [(int)args [0]].GetComponent<HandView> ().SetPlayerInfo ((string)args [1], (string)args [2]);
		}

	}

	public void SetCoinsUp(params object[] args)
	{
		args = args [0] as object[];
		// args[0] true shows coins on seat args[1] using args[2] and args[3]; false hides them on
		// every hand.
		if ((bool)args [0]) {
			hands [(int)args [1]].GetComponent<HandView> ().ShowCoinsUp ((bool)args [2], (string)args [3]);
		} else {
			for(int a=0;a<hands.Length;a++){
				
				hands [a].GetComponent<HandView> ().HideCoinsUp ();
			}
		}

	}

	public void SetOpponentAvatar(params object[] args)
	{
		args = args [0] as object[];
		hands [(int)args [0]].GetComponent<HandView> ().SetOpponentAvatar ((Sprite)args [1]);
	}

	public void SetInvitePlayerAvatar(params object[] args)
	{
		args = args [0] as object[];
		Debug.Log ((int)args [0]);
		hands [(int)args [0]].GetComponent<HandView> ().SetInvitePlayerAvatar ((Texture2D)args [1]);
	}

	public void SetOpponentConnectionTrouble(params object[] args)
	{
		args = args [0] as object[];
		// The seat index is args[1] here and the value passed is args[0], the reverse of the other
		// methods.
		hands [(int)args [1]].GetComponent<HandView> ().SetOpponentConnectionTrouble((int)args [0]);
	}

	public void SetPlayersName ()
	{
		for (int a = 0; a < hands.Length; a++) {
			hands [a].GetComponent<HandView> ().SetPlayerName();

		}
	}


	/// <summary>
	/// For "show_info" the hand stored in the buttons view opens its info, if that index is not
	/// negative. Both known buttons then refresh all names and hide the buttons panel; any other
	/// name does nothing.
	/// </summary>
	public void PlayerHandButtonClick(string nameBtn){
		Debug.Log ("PlayerHandButtonClick");

		switch (nameBtn) {
		case "show_info":
			if(playerButtonsObj.GetComponent<PlayerHandButtonsView>().indexHand>-1)
				hands [playerButtonsObj.GetComponent<PlayerHandButtonsView> ().indexHand].GetComponent<HandView> ().ShowPlayerInfo ();

			SetPlayersName ();
			playerButtonsObj.GetComponent<PlayerHandButtonsView> ().Hide (false);
			break;
		case "add_friend":
			SetPlayersName ();
			playerButtonsObj.GetComponent<PlayerHandButtonsView> ().Hide (false);
			break;
		}
	}
		
		
	#endregion

}
