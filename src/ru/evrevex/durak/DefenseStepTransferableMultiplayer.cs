/*
 * Runs the defense phase of a multiplayer durak round in which attacks may be transferred, keeping
 * local card moves in step with commands that arrive from the server. OnEnter arms a defense timer
 * and then either shows the human's take button or starts polling for the opponent's move.
 * OnUpdate reads the defense, attack and results command queues every frame. The human's card
 * drops and button presses arrive through End and Btn, which place cards on Controller.tableCards
 * and add requests to Controller.requestCmdCollection. The private fields carry the polling flag,
 * the timeout state and the card awaiting a transfer choice between those callbacks, and the phase
 * is left through SetActiveLogic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class DefenseStepTransferableMultiplayer:DurakUnityLogicAdvanced
	{
		/// <summary>
		/// Gates PlayerResult in OnUpdate: it is cleared as soon as one defense command is taken,
		/// so at most one is processed per arming, and it is set again wherever another command is
		/// awaited.
		/// </summary>
		private bool responseQueueUpdate = false;
		/// <summary>
		/// Set by end_time_is_over; once true, PlayerResult also applies defense commands meant for
		/// the human defender.
		/// </summary>
		private bool timerIsOff = false;
		/// <summary>
		/// Once set by the timeout, HideDisconnectedIcon no longer clears disconnect markers.
		/// </summary>
		private bool keyForHideDisconnectAva = false;
		/// <summary>
		/// Card the human is acting with while the transfer prompt is open; the Transfer buttons
		/// read it, so it must be set before those buttons are enabled.
		/// </summary>
		private Card saveTransferCard = null;
		/// <summary>
		/// Set only by a drop onto a specific attack card; when null, TransferBeat beats the first
		/// undefended pair instead.
		/// </summary>
		private Card saveAttackCard = null;
		
		
		public DefenseStepTransferableMultiplayer ()
		{

		}
		
		public override void OnEnter (params object[] args)
		{
			// Stores the current phase under state_multiplayer and flushes PlayerPrefs at once.
			PlayerPrefs.SetString("state_multiplayer", "defense");
			PlayerPrefs.Save();

			Debug.Log("Defense Step!"+Controller.CurrentPlayerIndex+" "+Controller.reflectPlayer.PlayerIndex);

			// Resets the per-phase flags and saved cards so nothing carries over from a previous
			// entry.
			responseQueueUpdate = false;
			timerIsOff = false;
			saveTransferCard = null;
			saveAttackCard = null;
			keyForHideDisconnectAva = false;
			
			// The transfer prompt buttons start disabled; TransferModeCardAction enables a subset
			// of them.
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "TransferBeat", "TransferThrow", "TransferTicket", "TransferClose");
			
			// If the defender has already chosen to take, defending is skipped and attacking
			// continues.
			if(Controller.ReflectPlayerTake)
			{
				Controller.SetActiveLogic("attackmultiplayer");
			}
			else
			{
				Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;
				
				ParentAdvanced.DoGlobalEvent(this, "on_start_timer", Controller.reflectPlayer.PlayerIndex, "defense");
				
				// The human defender gets the take button, whose name ends in YELLOW or RED from
				// IsEnd. For an opponent defender the button is hidden and OnUpdate starts polling
				// for that player's server move.
				if(Controller.reflectPlayer.PlayerIndex==Controller.HumanPlayerIndex)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "ActionButton"+"_TAKE_"+IsEnd());
				}
				else
				{
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
					responseQueueUpdate = true;
				}
			}
		}
		
		public override void OnUpdate (params object[] args)
		{
			
			// Takes one defense command only when polling is armed and either the defender is an
			// opponent or the timer has run out. While the human defends with time left, the queue
			// is left alone.
			if(responseQueueUpdate && Controller.defenseStepCommands.Count()>0)
			{
				if(Controller.reflectPlayer.PlayerIndex!=Controller.HumanPlayerIndex || timerIsOff)
				{
					Debug.Log("+++");
					responseQueueUpdate = false;

					PlayerResult(Controller.defenseStepCommands.Get());
				}
			}
			
			// Mirrors an opponent's extra attack cards. The entry used is the one before the index
			// that GetStepIdNextCmd(31) returns, and it is acted on only when it is not the
			// human's and its AllAttackCardsCount is greater than 1.
			if(Controller.attackStepCommands.Count()>0)
			{
				int cmdIndex = Controller.attackStepCommands.GetStepIdNextCmd(31);

				if(cmdIndex > -1)
				{
					IResponseCmd cmd = Controller.attackStepCommands.Get(cmdIndex-1);

					if(cmd!=null && ((AttackStep)(cmd)).ActivePlayerIndex!=Controller.HumanPlayerIndex && ((AttackStep)(cmd)).AllAttackCardsCount > 1)
					{
						Debug.Log("***"+cmd+" "+((AttackStep)(cmd)).ActivePlayerIndex);

						// The opponent's first hand card is given the server's card id and marked
						// as a ticket if that id was already used as one. It is then moved onto
						// the table and into queueAttackCards.
						Card attackCard = Controller.players[((AttackStep)(cmd)).ActivePlayerIndex].Hand[0];

						ParentAdvanced.DoGlobalEvent(this, "on_stop_card_updates", ((AttackStep)(cmd)).ActivePlayerIndex, attackCard);
						Debug.Log(((AttackStep)(cmd)).ActiveCards);

						HideDisconnectedIcon(((AttackStep)(cmd)).ActivePlayerIndex);

						attackCard.SetCardId(((AttackStep)(cmd)).ActiveCards, Controller.TrumpCardSuit);
						if(Controller.multiplayerTicketUsed.IndexOf(attackCard.CardId)>-1)
						{
							attackCard.IsUsedAsTicket = true;
						}
						
						attackCard.Collection.Remove(attackCard);
						Controller.queueAttackCards.Enqueue(attackCard);
						
						Controller.tableCards.Add(new TablePair(attackCard));						

						ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
					}
				}
			}		
			
			
			// Code 50 is read as WinInfo, 51 as PlayerWinInfo and 58 as OpponentConnectionTrouble;
			// any other code falls through the switch.
			if(Controller.resultsStepCommands.Count()>0)
			{
				IResponseCmd cmd = Controller.resultsStepCommands.Get(-1);
				
				switch(cmd.Cmd)
				{	
					case 50:	
						ShowWinInfo(cmd);
						ShowLoseInfo(cmd);

						// Reason 0 keeps the command in Controller.winInfoCmd and stays in this
						// phase; any other reason switches to gameovermultiplayer and passes the
						// command along.
						if(((WinInfo)(cmd)).GetReasonEndGame() == 0)
						{
							Controller.winInfoCmd = cmd;
						}
						else
						{
							Controller.SetActiveLogic("gameovermultiplayer", cmd);
						}
					break;
					
					case 51:
						ShowPlayerWinValue(cmd);
					break;
					
					case 58:
						// Result 0 adds the player to playersWhoDisconnected, skipping duplicates;
						// any other result removes the player if present. The event is raised in
						// both cases with the raw result.
						if(((OpponentConnectionTrouble)(cmd)).Result == 0)
						{
							if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)(cmd)).TroublePlayerIndex])<0)
							{
								Controller.playersWhoDisconnected.Add(Controller.players[((OpponentConnectionTrouble)(cmd)).TroublePlayerIndex]);
							}	
						}
						else
						{
							if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)(cmd)).TroublePlayerIndex])>-1)
							{
								Controller.playersWhoDisconnected.Remove(Controller.players[((OpponentConnectionTrouble)(cmd)).TroublePlayerIndex]);
							}
						}			
						
						ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", ((OpponentConnectionTrouble)(cmd)).Result, ((OpponentConnectionTrouble)(cmd)).TroublePlayerIndex);
					break;
				}
			}
		}
		

		/// <summary>
		/// Called whenever a player is seen acting. It drops that player from
		/// playersWhoDisconnected and raises the connection event with result 1 so the marker
		/// clears. It does nothing after the timeout has set keyForHideDisconnectAva.
		/// </summary>
		private void HideDisconnectedIcon(int index)
		{
			if(keyForHideDisconnectAva == false)
			{
				if(Controller.playersWhoDisconnected.IndexOf(Controller.players[index])>-1)
				{
					Controller.playersWhoDisconnected.Remove(Controller.players[index]);
				}
				
				ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", 1, index);
			}
		}
		
		/// <summary>
		/// Applies one defense-phase server command, branching on its code as a string. Code 32
		/// places the defender's beating card, 34 means the defender takes, and 35 is a transfer or
		/// ticket by the defender. Branches that cannot use the command set responseQueueUpdate
		/// again so OnUpdate reads the next one.
		/// </summary>
		public void PlayerResult(IResponseCmd defenseStepCmd)
		{
			Debug.Log(" ((BeginStep)defenseStepCmd).DefensePlayerIndex = "+((BeginStep)defenseStepCmd).DefensePlayerIndex);
			// While the human defends with time left, only code 35 is acted on. Anything else
			// re-arms polling and is not applied, since the human's own beats are placed locally
			// by End and Btn.
			if(defenseStepCmd==null || (((BeginStep)defenseStepCmd).DefensePlayerIndex==Controller.HumanPlayerIndex && defenseStepCmd.Cmd!=35 && !timerIsOff))
			{
				responseQueueUpdate = true;
				
				return;
			}	
			
			Debug.Log(" ## - >> "+defenseStepCmd);
			
			switch(defenseStepCmd.Cmd.ToString())
			{
			case "32":
				Debug.Log(")))");
				Debug.Log(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0]+" "+((DefenseStep)defenseStepCmd).BeatingCardsOnTable[1]);
				
				HideDisconnectedIcon(Controller.reflectPlayer.PlayerIndex);
				
				// BeatingCardsOnTable holds the attacked card id at index 0 and the beating card
				// id at index 1; the loop stops at the first pair whose attack card matches.
				foreach(TablePair table in Controller.tableCards)
				{
					Debug.Log(" >> "+table.attackCard.CardId+" "+((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0]);
							
					if(table.attackCard.CardId==((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0])
					{
						if(table.defenseCard==null)
						{
							// The defender's first hand card is given the beating card's id, then
							// moved from the hand into the pair.
							Card defenseCard = Controller.reflectPlayer.Hand[0];
							
							defenseCard.SetCardId(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[1], Controller.TrumpCardSuit);								
							defenseCard.Collection.Remove(defenseCard);
							
							table.defenseCard = defenseCard;
							
							// Rebuilds queueAttackCards without the card just beaten while keeping
							// order. For a queue A, B, C with B beaten, the queue is drained into
							// a list, B is removed, and A and C are enqueued again. Only the first
							// card with that id is removed.
							if(Controller.queueAttackCards.Count>0)
							{
								Debug.Log(Controller.queueAttackCards.Count);
								
								List<Card> newqueue = new List<Card>();
								
								for(int i=Controller.queueAttackCards.Count, j=0; j<i; j++)
								{
									newqueue.Add(Controller.queueAttackCards.Dequeue());
									
									Debug.Log(""+newqueue[j].ToString());
								}
								
								Debug.Log(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0]);
								int indexObj = -1;
								for(int k=0; k<newqueue.Count; k++)
								{
									if(newqueue[k].CardId==((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0])
									{
										indexObj = k;
										break;
									}	
								}
								
								Debug.Log("index = "+indexObj);
								
								if(indexObj>-1)
									newqueue.RemoveAt(indexObj);
								
								for(int k=0; k<newqueue.Count; k++)
								{
									Controller.queueAttackCards.Enqueue(newqueue[k]);
								}
								
								Debug.Log(Controller.queueAttackCards.Count);
							}
							
							// Polling is not re-armed on this path; End's
							// end_refresh_table_after_defense branch sets it again for an opponent
							// defender.
							ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
						}
						else
						{
							// The pair is already beaten, so the command is ignored and polling
							// resumes.
							responseQueueUpdate = true;
						}

						break;
					}
				}
			break;

			case "34":
				HideDisconnectedIcon(Controller.reflectPlayer.PlayerIndex);
				
				// The chat notice is shown only for an opponent defender.
				if(Controller.reflectPlayer.PlayerIndex!=Controller.HumanPlayerIndex)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.reflectPlayer.PlayerIndex, "multiplayer_player_take", 1);
				}
				Controller.ReflectPlayerTake = true;
				
				Debug.Log(" ((( ");
				
				Controller.SetActiveLogic("attackmultiplayer");
			break;
			
			case "35":
				// Only a transfer made by the current defender is applied; otherwise polling
				// resumes.
				if(Controller.reflectPlayer.PlayerIndex==((TransferStep)defenseStepCmd).ActivePlayerIndex)
				{
					HideDisconnectedIcon(Controller.reflectPlayer.PlayerIndex);
					
					string ticketCard = ((TransferStep)defenseStepCmd).TicketCard;
					
					Card transferFromServer = null;
					// A TicketCard of "-1" means a card was laid: the defender's first hand card
					// takes the ActiveCards id and is placed without sending a request. Any other
					// value is the card shown as a ticket; it is recorded in multiplayerTicketUsed
					// and displayed before switching to switchreflectplayerblock.
					if(ticketCard=="-1")
					{			
						transferFromServer = Controller.reflectPlayer.Hand[0];
						transferFromServer.SetCardId(((TransferStep)defenseStepCmd).ActiveCards, Controller.TrumpCardSuit);
						if(Controller.multiplayerTicketUsed.IndexOf(transferFromServer.CardId)>-1)
						{
							transferFromServer.IsUsedAsTicket = true;
						}
						
						ResponseAddTransferCard(transferFromServer);
					}
					else
					{
						transferFromServer = Controller.reflectPlayer.Hand[0];
						transferFromServer.SetCardId(ticketCard, Controller.TrumpCardSuit);
						transferFromServer.IsUsedAsTicket = true;
						
						Controller.multiplayerTicketUsed.Add(transferFromServer.CardId);
						
						ParentAdvanced.DoGlobalEvent(this, "on_player_trump_card_show", ((TransferStep)defenseStepCmd).ActivePlayerIndex, transferFromServer);
						
						Controller.SetActiveLogic("switchreflectplayerblock");
					}
				}
				else
				{
					responseQueueUpdate = true;	
				}
			break;
			}
		}
		
		/// <summary>
		/// Handles the human's button presses; args[0] is the button event name.
		/// </summary>
		public override void Btn (params object[] args)
		{
			Debug.Log((string)args[0]);
			switch((string)args[0])
			{
				// Taking sets the defender flag, queues request 14 for the server and moves play
				// to attackmultiplayer.
				case "btn_ActionButton":
					Debug.Log(" >>>>>>>> ");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
					
					Controller.ReflectPlayerTake = true;
					Controller.requestCmdCollection.Add(new object[]{14});
					
					Controller.SetActiveLogic("attackmultiplayer");
				break;
				
				// Cancels the prompt: the take button is shown again and the held card is redrawn
				// in its hand. saveTransferCard stays set.
				case "btn_TransferClose":
					HideTrasferMessage();
					
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "ActionButton"+"_TAKE_"+IsEnd());
					
					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(saveTransferCard.Collection), saveTransferCard.view);
					
				break;
				
				// Beats with the held card instead of transferring it. The target is
				// saveAttackCard if the card was dropped on one, otherwise the first undefended
				// pair. Either way the beaten card leaves queueAttackCards and request 12 is
				// queued with the server ids of the defense card and then the attack card.
				case "btn_TransferBeat":
					HideTrasferMessage();
				
					Debug.Log(saveAttackCard);
					
					if(saveAttackCard!=null)
					{
						foreach(TablePair table in Controller.tableCards)
						{
							if(table.attackCard==saveAttackCard)
							{
								Debug.Log(" 2222 ");
								
								
								saveTransferCard.Collection.Remove(saveTransferCard);
								table.defenseCard = saveTransferCard;
								
								// Same order-keeping removal of the beaten card from
								// queueAttackCards as in PlayerResult.
								if(Controller.queueAttackCards.Count>0)
								{
									Debug.Log(Controller.queueAttackCards.Count);
									List<Card> newqueue = new List<Card>();
									for(int i=Controller.queueAttackCards.Count, j=0; j<i; j++)
									{
										newqueue.Add(Controller.queueAttackCards.Dequeue());
										
										Debug.Log(""+newqueue[j].ToString());
									}
									
									Debug.Log(table.attackCard.CardId);
									int indexObj = -1;
									for(int k=0; k<newqueue.Count; k++)
									{
										if(newqueue[k].CardId==table.attackCard.CardId)
										{
											indexObj = k;
											break;
										}	
									}
									
									Debug.Log("index = "+indexObj);
									
									if(indexObj>-1)
										newqueue.RemoveAt(indexObj);
									
									for(int k=0; k<newqueue.Count; k++)
									{
										Controller.queueAttackCards.Enqueue(newqueue[k]);
									}
									
									Debug.Log(Controller.queueAttackCards.Count);
								}
								
								Controller.requestCmdCollection.Add(new object[]{12, DurakUtils.GetServerCardId(saveTransferCard.CardId), DurakUtils.GetServerCardId(saveAttackCard.CardId)});
								
								
								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
								
								break;
							}
						}
					}
					else
					{
						// No target card was chosen, so the first pair still open is used; if no
						// pair is open, nothing happens.
						foreach(TablePair table in Controller.tableCards)
						{
							if(table.defenseCard==null)
							{
								Debug.Log(" 2222 2222 ");
								
								saveTransferCard.Collection.Remove(saveTransferCard);
								table.defenseCard = saveTransferCard;
								
								if(Controller.queueAttackCards.Count>0)
								{
									Debug.Log(Controller.queueAttackCards.Count);
									List<Card> newqueue = new List<Card>();
									for(int i=Controller.queueAttackCards.Count, j=0; j<i; j++)
									{
										newqueue.Add(Controller.queueAttackCards.Dequeue());
										
										Debug.Log(""+newqueue[j].ToString());
									}
									
									Debug.Log(table.attackCard.CardId);
									int indexObj = -1;
									for(int k=0; k<newqueue.Count; k++)
									{
										if(newqueue[k].CardId==table.attackCard.CardId)
										{
											indexObj = k;
											break;
										}	
									}
									
									Debug.Log("index = "+indexObj);
									
									if(indexObj>-1)
										newqueue.RemoveAt(indexObj);
									
									for(int k=0; k<newqueue.Count; k++)
									{
										Controller.queueAttackCards.Enqueue(newqueue[k]);
									}
									
									Debug.Log(Controller.queueAttackCards.Count);
								}			

								Controller.requestCmdCollection.Add(new object[]{12, DurakUtils.GetServerCardId(table.defenseCard.CardId), DurakUtils.GetServerCardId(table.attackCard.CardId)});
								
								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
								
								break;
							}
						}
					}
					
				break;
				
				// Lays the held card as a transfer; AddTransferCard sends the request and switches
				// logic.
				case "btn_TransferThrow":
					HideTrasferMessage();
					
					AddTransferCard(saveTransferCard);
				break;
				
				// Declares the held card as a ticket. It is marked and recorded, its hand view is
				// redrawn, and request 15 is queued with flag 1 where AddTransferCard sends 0.
				// Both saved cards are then cleared before switching.
				case "btn_TransferTicket":
					HideTrasferMessage();
					
					Controller.multiplayerTicketUsed.Add(saveTransferCard.CardId);
					saveTransferCard.IsUsedAsTicket = true;
					
					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(saveTransferCard.Collection), saveTransferCard.view);
					
					Controller.requestCmdCollection.Add(new object[]{15, DurakUtils.GetServerCardId(saveTransferCard.CardId), 1});
					
					
					
					saveAttackCard = null;
					saveTransferCard = null;
					
					Controller.SetActiveLogic("switchreflectplayerblock");
					
				break;
			}
		}
		
		/// <summary>
		/// Receives completion events. args[0] names the event, and for the drop checks args[1] is
		/// an object[] carrying the payload.
		/// </summary>
		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
				// The payload is a bool telling whether the card landed in the table area, its
				// CardView, and text passed to on_show_chat_msg when it is not empty.
				case "end_check_contains_in_table_area":
					args = args[1] as object[];

					bool containsInTable = (bool)args[0];
					CardView view = (CardView)args[1];
					string response = (string)args[2];
					
				
					// The card is kept even when the drop is rejected, so a later Transfer button
					// refers to it.
					saveTransferCard = (Card)view.model;
					
					// A valid transfer by the human opens TransferModeCardAction; for an opponent
					// defender the card is only put back. Invalid drops return to the hand, and
					// the response is shown as the current player's chat message when it is not
					// empty.
					if(CheckTransferCard((Card)(view.model)) && containsInTable)
					{	
						if(Controller.reflectPlayer.PlayerIndex==Controller.HumanPlayerIndex)
						{	
							TransferModeCardAction((Card)(view.model));
						}
						else
						{
							ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(view.model.Collection), view);
						}
					}
					else
					{
						ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(view.model.Collection), view);
						if(response!=string.Empty)
						{	
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", Controller.currentPlayer.PlayerIndex, response, 1);
						}
					}
					
				break;
				
				// The payload is the attack card dropped onto and the dropped defense card; both
				// are kept for the Transfer buttons.
				case "end_check_contains_in_card_area":
					args = args[1] as object[];
					Card attackCard = (Card)args[0];					
					Card defenseCard = (Card)args[1];					
					
					saveTransferCard = defenseCard;
					saveAttackCard = attackCard;
					
					Debug.Log(" end_check_contains_in_card_area ATTACK = "+attackCard.ToString());
					Debug.Log(" end_check_contains_in_card_area DEFENSE = "+defenseCard.ToString());
					
					// When the card cannot transfer, it is placed on the matching pair at once and
					// request 12 is queued; otherwise the transfer prompt decides.
					if(!CheckTransferCard(defenseCard))
					{
						foreach(TablePair table in Controller.tableCards)
						{
							Debug.Log(" 66 >> "+table.attackCard.ToString());
							
							if(table.attackCard==attackCard)
							{
								Debug.Log(" 2222 "+defenseCard.CardId);
								
								defenseCard.Collection.Remove(defenseCard);
								table.defenseCard = defenseCard;
								
								if(Controller.queueAttackCards.Count>0)
								{
									Debug.Log(Controller.queueAttackCards.Count);
									List<Card> newqueue = new List<Card>();
									for(int i=Controller.queueAttackCards.Count, j=0; j<i; j++)
									{
										newqueue.Add(Controller.queueAttackCards.Dequeue());
										
										Debug.Log(""+newqueue[j].ToString());
									}
									
									Debug.Log(attackCard.CardId);
									int indexObj = -1;
									for(int k=0; k<newqueue.Count; k++)
									{
										if(newqueue[k].CardId==attackCard.CardId)
										{
											indexObj = k;
											break;
										}	
									}
									
									Debug.Log("index = "+indexObj);
									
									if(indexObj>-1)
										newqueue.RemoveAt(indexObj);
									
									for(int k=0; k<newqueue.Count; k++)
									{
										Controller.queueAttackCards.Enqueue(newqueue[k]);
									}
									
									Debug.Log(Controller.queueAttackCards.Count);
								}			
								
								Controller.requestCmdCollection.Add(new object[]{12, DurakUtils.GetServerCardId(defenseCard.CardId), DurakUtils.GetServerCardId(attackCard.CardId)});
								
								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
								
								break;
							}
						}
					}
					else
					{
						TransferModeCardAction(defenseCard);
					}
				break;
				
				// If every pair is beaten or the defender takes, attacking resumes. Otherwise the
				// timer restarts for the defender and, as in OnEnter, the human sees the take
				// button or polling resumes for an opponent.
				case "end_refresh_table_after_defense":
					Debug.LogError(" ???  "+isFullTableAttackCard()+" "+Controller.ReflectPlayerTake);
					if(isFullTableAttackCard() || Controller.ReflectPlayerTake)
					{
						Controller.SetActiveLogic("attackmultiplayer");
					}
					else
					{
						Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;
						
						ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", Controller.reflectPlayer.PlayerIndex);
						ParentAdvanced.DoGlobalEvent(this, "on_start_timer", Controller.reflectPlayer.PlayerIndex, "defense");
						
						if(Controller.reflectPlayer.PlayerIndex==Controller.HumanPlayerIndex)
						{
							ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "ActionButton"+"_TAKE_"+IsEnd());
						}
						else
						{
							ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
							responseQueueUpdate = true;
						}
					}
				break;
				
				// From now on PlayerResult accepts server commands for the human, and disconnect
				// markers are no longer cleared.
				case "end_time_is_over":
					Debug.Log("defense end_time_is_over");
					
					timerIsOff = true;
					responseQueueUpdate = true;
					keyForHideDisconnectAva = true;
				break;
				
				case "end_show_player_trump_card":
				break;
				
				// Hands over to syncmultiplayer and passes defensetransfermultiplayer as its
				// argument.
				case "end_server_disconnect":
					Debug.LogError(" DEFENSE TRANSFER STEP SERVER DISCONNECT");
					Controller.SetActiveLogic("syncmultiplayer", "defensetransfermultiplayer");
				break;
			}
		}
		
		/// <summary>
		/// True when every pair has a defense card; an empty table also yields true.
		/// </summary>
		private bool isFullTableAttackCard()
		{
			for(int i=0; i<Controller.tableCards.Count; i++)
			{
				if(Controller.tableCards[i].defenseCard==null)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// A transfer needs three things: no pair beaten yet, the card's value equal to the first
		/// attack card's, and the next player holding enough cards. It expects at least one pair on
		/// the table. A trump not yet used as a ticket is checked with the trump rule of
		/// CheckCountCardInOpponentHandToTransfer.
		/// </summary>
		private bool CheckTransferCard(Card card)
		{
			for(int i=0; i<Controller.tableCards.Count; i++)
			{
				if(Controller.tableCards[i].defenseCard!=null)
				{
					return false;
				}
			}
			
			if(Controller.tableCards[0].attackCard.ValueCard!=card.ValueCard)
			{
				return false;
			}	
			
			bool trump = false;
			if(card.IsTrumpCard && !card.IsUsedAsTicket)
			{
				trump = true;
			}
			
			
			if(!CheckCountCardInOpponentHandToTransfer(trump))
			{
				return false;
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Walks the seats after the defender, wrapping at the end, to the first player who holds
		/// cards. With trump, that hand must hold at least as many cards as there are pairs;
		/// otherwise it needs one more. For example, with 2 pairs a non-trump transfer needs 3
		/// cards. Reaching the defender's own seat ends the walk with false.
		/// </summary>
		public bool CheckCountCardInOpponentHandToTransfer(bool trump)
		{
			int i = Controller.reflectPlayer.PlayerIndex;
			bool enter = false;
			bool result = false;
			
			while(enter==false)
			{
				i++;
				
				if(i>=Controller.players.Count)
					i =0;
				
				if(Controller.players[i].Hand.Count > 0)
				{
					enter = true;
					result = false;
				
					if(trump)
					{
						if(Controller.players[i].Hand.Count >= Controller.tableCards.Count)
						{
							result = true;
						}
					}
					else
					{
						if(Controller.players[i].Hand.Count >= (Controller.tableCards.Count+1))
						{
							result = true;
						}
					}
				}	
				
				if(i == Controller.reflectPlayer.PlayerIndex)
				{
					enter = true;
					result = false;
				}
			}
			Debug.Log(result);
			return result;	
		}
		
		/// <summary>
		/// A non-trump transfers at once. For a trump the take button hides and the prompt opens. A
		/// trump already used as a ticket offers beat, throw and close; otherwise ticket is
		/// offered, and throw only if the next player could take one more card.
		/// </summary>
		private void TransferModeCardAction(Card c)
		{
			if(c.SuitCard!=Controller.TrumpCardSuit)
			{
				AddTransferCard(c);
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
				
				if(c.SuitCard==Controller.TrumpCardSuit && c.IsUsedAsTicket)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_transfer");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "TransferBeat", "TransferThrow", "TransferClose");
				}
				else
				{
					if(!CheckCountCardInOpponentHandToTransfer(false))
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_transfer");
						ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "TransferBeat",  "TransferTicket", "TransferClose"); 
					}
					else
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_transfer");
						ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "TransferBeat", "TransferThrow", "TransferTicket", "TransferClose");
					}
				}
			}
		}
		
		/// <summary>
		/// Moves the card from its hand into a new pair, queues request 15 with flag 0, redraws the
		/// table and switches to switchreflectplayerblock.
		/// </summary>
		private void AddTransferCard(Card card)
		{
			
			card.Collection.Remove(card);
			
			TablePair tablePair = new TablePair(card);
			
			Controller.tableCards.Add(tablePair);
			
			Controller.requestCmdCollection.Add(new object[]{15, DurakUtils.GetServerCardId(card.CardId), 0});
			
			ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
			
			Controller.SetActiveLogic("switchreflectplayerblock");
		}
		
		/// <summary>
		/// Same placement for a transfer reported by the server; no request is queued because the
		/// move came from there.
		/// </summary>
		private void ResponseAddTransferCard(Card card)
		{
			
			card.Collection.Remove(card);
			
			TablePair tablePair = new TablePair(card);
			
			Controller.tableCards.Add(tablePair);
			
			ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
			
			Controller.SetActiveLogic("switchreflectplayerblock");
		}
		
		/// <summary>
		/// Colours the take button: YELLOW if some hand card can act on an open pair, RED
		/// otherwise. C# binds &amp;&amp; tighter than ||, so the condition reads as follows. It
		/// holds for a card of the same suit and higher value, or a trump against a non-trump. It
		/// also holds when no pair is beaten, the card matches the first attack card's value and
		/// the next player can receive the transfer.
		/// </summary>
		private string IsEnd()
		{
			for(int i=0; i<Controller.reflectPlayer.Hand.Count; i++)
			{
				for(int j=0; j<Controller.tableCards.Count; j++)
				{
					if(Controller.tableCards[j].defenseCard==null)
					{

						if(
							(Controller.tableCards[j].attackCard.SuitCard == Controller.reflectPlayer.Hand[i].SuitCard && Controller.reflectPlayer.Hand[i].ValueInt > Controller.tableCards[j].attackCard.ValueInt) 
								|| 
							(Controller.reflectPlayer.Hand[i].IsTrumpCard && !Controller.tableCards[j].attackCard.IsTrumpCard) 
								|| 
							(isTransferable() && (Controller.reflectPlayer.Hand[i].ValueCard == Controller.tableCards[0].attackCard.ValueCard))
							&&
							(CheckCountCardInOpponentHandToTransfer((Controller.reflectPlayer.Hand[i].IsTrumpCard)))
						  )
						{
							Debug.Log(Controller.tableCards[j].attackCard.ToString()+" "+Controller.reflectPlayer.Hand[i].ToString());
							return "YELLOW";
						}
						
							
					}
					
				}
				
			}
			return "RED";
		}
		
		/// <summary>
		/// True while no pair has been beaten; an empty table also yields true.
		/// </summary>
		private bool isTransferable()
		{
			for(int i=0; i<Controller.tableCards.Count; i++)
			{
				if(Controller.tableCards[i].defenseCard!=null)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Drops the held cards and stops the defender's timer on exit.
		/// </summary>
		public override void OnExit (params object[] args)
		{
			saveAttackCard = null;
			saveTransferCard = null;
			
			ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", Controller.reflectPlayer.PlayerIndex);
		}
		
		private void ActionAfterTimeOut()
		{
			if(saveTransferCard!=null)
			{
				HideTrasferMessage();
				
				ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", Controller.hands.IndexOf(saveTransferCard.Collection), saveTransferCard.view);

				saveAttackCard = null;
				saveTransferCard = null;
			}
			
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
			
			Controller.ReflectPlayerTake = true;
			Controller.requestCmdCollection.Add(new object[]{14});
			
			Controller.SetActiveLogic("attackmultiplayer");
			
		}
		
		/// <summary>
		/// Closes the transfer prompt by disabling its buttons and hiding the message.
		/// </summary>
		private void HideTrasferMessage()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "TransferBeat", "TransferThrow", "TransferTicket", "TransferClose");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_transfer");
		}
		
		/// <summary>
		/// A negative winnings value is shown as a loss with the minus sign stripped; for example,
		/// -150 becomes false with "150". For the human, the leave button replaces the white-flag
		/// button.
		/// </summary>
		private void ShowPlayerWinValue(IResponseCmd cmd)
		{
			int playerId = ((PlayerWinInfo)cmd).WinPlayerIndex;
			int winValue = ((PlayerWinInfo)cmd).WinValue;
			
			if(winValue>=0)
			{
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, playerId, true, winValue.ToString());
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, playerId, false, winValue.ToString().Replace("-", string.Empty));
			}
			
			if(playerId==Controller.HumanPlayerIndex)
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "GameLeaveButton");
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "WhiteFlagButton");
			}
		}
		
		/// <summary>
		/// The first '_' field of GetWin is the winner's index. GetWinAllPlayer is a '|'-separated
		/// list of index_amount entries. "2_40" shows a gain of 40 for player 2, while "2_-40"
		/// shows a loss as "40". An amount of 0 goes to the loss branch, and empty entries are
		/// skipped.
		/// </summary>
		private void ShowWinInfo(IResponseCmd cmd)
		{
			string win = ((WinInfo)cmd).GetWin();
			
			Debug.Log(win);
			
			if(win!=string.Empty)
			{	
				Controller.WinnerMultiplayerIndex = int.Parse(win.Split(new char[]{'_'})[0]);
			}
			
			string[] winList = ((WinInfo)cmd).GetWinAllPlayer().Split(new char[]{'|'});
			
			for(int i=0; i<winList.Length; i++)
			{
				if(winList[i].Length>0)
				{
					if(int.Parse(winList[i].Split(new char[]{'_'})[1])>0)
					{	
						ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(winList[i].Split(new char[]{'_'})[0]), true, winList[i].Split(new char[]{'_'})[1]);
					}
					else
					{
						ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(winList[i].Split(new char[]{'_'})[0]), false, winList[i].Split(new char[]{'_'})[1].Replace("-", string.Empty));
					}
				}
			}
			

		}
		
		/// <summary>
		/// GetLose is index_amount. The index is stored as DurakMultiplayerIndex, and the amount is
		/// shown as a loss exactly as given, without removing any minus sign.
		/// </summary>
		private void ShowLoseInfo(IResponseCmd cmd)
		{
			string lose = ((WinInfo)cmd).GetLose();
			
			Debug.Log(lose);
			
			if(lose!=string.Empty)
			{	
				Controller.DurakMultiplayerIndex = int.Parse(lose.Split(new char[]{'_'})[0]);
				ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(lose.Split(new char[]{'_'})[0]), false, lose.Split(new char[]{'_'})[1]);
			}
		}

	}
}
