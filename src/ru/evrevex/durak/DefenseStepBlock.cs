/*
 * Runs the defender's turn in a card game round. OnEnter saves the state and either hands over at
 * once to the "attackblock" logic (when a take was already decided) or arms a bot delay and a turn
 * timer. After the delay, OnUpdate asks the defending player to play "BEAT". The results come back
 * through PlayerResult, Btn (the human's take button) and End (UI and timer callbacks), and these
 * place defense cards onto Controller.tableCards or set ReflectPlayerTake and switch to
 * "attackblock". OnExit stops the timer, saves the hand and table, and records the defender as
 * finished if their hand is empty. PlayerPrefs keeps the state, the attack queue and the finished
 * players.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using ru.evrevex.logic;
using ru.evrevex.durak;

namespace ru.evrevex.durak
{
	public class DefenseStepBlock : DurakUnityLogicAdvanced
	{
		
		/// <summary>
		/// Starts true so OnUpdate stays idle until OnEnter arms the delay, and it is set true
		/// again after a single Play call per entry.
		/// </summary>
		bool delayUpdate = true;
		float botStepDelay = 1.0f;
		float df = 0;
		
		public DefenseStepBlock ()
		{
		}

		public override void OnEnter (params object[] args)
		{
			PlayerPrefs.SetString("state", "defense");
			PlayerPrefs.Save();
			
			Debug.Log ("Defense Step!" + Controller.CurrentPlayerIndex + " " + Controller.reflectPlayer.PlayerIndex + " " + Controller.ReflectPlayerTake);

			// A take already decided for this round skips defending completely.
			if (Controller.ReflectPlayerTake == true) {
				Controller.SetActiveLogic ("attackblock");
			} else {
				Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;
				if(Controller.reflectPlayer.PlayerIndex == Controller.HumanPlayerIndex)
				{
					// The suffix from IsEnd ("YELLOW" or "RED") tells the UI whether any hand card
					// can still beat an open attack.
					ParentAdvanced.DoGlobalEvent (this, "on_buttons_show", "ActionButton_TAKE_" +  IsEnd());	
				}
				else 
				{
					ParentAdvanced.DoGlobalEvent (this, "on_buttons_hide", "ActionButton");
				}
				
				string scm = PlayerPrefs.GetString("speed_card_move", "default");
				// An unknown speed value keeps the previous delay, which is 1.0 s on first entry.
				switch(scm)
				{
				case "default":
					botStepDelay = 1.5f;
					break;
				case "extra":
					botStepDelay = 0.1f;
					break;
				}
				
				delayUpdate = false;
				ParentAdvanced.DoGlobalEvent(this, "on_start_timer_single", Controller.reflectPlayer.PlayerIndex, "defense");
			}
		}
		public override void OnUpdate (params object[] args)
		{
			if(!delayUpdate)
			{
				df += (float)args[0];
				
				// The comparison is strict, so with the 1.5 s default Play runs on the first frame
				// after df passes 1.5.
				if(df > botStepDelay) 
				{
					delayUpdate = true;
					df = 0;
					Controller.reflectPlayer.Play(new object[] {"BEAT", this});
				}		
			}
		}
		public void PlayerResult(params object[] args)
		{
			string key = (string)args[0];
			switch(key)
			{
			// Finds the table pair attacked by attCard. If it is still open, the defense card
			// leaves its hand and covers it. If it is already covered, the card's view is
			// refreshed in hand instead. If no pair matches, nothing happens.
			case "BEAT":
				Card attCard = (Card)args[1];
				Card defCard = (Card)args[2];
				foreach(TablePair tp in Controller.tableCards){
					if(tp.attackCard == attCard){
						if(tp.defenseCard == null)
						{
							defCard.Collection.Remove(defCard);
							tp.defenseCard = defCard;

							if(Controller.queueAttackCards.Count > 0)
							{
								// The attack queue is dequeued only when attCard is at its head,
								// matched by CardId, and is then persisted.
								Card card = Controller.queueAttackCards.Peek();
								if(card.CardId == attCard.CardId)
								{
									Controller.queueAttackCards.Dequeue();
									SaveAttackQueue();
								}
							}

							ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
						}
						else 
						{
							ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(defCard.Collection), defCard.view);
						}
						
						break;
					}
				} 
				break;
			// A bot's take is announced in chat; the human's take comes through Btn.
			case "TAKE":
				if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.reflectPlayer.PlayerIndex, "player_take", 1);
				}
				Controller.ReflectPlayerTake = true;
				Controller.SetActiveLogic("attackblock");
				break;
			}
		}
		public override void Btn(params object[] args)
		{
			Debug.Log((string)args[0]);
			switch((string)args[0])
			{
			// The action button means "take": hiding it and setting ReflectPlayerTake passes the
			// round to the attack logic.
			case "btn_ActionButton":
				if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.CurrentPlayerIndex, "opponent_take", 1);
				}
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
				
				Controller.ReflectPlayerTake = true;
				Controller.SetActiveLogic("attackblock");
				break;
			}
		}
		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
			case "end_check_contains_in_table_area":
				// Callback data is nested in args[1] as an object array: a flag, the dragged
				// CardView and a chat message key.
				args = args[1] as object[];
				bool isReenable = (bool)args[0];
				CardView card = (CardView)args[1];
				string chatMsg = (string)args[2];

				ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(card.model.Collection), card);
				// The chat bubble comes from the defender when the human is attacking, otherwise
				// from the current player.
				if(chatMsg != string.Empty){
					if(Controller.currentPlayer.PlayerIndex == Controller.HumanPlayerIndex)
					{						
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.ReflectPlayerIndex, chatMsg, 1);
					}
					else 
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.currentPlayer.PlayerIndex, chatMsg, 1);
					}
				}
				break;
			case "end_check_contains_in_card_area":
				args = args[1] as object[];
				Card att_card = (Card)args[0];
				Card def_card = (Card)args[1];
				
				foreach(TablePair tp in Controller.tableCards){
					// Unlike PlayerResult, this places def_card without checking whether the pair
					// is already covered.
					if(tp.attackCard == att_card){
						Debug.Log(" 2222 ");
						def_card.Collection.Remove(def_card);
						tp.defenseCard = def_card;
						ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
						break;
					}
				}
				break;
			case "end_refresh_table_after_defense":
				Controller.SetActiveLogic("attackblock");
				break;
			// Running out of time counts as taking the cards.
			case "end_time_is_over":
				ActionAfterTimeOut();
				break;	
			}
		}
		
		
		/// <summary>
		/// A hand card beats an open attack if it has the same suit and a higher ValueInt, or if it
		/// is a trump against a non-trump. For example, an open 9 of hearts with a jack of hearts
		/// in hand gives "YELLOW". Covered pairs are ignored, and an empty hand or a table with no
		/// open attacks gives "RED".
		/// </summary>
		string IsEnd()
		{
			for (int i = 0; i < Controller.reflectPlayer.Hand.Count; i++) 
			{
				for (int j = 0; j < Controller.tableCards.Count; j++)
				{
					if(Controller.tableCards[j].defenseCard == null)
					{
						if( 
						   ( Controller.tableCards[j].attackCard.SuitCard == Controller.reflectPlayer.Hand[i].SuitCard && 
						    Controller.reflectPlayer.Hand[i].ValueInt > Controller.tableCards[j].attackCard.ValueInt ) || 
						   ( Controller.reflectPlayer.Hand[i].IsTrumpCard && !Controller.tableCards[j].attackCard.IsTrumpCard)
						   )
						{
							Debug.Log(Controller.tableCards[j].attackCard.ToString() + " " + Controller.reflectPlayer.Hand[i].ToString());
							return "YELLOW";
						}
					}
				}
			}
			return "RED";
		}
		
		public override void OnExit (params object[] args)
		{
			ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", Controller.reflectPlayer.PlayerIndex);
			
			Controller.reflectPlayer.Hand.Saved(Controller.reflectPlayer.PlayerIndex);
			Controller.tableCards.SaveTable();
			
			CheckWinnerPlayer(Controller.reflectPlayer);
		}
		
		void CheckWinnerPlayer(IPlayer player)
		{
			// Adds a player only once. Each entry is {player index, GameStepNumber}, saved as
			// "index_step" pairs joined by commas, for example "2_5,0_8" for player 2 done at step
			// 5 and player 0 at step 8.
			if(player.Hand.Count == 0)
			{
				for(int i = 0; i < Controller.playersDone.Count; i++)
				{
					if(Controller.playersDone[i][0] == player.PlayerIndex)
					{
						return;
					}
				}
				
				int[] arr = new int[] {player.PlayerIndex, Controller.GameStepNumber};
				Controller.playersDone.Add(arr);
				
				string lpd = string.Empty;
				for(int i = 0; i < Controller.playersDone.Count; i++)
				{
					lpd += Controller.playersDone[i][0] + "_" +  Controller.playersDone[i][1] + ",";
				}
				if(lpd.Length > 0)
				{
					lpd = lpd.Substring(0, lpd.Length - 1);
				}
				PlayerPrefs.SetString("saved_players_done", lpd);
				PlayerPrefs.Save();
			}
		}

		void ActionAfterTimeOut()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
			Controller.ReflectPlayerTake = true;
			Controller.SetActiveLogic("attackblock");
		}

		void SaveAttackQueue()
		{
			string stateAttackQueue = string.Empty;
			
			// Queue.ToArray lists cards in dequeue order, so the saved string such as "12,7" keeps
			// the attack order, and an empty queue saves an empty string.
			Card[] cards = Controller.queueAttackCards.ToArray();
			for(int i = 0; i < cards.Length; i++)
			{
				stateAttackQueue += cards[i].CardId + ",";
			}
			if(stateAttackQueue.Length > 0)
			{
				stateAttackQueue = stateAttackQueue.Substring(0, stateAttackQueue.Length-1);
			}
			Debug.LogError("saved_attack_queue = " + stateAttackQueue);				
			PlayerPrefs.SetString("saved_attack_queue", stateAttackQueue);
			PlayerPrefs.Save();		
		}
	}
}
