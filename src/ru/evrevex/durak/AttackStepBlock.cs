/*
 * Runs the attack turn of a single-player game as a state. OnEnter records "attack" in
 * PlayerPrefs, and Step sets up the turn; after that, OnUpdate drives it frame by frame. OnUpdate
 * takes a queued attack card when there is one; otherwise, after a speed-dependent delay, it asks
 * the current player to move, and the player answers through PlayerResult. UI callbacks arrive
 * through Btn and End, and each exit path hands control to a defense or switch-player state chosen
 * by the game type. OnExit saves the hand and records the player as finished once their hand is
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class AttackStepBlock : DurakUnityLogicAdvanced, IUnityLogic
	{
		/// <summary>
		/// Seconds accumulated by OnUpdate since Step started the move delay; reset to zero when
		/// the delay fires.
		/// </summary>
		private float df;
		/// <summary>
		/// While true, OnUpdate ignores queueAttackCards. Step and the end_refresh_table callback
		/// clear it, and taking one card or leaving the state sets it again.
		/// </summary>
		private bool blockUpdate = true;
		/// <summary>
		/// While false, OnUpdate counts time toward botStepDelay. It is set again as soon as the
		/// move is requested, so Play("MOVE") runs once per Step.
		/// </summary>
		private bool delayUpdate = true;

		private float botStepDelay = 1.0f;

		public AttackStepBlock()
		{

		}

		public override void OnEnter(params object[] args)
		{
            PlayerPrefs.SetString("state", "attack");
            PlayerPrefs.Save();

			Debug.Log("Attack Step! " + Controller.CurrentPlayerIndex + " " + Controller.reflectPlayer.PlayerIndex);
            Step();
		}

		private void Step()
		{
			// Any speed value other than these two keeps the delay left from the previous turn.
			switch(PlayerPrefs.GetString("speed_card_move", "default"))
			{
				case "default":
					botStepDelay = 1.0f;
				break;

				case "extra":
					botStepDelay = 0.1f;
				break;
			}
			delayUpdate = false;
			ParentAdvanced.DoGlobalEvent(this, "on_start_timer_single", Controller.currentPlayer.PlayerIndex, "attack");

    		Debug.Log(" queue attack cards = " + Controller.queueAttackCards.Count);

    		// Only the human starting on an empty table hears the turn sound.
    		if(Controller.queueAttackCards.Count == 0 && Controller.currentPlayer.PlayerIndex == Controller.HumanPlayerIndex && Controller.tableCards.Count == 0)
    		{
    			ParentAdvanced.DoGlobalEvent(this, "on_sound_player_turn");
    		}

    		// A human with no queued cards and cards already on the table may add a card or pass;
    		// with an empty hand there is nothing to add, so the turn ends at once.
    		if(Controller.queueAttackCards.Count == 0 && Controller.currentPlayer.PlayerIndex == Controller.HumanPlayerIndex && Controller.tableCards.Count > 0)
    		{
			ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
    			if(Controller.currentPlayer.Hand.Count == 0)
    			{
    				                 ToSwitchPlayerBlock();
    			}
    			else
    			{
    				// The suffix from IsEnd picks the button look, e.g. "ActionButton_PASS_YELLOW"
    				// when a hand card matches a value on the table.
    				ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "ActionButton_PASS_" + IsEnd());
    			}
    		}
    		else
    		{
    			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
    			// For bots, or for a human with queued cards or an empty table, OnUpdate is
    			// allowed to take the next queued card.
    			blockUpdate = false;
    		}
		}

		public void PlayerResult(params object[] args)
		{
			string action = (string)args[0];

			switch(action)
			{
				case "ATTACK":
					// An ATTACK result carries the played card in args[1]; the card leaves its
					// current collection and opens a new table pair before defense starts.
					Card card = (Card)args[1];

					card.IsUsedAsTicket = false;

					card.Collection.Remove(card);
					Controller.tableCards.Add(new TablePair(card));
					ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

					ToDefenseBlock();
				break;

				case "PASS":
					// The pass message is shown only for a non-human player, and not when
					// ReflectPlayerTake is set.
					if(!Controller.ReflectPlayerTake)
					{
						if(Controller.currentPlayer.PlayerIndex != Controller.HumanPlayerIndex)
						{
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.currentPlayer.PlayerIndex, "player_pass", 1);
						}
					}

									ToSwitchPlayerBlock();
				break;
			}
		}

		public override void OnUpdate(params object[] args)
		{
			if(!blockUpdate)
			{
				if(Controller.queueAttackCards.Count > 0)
				{
					blockUpdate = true;
					PutCardInTable();
				}
			}

			if(!delayUpdate)
			{
				// args[0] is the frame's elapsed time; e.g. with botStepDelay 1.0 and 0.02 per
				// frame, the move is requested on the 51st frame, once df exceeds 1.0.
				df += (float)args[0];

				if(df > botStepDelay)
				{
					delayUpdate = true;
					df = 0.0f;
					Controller.currentPlayer.Play("MOVE", this);
				}
			}
		}

		private void PutCardInTable()
		{
			// Dequeues the head of the queue and persists what remains before handing over to
			// defense; the dequeued card is only logged here.
			Card firstCard = Controller.queueAttackCards.Dequeue();
			SaveAttackQueue();

			Debug.Log(" <<- put card in table ->> " + firstCard.CardId + " " + Controller.queueAttackCards.Count);

			ToDefenseBlock();
		}

		private void SaveAttackQueue()
		{
			string result = string.Empty;

			Card[] cards = Controller.queueAttackCards.ToArray();

			// Builds a comma list of card ids; e.g. ids 5 and 12 give "5,12", and an empty queue
			// stores an empty string.
			for(int i = 0; i < cards.Length; i++)
			{
				result += cards[i].CardId + ",";
			}

			if(result.Length > 0)
			{
				result = result.Substring(0, result.Length - 1);
			}

			Debug.LogError("saved_attack_queue = " + result);

			PlayerPrefs.SetString("saved_attack_queue", result);
			PlayerPrefs.Save();
		}

		public override void Btn(params object[] args)
		{
			Debug.Log((string)args[0]);

			switch((string)args[0])
			{
				case "btn_ActionButton":
					Debug.Log(" >>>>>>>> ");

					if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
					{
						if(!Controller.ReflectPlayerTake)
						{
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.reflectPlayer.PlayerIndex, "opponent_pass", 1);
						}
					}

					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
					ToSwitchPlayerBlock();
				break;
			}
		}

		public override void End(params object[] args)
		{
			Debug.Log(" ######### # # # # # " + (string)args[0]);

			switch((string)args[0])
			{
				case "end_check_contains_in_table_area":
					// The callback data arrives nested as an object array in args[1].
					args = (object[])args[1];
					bool contraint = (bool)args[0];
					CardView card = (CardView)args[1];
					string errorCode = (string)args[2];

					Debug.Log(" ----------->>>>>>" + contraint);

					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(card.model.Collection), card);

					if(errorCode != "")
					{
						// On the first drop, the card-count error is replaced by a dedicated
						// message.
						if(errorCode == "error_card_count" && Controller.IsFirstDrop)
						{
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.reflectPlayer.PlayerIndex, "error_first_drop", 1);
						}
						else
						{
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.reflectPlayer.PlayerIndex, errorCode, 1);
						}
					}
				break;

				case "end_check_contains_in_card_area":
					args = (object[])args[1];
					Card bc = (Card)args[0];
					Card turnCard = (Card)args[1];
					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(turnCard.Collection), turnCard.view);
				break;

				case "end_refresh_table":
					Debug.LogError("!!!");
					blockUpdate = false;
				break;

				case "end_time_is_over":
					ActionAfterTimeOut();
				break;
			}
		}

		private string IsEnd()
		{
			for(int k = 0; k < Controller.currentPlayer.Hand.Count; k++)
			{
				for(int i = 0; i < Controller.tableCards.Count; i++)
				{
					// Returns YELLOW if any hand card shares a value with any attack or defense
					// card on the table, and GREEN otherwise, including for an empty hand or
					// table.
					if((Controller.tableCards[i].attackCard != null && Controller.tableCards[i].attackCard.ValueCard == Controller.currentPlayer.Hand[k].ValueCard)
					|| (Controller.tableCards[i].defenseCard != null && Controller.tableCards[i].defenseCard.ValueCard == Controller.currentPlayer.Hand[k].ValueCard))
					{
						return "YELLOW";
					}
				}
			}

			return "GREEN";
		}

		public override void OnExit(params object[] args)
		{
			ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", Controller.currentPlayer.PlayerIndex);

			// The hand is saved before CheckWinnerPlayer inspects it.
			Controller.currentPlayer.Hand.Saved(Controller.currentPlayer.PlayerIndex);

			CheckWinnerPlayer(Controller.currentPlayer);

			blockUpdate = true;
		}

		private void CheckWinnerPlayer(IPlayer player)
		{
			if(player.Hand.Count == 0)
			{
				// A player already listed in playersDone is not added twice.
				for(int i = 0; i < Controller.playersDone.Count; i++)
				{
					if(Controller.playersDone[i][0] == player.PlayerIndex)
					{
						return;
					}
				}

				int[] playerDone = {player.PlayerIndex, Controller.GameStepNumber};
				Controller.playersDone.Add(playerDone);

				string result = string.Empty;

				for(int k = 0; k < Controller.playersDone.Count; k++)
				{
					// Entries are stored as "index_step" joined by commas; e.g. player 2 done at
					// step 5, then player 0 at step 9, gives "2_5,0_9".
					result += Controller.playersDone[k][0] + "_"+Controller.playersDone[k][1] + ",";
				}

				if(result.Length > 0)
				{
					result = result.Substring(0, result.Length - 1);
				}

				PlayerPrefs.SetString("saved_players_done", result);
				PlayerPrefs.Save();
			}
		}

		private void ActionAfterTimeOut()
		{
			if(Controller.tableCards.Count == 0)
			{
				// On timeout with an empty table, the first card in the hand is played
				// automatically, which needs a non-empty hand; otherwise the player passes.
				Card card = Controller.currentPlayer.Hand[0];

				card.Collection.Remove(card);
				Controller.tableCards.Add(new TablePair(card));
				ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

				ToDefenseBlock();
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");

				ToSwitchPlayerBlock();
			}
		}

		private void ToSwitchPlayerBlock()
		{
			// Game types other than Transferable and ThrowIn cause no state change.
			switch(Controller.SingleGameType)
			{
				case MainGameController.GameType.Transferable:
				case MainGameController.GameType.ThrowIn:
					Controller.SetActiveLogic("switchplayerblock");
				break;
			}
		}

		private void ToDefenseBlock()
		{
			// Transferable and ThrowIn map to different defense states; any other type leaves the
			// state unchanged.
			switch(Controller.SingleGameType)
			{
				case MainGameController.GameType.Transferable:
					Controller.SetActiveLogic("defensetransferableblock");
				break;

				case MainGameController.GameType.ThrowIn:
					Controller.SetActiveLogic("defenseblock");
				break;
			}
		}
	}
}
