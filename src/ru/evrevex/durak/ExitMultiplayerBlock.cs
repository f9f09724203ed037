/*
 * Leaves a multiplayer game. It returns all cards to the deck, clears the table and deck views and
 * hides the pause, restart, game-over, friends-list and waiting-players overlays. It also empties
 * the friends and chat controllers when they exist. With no arguments it shows an interstitial.
 * With two arguments it passes the second to the invite-connection block; otherwise it goes back
 * to the "multiplayer" block. Unlike the single-player exit, it writes nothing to PlayerPrefs.
 */
using System.Collections.Generic;
using ru.evrevex.logic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class ExitMultiplayerBlock : DurakUnityLogicAdvanced 
	{
		private bool waiting = false;
		private float df = 0;
		
		public ExitMultiplayerBlock() {}
		
		public override void OnEnter (params object[] args)
		{
			Debug.LogError("EXIT MULTIPLAYER BLOCK");
			ClearCollections();
			
			ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			ParentAdvanced.DoGlobalEvent(this, "on_deck_clear");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_pause"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_restart"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_over_multiplayer"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_friends_list"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_waiting_players");

			if(Controller.friendsController != null){
				Controller.friendsController.Clear();
			}
			if(Controller.advancedChatController != null){
				// The chat window is closed before its contents are cleared.
				Controller.advancedChatController.OnBtnClick("chat_close");
				Controller.advancedChatController.Clear();
			}
			
			if(args.Length == 0){
				ParentAdvanced.DoGlobalEvent(this, "on_show_interstitial");
			}
			
			if(args.Length == 2){
				Debug.Log(args[0]);
				Controller.SetActiveLogic("gameconnectinvite", new object[]{args[1]});
			}else{
				ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[]{"single_game"});
				Controller.SetActiveLogic("multiplayer");
			}
		}
		
		/// <summary>
		/// Возвращаем карты со стола в колоду
		/// </summary>
		private void ClearCollections(){
			// Moves the hands, the drop pile and the table pairs into the deck, one first element
			// at a time, the same way as the single-player exit.
			for (int i = 0; i < Controller.CountPlayers; i++) {
				while(Controller.hands[i].Count > 0){
					Card card = Controller.hands[i][0];
					Controller.hands[i].Remove(card);
					Controller.deck.Add(card);
				}	
			}
			
			while(Controller.drop.Count > 0){
				Controller.deck.Add(Controller.drop[0]);
				Controller.drop.Remove(Controller.drop[0]);
			}
			
			while(Controller.tableCards.Count > 0){
				if(Controller.tableCards[0].attackCard != null){
					Controller.deck.Add(Controller.tableCards[0].attackCard);
				}
				if(Controller.tableCards[0].defenseCard != null){
					Controller.deck.Add(Controller.tableCards[0].defenseCard);
				}
				
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}
		}
	}
}
