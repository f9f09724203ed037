/*
 * Runs the attack turn of a networked game as a state that waits on server commands instead of
 * deciding moves locally. Step resets the flags and picks one of two polling modes that OnUpdate
 * reads. In the first, attackQueueUpdate hands a queued attack card over to the defense state. In
 * the second, responseQueueUpdate waits for a matching attack-step or pass command, which
 * PlayerResult applies. Local actions are reported by adding command arrays to
 * requestCmdCollection. Apart from those flags, OnUpdate also handles game-result and connection
 * commands each frame, ending the game or updating the coin and disconnection displays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class AttackStepMultiplayer : DurakUnityLogicAdvanced, IUnityLogic
	{
		/// <summary>
		/// While true, OnUpdate polls the server command queues for this turn's outcome.
		/// </summary>
		private bool responseQueueUpdate;
		/// <summary>
		/// While true, OnUpdate moves on to defense as soon as queueAttackCards holds a card.
		/// </summary>
		private bool attackQueueUpdate;
		/// <summary>
		/// Set when the human's timer runs out, so the next attack command is treated as a move
		/// made for them.
		/// </summary>
		private bool timerIsOff;

		private float df;

		/// <summary>
		/// Once the timer has run out, this blocks HideDisconnectedIcon; Step clears it for each
		/// turn.
		/// </summary>
		private bool keyForHideDisconnectAva;

		public AttackStepMultiplayer()
		{

		}

		public override void OnEnter(params object[] args)
		{
            PlayerPrefs.SetString("state_multiplayer", "attack");
            PlayerPrefs.Save();

			Debug.Log("Attack Step! " + Controller.CurrentPlayerIndex + " " + Controller.reflectPlayer.PlayerIndex);
            Step();
		}

		private void Step()
		{
			responseQueueUpdate = false;
			attackQueueUpdate = false;
			timerIsOff = false;

			keyForHideDisconnectAva = false;

			ParentAdvanced.DoGlobalEvent(this, "on_start_timer", Controller.currentPlayer.PlayerIndex, "attack");

    		Debug.Log(" queue attack cards = " + Controller.queueAttackCards.Count);

    		// A human with no queued card and a non-empty table may add a card or pass; with an
    		// empty hand, the pass command {13} is sent and the turn ends.
    		if(Controller.currentPlayer.PlayerIndex == Controller.HumanPlayerIndex)
    		{
    			if(Controller.queueAttackCards.Count == 0 && Controller.tableCards.Count > 0)
    			{
    				if(Controller.currentPlayer.Hand.Count == 0)
    				{
    					Controller.requestCmdCollection.Add(new object[] {13});
    					ToSwitchPlayerBlock();
    				}
    				else
    				{
    					ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "ActionButton_PASS_" + IsEnd());
    				}
    			}
    			else
    			{
    				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
    				attackQueueUpdate = true;
    			}
    		}
    		else
    		{
    			// For other players, a queued card is taken directly; without one, the outcome
    			// must come from the server.
    			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");

    			if(Controller.queueAttackCards.Count > 0)
    			{
    				attackQueueUpdate = true;
    			}
    			else
    			{
    				responseQueueUpdate = true;
    			}
    		}
		}

		public void PlayerResult(IResponseCmd attackStepCmd)
		{
			Debug.Log(" ## - >> " + (SocketResponseCmd)attackStepCmd);

			switch(attackStepCmd.Cmd.ToString())
			{
				// Command 31 reports an attack card.
				case "31":
					HideDisconnectedIcon(((AttackStep)attackStepCmd).ActivePlayerIndex);

					if(!timerIsOff)
					{
						Debug.Log(((AttackStep)attackStepCmd).ActivePlayerIndex + " " + Controller.HumanPlayerIndex);
						// For another player's attack, the first card of the current player's hand
						// is rewritten with the server's card id and the trump suit, then played.
						if(((AttackStep)attackStepCmd).ActivePlayerIndex != Controller.HumanPlayerIndex)
						{
							Card attackCard = Controller.currentPlayer.Hand[0];
							attackCard.SetCardId(((AttackStep)attackStepCmd).ActiveCards, Controller.TrumpCardSuit);

							for(int i = 0; i < Controller.multiplayerTicketUsed.Count; i++)
							{
								Debug.LogError(Controller.multiplayerTicketUsed[i]);
							}

							Debug.Log(attackCard.CardId + " " + attackCard.IsUsedAsTicket);

							// A card id found in multiplayerTicketUsed is flagged as used as a
							// ticket.
							if(Controller.multiplayerTicketUsed.IndexOf(attackCard.CardId) > -1)
							{
								attackCard.IsUsedAsTicket = true;
							}

							Debug.Log(attackCard.IsUsedAsTicket);

							attackCard.Collection.Remove(attackCard);
							Controller.tableCards.Add(new TablePair(attackCard));
							ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

							// The card is also queued, so OnUpdate, through attackQueueUpdate,
							// passes to defense.
							Controller.queueAttackCards.Enqueue(attackCard);

							attackQueueUpdate = true;
						}
						else
						{
							// When the command names the human, nothing is placed and polling
							// resumes.
							responseQueueUpdate = true;
						}
					}
					else
					{
						// After the human's timer ran out, the server may have played a card for
						// them. It is looked up by id and only placed if the table is still empty.
						// If no card in the hand has that id, the first card in the hand is used.
						if(Controller.tableCards.Count == 0)
						{
							Card attackCard = null;

							foreach(Card card in Controller.currentPlayer.Hand)
							{
								if(card.CardId == ((AttackStep)attackStepCmd).ActiveCards)
								{
									attackCard = card;
									break;
								}
							}

							if(attackCard == null)
							{
								attackCard = Controller.currentPlayer.Hand[0];
							}

							attackCard.SetCardId(((AttackStep)attackStepCmd).ActiveCards, Controller.TrumpCardSuit);

							for(int i = 0; i < Controller.multiplayerTicketUsed.Count; i++)
							{
								Debug.LogError(Controller.multiplayerTicketUsed[i]);
							}

							if(Controller.multiplayerTicketUsed.IndexOf(attackCard.CardId) > -1)
							{
								attackCard.IsUsedAsTicket = true;
							}

							attackCard.Collection.Remove(attackCard);
							Controller.tableCards.Add(new TablePair(attackCard));
							ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

							Controller.queueAttackCards.Enqueue(attackCard);
							attackQueueUpdate = true;
						}
						else
						{
							responseQueueUpdate = true;
						}
					}
				break;

				// Commands 37 and 38 are handled as a pass: if the command's active index differs
				// from the current player, the turn switches; otherwise polling continues.
				case "37":
				case "38":
					Debug.Log(((PassStep)attackStepCmd).ActivePlayerIndex + " " + Controller.HumanPlayerIndex);
					if(Controller.currentPlayer.PlayerIndex != ((PassStep)attackStepCmd).ActivePlayerIndex)
					{
						HideDisconnectedIcon(Controller.currentPlayer.PlayerIndex);

						ToSwitchPlayerBlock();
					}
					else
					{
						responseQueueUpdate = true;
					}
				break;
			}
		}

		public override void OnUpdate(params object[] args)
		{
			if(attackQueueUpdate)
			{
				if(Controller.queueAttackCards.Count > 0)
				{
					attackQueueUpdate = false;
					PutCardInTable();
				}
			}

				if(responseQueueUpdate)
				{
					// A command is applied only when its StepId equals lastResponseId; otherwise
					// it is not handled and polling continues.
					if(Controller.attackStepCommands.Count() > 0)
					{
						Debug.Log("this.Controller.attackStepCommands.Count() = " + Controller.attackStepCommands.Count());
						IResponseCmd attackStepCmd = Controller.attackStepCommands.Get();
						Debug.Log(attackStepCmd);

						if(attackStepCmd != null)
						{
							if(Controller.lastResponseId == attackStepCmd.StepId)
							{
								responseQueueUpdate = false;
								PlayerResult(attackStepCmd);
							}
						}
					}
				}
				if(responseQueueUpdate)
				{
					// Begin-step commands waiting with no attack-step command are read as the
					// current player having passed, and the switch state is entered with "sync".
					if(Controller.beginStepCommands.Count() > 0 && Controller.attackStepCommands.Count() == 0)
					{
						responseQueueUpdate = false;

						if(!Controller.ReflectPlayerTake)
						{
							if(Controller.currentPlayer.PlayerIndex != Controller.HumanPlayerIndex)
							{
								ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.currentPlayer.PlayerIndex, "multiplayer_player_pass", 1);
							}
						}

						Controller.SetActiveLogic("switchmultiplayer", "sync");
					}
				}

			// Result commands are checked every frame, whatever the flags, and are fetched with
			// Get(-1).
			if(Controller.resultsStepCommands.Count() > 0)
			{
				IResponseCmd stepResult = Controller.resultsStepCommands.Get(-1);

				switch(stepResult.Cmd)
				{
					case 50:
					Debug.Log("50 attack");

						ShowWinInfo(stepResult);
						ShowLoseInfo(stepResult);

						// Reason 0 ends the game only when CheckEndGame agrees; otherwise the
						// command is stored in winInfoCmd. Any other reason ends the game at once.
						if(((WinInfo)stepResult).GetReasonEndGame() == 0)
						{
							if(CheckEndGame())
							{
								Controller.SetActiveLogic("gameovermultiplayer", stepResult);
							}
							else
							{
								Controller.winInfoCmd = stepResult;
							}
						}
						else
						{
							Controller.SetActiveLogic("gameovermultiplayer", stepResult);
						}

					break;

					case 51:
						ShowPlayerWinValue(stepResult);
					break;

					case 58:
						// Result 0 adds the player to playersWhoDisconnected without duplicates,
						// and any other result removes them; the UI is notified either way.
						if(((OpponentConnectionTrouble)stepResult).Result == 0)
						{
							if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)stepResult).TroublePlayerIndex]) < 0)
							{
								Controller.playersWhoDisconnected.Add(Controller.players[((OpponentConnectionTrouble)stepResult).TroublePlayerIndex]);
							}
						}
						else
						{
							if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)stepResult).TroublePlayerIndex]) > -1)
							{
								Controller.playersWhoDisconnected.Remove(Controller.players[((OpponentConnectionTrouble)stepResult).TroublePlayerIndex]);
							}
						}

						ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", ((OpponentConnectionTrouble)stepResult).Result, ((OpponentConnectionTrouble)stepResult).TroublePlayerIndex);
					break;
				}
			}
		}

		private void HideDisconnectedIcon(int index)
		{
			Debug.Log(keyForHideDisconnectAva);

			// Once the timer has run out, this does nothing. Otherwise the player leaves the
			// disconnected list and the UI gets result 1, the value that case 58 treats as a
			// removal.
			if(!keyForHideDisconnectAva)
			{
				if(Controller.playersWhoDisconnected.IndexOf(Controller.players[index]) > -1)
				{
					Controller.playersWhoDisconnected.Remove(Controller.players[index]);
				}

				ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", 1, index);
			}
		}

		private void PutCardInTable()
		{
			// Only the dequeue and the state change happen here; the card itself is just logged.
			Card firstCard = Controller.queueAttackCards.Dequeue();

			Debug.Log(" <<- put card in table ->> " + firstCard.CardId + " " + Controller.queueAttackCards.Count);

				ToDefenseBlock();
		}

		public override void Btn(params object[] args)
		{
			Debug.Log((string)args[0]);

			switch((string)args[0])
			{
				case "btn_ActionButton":
					Debug.Log(" >>>>>>>> ");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");

					// Sends the pass command {13} before leaving, as Step does for an empty hand.
					Controller.requestCmdCollection.Add(new object[] {13});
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
					args = (object[])args[1];
					bool contraint = (bool)args[0];
					CardView card = (CardView)args[1];
					string errorCode = (string)args[2];

					Debug.Log(" ----------->>>>>>" + contraint);

					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(card.model.Collection), card);

					if(errorCode != "")
					{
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
					attackQueueUpdate = true;
				break;

				case "end_time_is_over":
					Debug.Log("attack end_time_is_over");
					// Stops further icon hiding for this turn. For the human, polling resumes with
					// timerIsOff set, so the server's move for them is applied through
					// PlayerResult.
					keyForHideDisconnectAva = true;

					if(Controller.currentPlayer.PlayerIndex == Controller.HumanPlayerIndex)
					{
						timerIsOff = true;
						responseQueueUpdate = true;
					}
				break;

				case "end_server_disconnect":
					Debug.LogError(" ATTACK STEP SERVER DISCONNECT");
					// A lost connection hands over to the sync state, passing "attackmultiplayer".
					Controller.SetActiveLogic("syncmultiplayer", "attackmultiplayer");
				break;
			}
		}

		private string IsEnd()
		{
			for(int k = 0; k < Controller.currentPlayer.Hand.Count; k++)
			{
				for(int i = 0; i < Controller.tableCards.Count; i++)
				{
					// Returns YELLOW when any hand card's value matches an attack or defense card
					// on the table, and GREEN otherwise; the result becomes the suffix of the pass
					// button name.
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

			// Only attackQueueUpdate is cleared here; Step resets the other flags on the next
			// entry.
			attackQueueUpdate = false;
		}

		private void ActionAfterTimeOut()
		{
			if(Controller.tableCards.Count == 0)
			{
				Card card = Controller.currentPlayer.Hand[0];

				card.Collection.Remove(card);
				Controller.tableCards.Add(new TablePair(card));

				Controller.requestCmdCollection.Add(new object[] {11, DurakUtils.GetServerCardId(card.CardId)});

				ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

				ToDefenseBlock();
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");

				Controller.requestCmdCollection.Add(new object[] {13});
				ToSwitchPlayerBlock();
			}
		}

		private void ToSwitchPlayerBlock()
		{
			// Every pass or finished turn goes to the same switch state, whatever the game type.
			Controller.SetActiveLogic("switchmultiplayer");
		}

		private void ToDefenseBlock()
		{
			// Transferable and ThrowIn map to different defense states; any other type leaves the
			// state unchanged.
			switch(Controller.SingleGameType)
			{
				case MainGameController.GameType.Transferable:
					Controller.SetActiveLogic("defensetransfermultiplayer");
				break;

				case MainGameController.GameType.ThrowIn:
					Controller.SetActiveLogic("defensemultiplayer");
				break;
			}
		}

		private void ShowPlayerWinValue(IResponseCmd cmd)
		{
			int playerIndex = ((PlayerWinInfo)cmd).WinPlayerIndex;
			int value = ((PlayerWinInfo)cmd).WinValue;

			// The sign picks the up or down display, and the minus is stripped; e.g. -30 shows as
			// "30" with the flag false.
			if(value >= 0)
			{
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, playerIndex, true, value.ToString());
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, playerIndex, false, value.ToString().Replace("-", string.Empty));
			}

			// A human who has a win value gets the leave button in place of the white flag.
			if(playerIndex == Controller.HumanPlayerIndex)
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "GameLeaveButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "WhiteFlagButton");
			}
		}

		private void ShowWinInfo(IResponseCmd cmd)
		{
			string win = ((WinInfo)cmd).GetWin();

			if(win != string.Empty)
			{
				// Win strings use "index_value"; the winner index is the part before the
				// underscore.
				Controller.WinnerMultiplayerIndex = int.Parse(win.Split('_')[0]);
			}

			// Per-player results are "index_value" entries separated by '|'; e.g. "1_50|2_-20"
			// shows 50 up for player 1 and 20 down for player 2. Empty entries are skipped, and a
			// value of 0 takes the down branch.
			string[] wins = ((WinInfo)cmd).GetWinAllPlayer().Split('|');

			for(int i = 0; i < wins.Length; i++)
			{
				if(wins[i].Length > 0)
				{
					if(int.Parse(wins[i].Split('_')[1]) > 0)
					{
						ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(wins[i].Split('_')[0]), true, wins[i].Split('_')[1]);
					}
					else
					{						
						ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(wins[i].Split('_')[0]), false, wins[i].Split('_')[1].Replace("-", string.Empty));
					}
				}
			}
		}

		private void ShowLoseInfo(IResponseCmd cmd)
		{
			string lose = ((WinInfo)cmd).GetLose();

			Debug.Log(lose);

			if(lose != string.Empty)
			{
				// The loser's index becomes DurakMultiplayerIndex, and the value is shown as a
				// loss without stripping any sign.
				Controller.DurakMultiplayerIndex = int.Parse(lose.Split('_')[0]);
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(lose.Split('_')[0]), false, lose.Split('_')[1]);
			}
		}

		private bool CheckEndGame()
		{	
			int playerThatHasNotCardsCount = 0;

			foreach(IPlayer player in Controller.players)
			{
				if(player.Hand.Count == 0)
				{
					playerThatHasNotCardsCount++;
				}
			}

			Debug.Log(playerThatHasNotCardsCount + " " + (Controller.players.Count - 1) + " " + Controller.deck.Count);

			// The game is over when all but at most one player have empty hands and the deck is
			// empty; e.g. 4 players with 3 empty hands and no deck gives true.
			if(playerThatHasNotCardsCount >= (Controller.players.Count - 1) && Controller.deck.Count == 0)
			{
				return true;
			}

			return false;
		}
	}
}
