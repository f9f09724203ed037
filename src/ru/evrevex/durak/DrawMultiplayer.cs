/*
 * Deals cards in a multiplayer game. It sets the game mode and fills hands from the deck up to six
 * cards. It then applies server-sent card ids and the trump sort to players[0]'s hand before
 * raising the deal animation event. The ids and the trump come from Controller.beginStepCmd, which
 * SetCardId and SetTrumpId cast to BeginStep or EndTurn according to its Cmd value. End moves on
 * to the multiplayer trump block or the current-player block. On a server disconnect it moves to
 * "syncmultiplayer" instead, passing this block's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.api;

namespace ru.evrevex.durak
{
	public class DrawMultiplayer : DurakUnityLogicAdvanced 
	{
		private int index_current = 0;
		private int index_reflect = 0;

		public DrawMultiplayer() {}

		public override void OnEnter (params object[] args)
		{
			Debug.Log ("Draw hands block " + Controller.deck.Count);

			Controller.MainGameMode = MainGameController.GameMode.Multiplayer;
			
			if(Controller.IsFirstDraw){
				for (int j = 0; j < Controller.CountPlayers; j++) {
					while(Controller.hands[j].Count < 6){
						if(Controller.deck.Count == 0){
							break;
						}
						Controller.hands[j].Add(Controller.deck[0]);
						Controller.deck.RemoveAt(0);
					}
				}
			}else{

				List<Deck> list = new List<Deck>();

				bool indexRefresh = true;
				// In a transferable game the refill starts at the seat stored in
				// transferFirstPlayer instead of at the current player.
				int indexCurrent = Controller.CurrentPlayerIndex;
				if(Controller.SingleGameType == MainGameController.GameType.Transferable){
					indexCurrent = Controller.transferFirstPlayer.PlayerIndex;
				}
				
				// Walks the seats once around the table from indexCurrent, wrapping from
				// CountPlayers - 1 to 0, skipping the reflect seat and stopping on return to the
				// start. With four players, start 2 and reflect 3, the order is 2, 0, 1, and seat
				// 3 is appended last.
				int i1 = indexCurrent;
				Debug.Log("indexCurrent = " + indexCurrent);
				if(i1 != Controller.reflectPlayer.PlayerIndex){
					list.Add(Controller.hands[i1]);
				}
				i1++;
				if(i1 >= Controller.CountPlayers){
					i1 = 0;
				}
				
				while(indexRefresh == true){
					if(i1 != Controller.reflectPlayer.PlayerIndex){
						list.Add(Controller.hands[i1]);
					}
					i1++;
					if(i1 >= Controller.CountPlayers){
						i1 = 0;
					}
					
					if(i1 == indexCurrent){
						indexRefresh = false;
					}
				}
				
				
				list.Add(Controller.hands[Controller.reflectPlayer.PlayerIndex]);

				Debug.Log(" HANDS ->> ");
				for (int i = 0; i < list.Count; i++) {
					for (int j = 0; j < list[i].Count; j++) {
						Debug.Log(list[i][j].ToString());
					}
				}
				
				// Assumes list has CountPlayers entries, one per seat, with the reflect hand last.
				for (int j = 0; j < Controller.CountPlayers; j++) {
					while(list[j].Count < 6){
						if(Controller.deck.Count == 0){
							break;
						}
						list[j].Add(Controller.deck[0]);
						Controller.deck.RemoveAt(0);
					}
				}
				
			}

			Debug.LogError(" ++ DRAW HAND ++");
			for (int i = 0; i < Controller.players[0].Hand.Count; i++) {
				Debug.Log(" card id --- >>> ... >>> " + Controller.players[0].Hand[i].CardId);
			}

			SetCardId();
			SetTrumpId();

			// Re-enables special abilities for the new deal and calls the controller's
			// IsRefreshToFalse.
			Controller.specAbilitiesController.SetActiveAbility(true);
			Controller.specAbilitiesController.IsRefreshToFalse();

			for (int i = 0; i < Controller.players[0].Hand.Count; i++) {
				Debug.Log(" card id --- >>> ... >>> " + Controller.players[0].Hand[i].CardId);
			}
			Debug.LogError(" -- -- -- -- -- -- --");

			if(Controller.IsFirstDraw){
				ParentAdvanced.DoGlobalEvent(this, "on_hands_draw", new object[]{Controller.CurrentPlayerIndex});
			}else{
				index_current = Controller.CurrentPlayerIndex;
				index_reflect = Controller.reflectPlayer.PlayerIndex;
				ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh", new object[]{index_current, index_reflect});
			}

		}

		public override void End (params object[] args)
		{
			switch((string)args[0]){
			case "end_hands_draw":
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"GamePauseButton"});
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"GameChatButton"});
				if(Controller.IsFirstDraw){
					ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", new object[]{false});
					Controller.SetActiveLogic("inittrumpmultiplayer");
				}else{

					ParentAdvanced.DoGlobalEvent(this, "on_hide_deck_canvas");
					Controller.SetActiveLogic("initcurrplayermultiplayer");
				}
				
				break;
			case "end_server_disconnect":
				Debug.LogError(" DRAW SERVER DISCONNECT");
				Controller.SetActiveLogic("syncmultiplayer", new object[]{"drawmultiplayer"});
				break;
			}
		}
		
		/// <summary>
		/// Аутентификация карт
		/// </summary>
		private void SetCardId(){
			// Ids are set only on players[0]'s hand. For BEGIN_STEP the i-th card receives the
			// i-th id from the command, so the command must carry at least as many ids as the hand
			// has cards.
			switch(Controller.beginStepCmd.Cmd){
			case ProtocolCmd.BEGIN_STEP:
				for (int i = 0; i < Controller.players[0].Hand.cards.Count; i++) {
					Controller.players[0].Hand.cards[i].SetCardId(((BeginStep)Controller.beginStepCmd).PlayerCards[i]);
				}
				break;
			case ProtocolCmd.END_TURN:
				for (int i = 0; i < Controller.players[0].Hand.cards.Count; i++) {
					// A card whose id lacks the "card_" prefix is given ids from the END_TURN list
					// that are not yet in the hand. The list is tried in order, up to the hand's
					// card count.
					if(!Controller.players[0].Hand.cards[i].CardId.StartsWith("card_"))
					{
						int count = Controller.players[0].Hand.cards.Count;

						for (int j = 0; j < count; j++) {
							try {
								if (!InHand(((EndTurn)Controller.beginStepCmd).PlayerCards[j]))
									Controller.players[0].Hand.cards[i].SetCardId(((EndTurn)Controller.beginStepCmd).PlayerCards[j], Controller.TrumpCardSuit);
							} catch (Exception e) {
							    // Any exception while reading the list or setting an id lowers
							    // lastResponseId by one and switches to "syncmultiplayer". The
							    // surrounding loops then keep running.
							    Debug.LogError("CRASH 43 " + e.Message);
                                Controller.lastResponseId--;
                                Controller.SetActiveLogic("syncmultiplayer", new object[] { "drawmultiplayer" });
                            }
						}
					}
				}
				
				// After the ids are set, cards in the human hand whose suit matches TrumpCardSuit
				// are marked as trump.
				foreach(Card card in Controller.hands[Controller.HumanPlayerIndex]){
					if(card.SuitCard == Controller.TrumpCardSuit){
						card.IsTrumpCard = true;
					}
				}
								
				break;
			}
		}

		/// <summary>
		/// Проверяем, есть ли карта в руке игрока
		/// </summary>
		/// <returns><c>true</c>, если есть карта в руке игрока, <c>false</c> иначе.</returns>
		private bool InHand(string cardId){
			// Compares ids by string equality against every card in players[0]'s hand.
			foreach(Card card in Controller.players[0].Hand){
				if(card.CardId == cardId){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Сортируем карты в руке 
		/// </summary>
		private void SetTrumpId(){

			// The trump code maps 0 to clubs, 1 to diamonds, 2 to hearts and 3 to spades. Any
			// other value, including the initial -1 when the command is neither type, leaves the
			// hand unsorted.
			int trump = -1;
			switch(Controller.beginStepCmd.Cmd){
			case ProtocolCmd.BEGIN_STEP:
				trump = ((BeginStep)Controller.beginStepCmd).Trump;
				break;
			case ProtocolCmd.END_TURN:
				trump = ((EndTurn)Controller.beginStepCmd).Trump;
				break;
			}
			
			switch(trump){
			case 0:
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Card.CardSuits.clubs);
				break;
			case 1:
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Card.CardSuits.diamonds);
				break;
			case 2:
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Card.CardSuits.hearts);
				break;
			case 3:
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Card.CardSuits.spades);
				break;
			}
		}
	}
}
