/*
 * Deals cards from the front of the shared deck until each hand holds six or the deck runs out. It
 * then stores the hands and the finished-players list in PlayerPrefs, sorts the human hand by the
 * trump suit and raises an event for the deal animation. On the first deal, hands are filled in
 * seat order. On later deals the reflect player's hand is filled last. End receives
 * "end_hands_draw" from the UI and then, depending on the case, may show an opponent chat line
 * before handing control to the next logic block by name.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;

namespace ru.evrevex.durak
{
	public class DrawHandsBlock : DurakUnityLogicAdvanced 
	{
		/// <summary>
		/// Copies of the current and reflect seat indices; they are set only on a refill and sent
		/// with "on_hand_refresh".
		/// </summary>
		private int index_current = 0;
		private int index_reflect = 0;

		public DrawHandsBlock() {}

		public override void OnEnter (params object[] args)
		{
			PlayerPrefs.SetString("state", "draw");
			Debug.Log ("Draw hands block " + Controller.deck.Count);
			Controller.GameStepNumber++;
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
				// Builds the refill order from every seat except the reflect player's, in index
				// order, then the reflect player's seat. With three players and reflect seat 1 the
				// order is 0, 2, 1, so seat 1 is served last when the deck runs short.
				List<Deck> list = new List<Deck>();
				for (int i1 = 0; i1 < Controller.CountPlayers; i1++) {
					if(i1 != Controller.reflectPlayer.PlayerIndex){
						list.Add(Controller.hands[i1]);
					}
				}
				
				list.Add(Controller.hands[Controller.reflectPlayer.PlayerIndex]);
				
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
			
			// Each hand is stored under its own seat index after dealing, before the
			// finished-players list is rebuilt.
			for (int i = 0; i < Controller.CountPlayers; i++) {
				Controller.players[i].Hand.Saved(i);
			}
			
			RefreshPlayersDoneList();

			// Until a trump card is stored, the trump suit is taken from the last card of the
			// deck.
			if(Controller.mainTrumpCard == null){
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.deck[Controller.deck.Count - 1].SuitCard);
			}else{
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.mainTrumpCard.SuitCard);
			}
			
			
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
				Debug.Log(" >>>>> >>>>> >>>> " + Controller.IsFirstDraw);
				PlayerPrefs.SetInt("gamepause_enable", 1);
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"GamePauseButton"});
				if(Controller.IsFirstDraw){
					ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", new object[]{false});
					SendMsg("start");
					Controller.SetActiveLogic("inittrump");
				}else{
					// The "draw" chat line appears only when the reflect player did not take the
					// table and cards remain in the deck.
					if(!Controller.ReflectPlayerTake){
						if(Controller.deck.Count > 0){
							SendMsg("draw");
						}
					}
					ParentAdvanced.DoGlobalEvent(this, "on_hide_deck_canvas");
					Controller.SetActiveLogic("initcurrentplayer");
				}
				break;
			}
		}

		/// <summary>
		/// Отправка сообщения о начале игры или о взятии карт
		/// </summary>
		/// <param name="tag">send_msg</param>
		private void SendMsg(string tag){
			// Picks a random opponent seat from 1 to CountPlayers - 1. Random.Range with int
			// bounds excludes the upper bound, so with three players it yields seat 1 or 2. For a
			// player count outside 2 to 4 the array stays a single zero, which picks seat 0.
			int []index = new int[1];
			switch(Controller.CountPlayers){
			case 2:
				index = new int[]{1};
				break;
			case 3:
				index = new int[]{1, 2};
				break;
			case 4:
				index = new int[]{1, 2, 3};
				break;
			}
			
			int randomId = UnityEngine.Random.Range(0, index.Length);
			int mindex = index[randomId];
			
			ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{mindex, tag, 1});
		}

		/// <summary>
		/// Удаляем из списка завершивших игроков, 
		/// у которых снова есть карты в руке
		/// </summary>
		private void RefreshPlayersDoneList()
		{
			// The first value of each playersDone entry is a seat index into hands. Positions of
			// seats that hold cards again are gathered in ascending order and removed from the
			// end, so each removal leaves the earlier positions valid. For example, entries at 0
			// and 2 are removed as 2 and then 0.
			List<int> removeIndexList = new List<int>();
			for (int i = 0; i < Controller.playersDone.Count; i++) {
				int index = Controller.playersDone[i][0];
				if(Controller.hands[index].Count != 0){
					removeIndexList.Add(i);
				}
			}
			
			while(removeIndexList.Count > 0){
				int index = removeIndexList[removeIndexList.Count - 1];
				removeIndexList.RemoveAt(removeIndexList.Count - 1);
				Controller.playersDone.RemoveAt(index);
			}
			
			

			// Card moves use "extra" speed while the human seat is among the finished players,
			// otherwise "default".
			PlayerPrefs.SetString("speed_card_move", "default");
			
			string str = string.Empty;
			for (int i = 0; i < Controller.playersDone.Count; i++) {
				if(Controller.playersDone[i][0] == Controller.HumanPlayerIndex){
					PlayerPrefs.SetString("speed_card_move", "extra");
				}
				// Each entry is stored as its first and second values joined by "_", with entries
				// separated by commas. The trailing comma is cut below, so two entries give a
				// string like "2_1,0_2".
				str += Controller.playersDone[i][0] + "_" + Controller.playersDone[i][1] + ",";
			}
			if(str.Length > 0){
				str = str.Substring(0, str.Length - 1);
			}
			PlayerPrefs.SetString("saved_players_done", str);
			
			
			PlayerPrefs.Save();
		}
		
	}
}
