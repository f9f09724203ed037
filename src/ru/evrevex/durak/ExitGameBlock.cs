/*
 * Leaves a single-player game. It saves the table and hands while an attack is under way, returns
 * every card to the deck, clears the table and deck views and hides the game-over and pause
 * messages. The argument count picks the destination: with two arguments the second goes to the
 * invite-connection block, and anything else returns to the lobby. Only an empty call shows an
 * interstitial.
 */
using System.Collections.Generic;
using ru.evrevex.logic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class ExitGameBlock : DurakUnityLogicAdvanced 
	{
		private bool waiting = false;
		private float df = 0;
		private string[] savedHands;
		private string savedTable = string.Empty;
		private string savedDrop = string.Empty;

		public ExitGameBlock() {}
		
		public override void OnEnter (params object[] args)
		{
			// Runs before the PlayerPrefs reads below so that they pick up the state saved here.
			SaveTable();

			// The saved strings are read before ClearCollections and written back after it, so
			// these keys still hold the game as it stood on exit after the cards have been moved.
			savedTable = PlayerPrefs.GetString("saved_table", string.Empty);
			savedDrop = PlayerPrefs.GetString("saved_drop", string.Empty);
			savedHands = new string[Controller.CountPlayers];
			
			for (int i = 0; i < Controller.CountPlayers; i++) {
				savedHands[i] = PlayerPrefs.GetString("saved_hand_" + i, string.Empty);
			}
			
			ClearCollections();
			
			PlayerPrefs.SetString("saved_table", savedTable);
			PlayerPrefs.SetString("saved_drop", savedDrop);
			
			for (int i = 0; i < Controller.CountPlayers; i++) {
				PlayerPrefs.SetString("saved_hand_" + i, savedHands[i]);
			}
			
			ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			ParentAdvanced.DoGlobalEvent(this, "on_deck_clear");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_over_single"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_pause"});
			
			
			
			Debug.Log(args.Length);
			if(args.Length == 0){
				ParentAdvanced.DoGlobalEvent(this, "on_show_interstitial");
			}
			
			if(args.Length == 2){
				Debug.Log(args[0]);
				Controller.SetActiveLogic("gameconnectinvite", new object[]{args[1]});
			}else{
				ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[]{"single_game"});
				Controller.SetActiveLogic("lobby");
			}
		}

		/// <summary>
		/// Досрочно сохраняем состояние игры
		/// </summary>
		private void SaveTable(){
			// Saves only while queueAttackCards is non-empty; a null table or null hands are
			// skipped.
			if(Controller != null && Controller.queueAttackCards.Count > 0)
			{
				if(Controller.tableCards != null)
					Controller.tableCards.SaveTable();
				for (int i = 0; i < Controller.hands.Count; i++) {
					if(Controller.hands[i] != null)
						Controller.hands[i].Saved(i);
				}
			}
		}
		
		/// <summary>
		/// Возвращаем карты со стола в колоду
		/// </summary>
		private void ClearCollections(){
			// Moves every card from the hands, the drop pile and both halves of each table pair
			// into the deck. Each collection is emptied by taking its first element until none
			// remain. Empty halves of a table pair are skipped.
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
