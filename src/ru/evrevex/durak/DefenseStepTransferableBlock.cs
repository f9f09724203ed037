/*
 * Runs the defence turn for the player held in Controller.reflectPlayer in the variant where the
 * defender may pass the attack on by playing a card of the same rank as the first attack card.
 * OnEnter sets up buttons and a timer and arms a countdown. OnUpdate then asks the defender to
 * Play; the outcome comes back through PlayerResult, Btn or End and either covers an attack card,
 * takes the cards, or passes the turn on. saveTransferCard and saveAttackCard carry a dropped card
 * between the drag result in End and the transfer dialog buttons in Btn. The table, the attack
 * queue, finished players and the state name are written to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public  class DefenseStepTransferableBlock : DurakUnityLogicAdvanced
	{

		/// <summary>
		/// Seconds gathered from OnUpdate's elapsed-time argument since the countdown was armed;
		/// reset to zero each time it fires.
		/// </summary>
		private float df;
		/// <summary>
		/// While true, OnUpdate does nothing; OnEnter and end_refresh_table_after_defense set it
		/// false to arm one Play request.
		/// </summary>
		private bool delayUpdate = true;
		private float botStepDelay = 1.0f;
		/// <summary>
		/// The card the human dropped that could be transferred, kept while the transfer dialog
		/// waits for a button press.
		/// </summary>
		private Card saveTransferCard;
		/// <summary>
		/// Set only when the card was dropped onto a specific attack card; null means it was
		/// dropped on the table area in general.
		/// </summary>
		private Card saveAttackCard;

		private static Dictionary<string,int> atackActiveIndexes;
		private static Dictionary<string,int> atackDefenceIndexes;
		private static Dictionary<string,int> passByActiveIndexes;
		private static Dictionary<string,int> passByDefenceIndexes;

		public DefenseStepTransferableBlock():base()
		{
		}

		public override void OnEnter (params object[] args)
		{
			PlayerPrefs.SetString ("state", "defense_transfer");
			PlayerPrefs.Save ();

			Debug.Log ("Defense Step!"+this.Controller.CurrentPlayerIndex+" "+this.Controller.reflectPlayer.PlayerIndex);

			saveTransferCard = null;
			saveAttackCard = null;

			ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", new object[]{"TransferBeat", "TransferThrow","TransferTicket","TransferClose"});

			// A take already decided means there is nothing to defend, so control goes straight to
			// the attack logic.
			if(this.Controller.ReflectPlayerTake == true)
			{
				this.Controller.SetActiveLogic("attackblock");
				return;
			}

			this.Controller.StopPlayerIndex = this.Controller.currentPlayer.PlayerIndex;
	
			if(this.Controller.reflectPlayer.PlayerIndex == this.Controller.HumanPlayerIndex) 
			{
				// The suffix from IsEnd colours the take button YELLOW when some move other than
				// taking exists and RED when taking is the only option.
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[]{"ActionButton_TAKE_"+IsEnd()});
			}
			else ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});

			string s = PlayerPrefs.GetString("speed_card_move","default");
			// Any value other than these two keeps the previous delay, which starts at 1.0
			// seconds.
			switch(s)
			{
				case "default": botStepDelay = 1.5f;break;
				case "extra": botStepDelay = 0.1f;break;
			}

			delayUpdate = false;

			ParentAdvanced.DoGlobalEvent(this, "on_start_timer_single", new object[]{this.Controller.reflectPlayer.PlayerIndex,"defense"});

		}

		public override void OnUpdate (params object[] args)
		{
			if(!delayUpdate)
			{
				df+=(float)args[0]; 
				// Example: with botStepDelay 1.5 and frames of 0.02 s, Play fires on the 76th
				// frame, when df first exceeds 1.5.
				if(df > botStepDelay)
				{
					// Disarms before calling Play so the request goes out once, not on every later
					// frame.
					delayUpdate = true;
					df = 0;


					this.Controller.reflectPlayer.Play(new object[]{"BEAT_TRANSFER", this});
				}
			}
		}

		public void PlayerResult(params object[] args)
		{
			// args[0] names the defender's choice; for BEAT, args[1] is the attack card and
			// args[2] the defending card, and for TRANSFER and TRANSFER_PASSBY args[1] is the card
			// used.
			string key = (string)args[0];
			switch(key)
			{
				case "BEAT":
				{
					Card card = (Card)args[1];
					Card defenseCard = (Card)args[2];
					foreach(TablePair p in this.Controller.tableCards)
					{
						if(p.attackCard == card)
						{
							// An already covered pair is left as it is, and the defending card's
							// view is only sent back to its hand.
							if(p.defenseCard == null)
							{
								defenseCard.Collection.Remove(defenseCard);
								p.defenseCard = defenseCard;

								if(Controller.queueAttackCards.Count > 0)
								{
									Card _attackCard = Controller.queueAttackCards.Peek();
									// Only the head of the attack queue is dequeued, so covering a
									// card that is not at the head leaves the queue unchanged.
									if(_attackCard == card)
									{
										Controller.queueAttackCards.Dequeue();
										SaveAttackQueue();
									}
								}

								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
							}
							else
							{
								ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{this.Controller.hands.IndexOf(defenseCard.Collection), defenseCard.view});
							}
							break;
						}
					}
				}break;
				case "TAKE":
				{
					if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{Controller.reflectPlayer.PlayerIndex,"player_take",1});				
					Controller.ReflectPlayerTake = true;
					Controller.SetActiveLogic("attackblock");
				}break;
				case "TRANSFER":
				{
					if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{Controller.ReflectPlayerIndex,"opponent_transfer",1});	

					AddTransferCard((Card)args[1]);
				}break;
				case "TRANSFER_PASSBY":
				{
					if(Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{Controller.ReflectPlayerIndex,"opponent_transfer_ticket",1});

					((Card)args[1]).IsUsedAsTicket = true;

					ParentAdvanced.DoGlobalEvent(this, "on_player_trump_card_show", new object[]{Controller.hands.IndexOf(((Card)args[1]).Collection), (Card)args[1]});
				}break;
				case "DEBUG":
				{
				}break;
			}
		}

		public override void Btn (params object[] args)
		{
			switch((string)args[0])
			{
				// The human pressed take: same result as the TAKE choice, ending the defence and
				// handing control to the attack logic.
				case "btn_ActionButton":
				{

					if(this.Controller.currentPlayer.PlayerIndex != Controller.HumanPlayerIndex)
						ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{Controller.currentPlayer.PlayerIndex,"opponent_take",1});	

					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});
					Controller.ReflectPlayerTake = true;
					Controller.SetActiveLogic("attackblock");

				}break;
				case "btn_TransferClose":
				{
					// Cancels the transfer dialog: the take button returns and the held card goes
					// back to its place in the hand.
					HideTrasferMessage();
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[]{"ActionButton_TAKE_"+IsEnd()});
					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{this.Controller.hands.IndexOf(saveTransferCard.Collection), saveTransferCard.view});
				}break;
				case "btn_TransferBeat":
				{
					HideTrasferMessage();

					// A card dropped on a particular attack card covers that one; a card dropped
					// on the table area covers the first uncovered pair in table order.
					if(saveAttackCard != null)
					{
						foreach(TablePair p in this.Controller.tableCards)
						{
							if(p.attackCard == saveAttackCard)
							{
								saveTransferCard.Collection.Remove(saveTransferCard);
								p.defenseCard = saveTransferCard;
								if(Controller.queueAttackCards.Count > 0 && Controller.queueAttackCards.Peek() == p.attackCard)
								{
									Controller.queueAttackCards.Dequeue();
									SaveAttackQueue();
								}
								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

								break;
							}
						}
					}
					else
					{
						foreach(TablePair p in Controller.tableCards)
						{
							if(p.defenseCard == null)
							{
								saveTransferCard.Collection.Remove(saveTransferCard);
								p.defenseCard = saveTransferCard;
								if(Controller.queueAttackCards.Count > 0 && Controller.queueAttackCards.Peek() == p.attackCard)
								{
									Controller.queueAttackCards.Dequeue();
									SaveAttackQueue();
								}
								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

								break;
							}
						}
					}



				}break;
				case "btn_TransferThrow":
				{
					HideTrasferMessage();
					// Plays the held card as a new attack card and passes the defence on.
					AddTransferCard(saveTransferCard);

				}break;
				case "btn_TransferTicket":
				{

					HideTrasferMessage();

					// The ticket keeps the card in hand and only refreshes its view there;
					// clearing both held cards stops OnExit or a timeout from acting on it again.
					saveTransferCard.IsUsedAsTicket = true;
					ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{this.Controller.hands.IndexOf(saveTransferCard.Collection),saveTransferCard.view});

					saveAttackCard = null;
					saveTransferCard = null;

					Controller.SetActiveLogic("switchreflectplayerblock");

				}break;
			}
		}

		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
			case "end_check_contains_in_table_area":
				{
					// The payload sits in a nested array: whether the card landed in the table
					// area, the dragged view, and a defence error text.
					args = args[1] as object[];
					bool cardsContained = (bool)args[0];
					CardView view = (CardView)args[1];
					string defenceError = (string)args[2];

					saveTransferCard = (Card)view.model;
					Debug.Log("1"+cardsContained);
					// Transfer needs both a rank match, as checked by CheckTransferCard, and a
					// drop inside the table area; a bot's eligible card gets no dialog here and
					// stays where it is.
					if(CheckTransferCard((Card)view.model) && cardsContained == true)
					{
						
						if(Controller.reflectPlayer.PlayerIndex == Controller.HumanPlayerIndex) 
							TransferModeCardAction((Card)view.model);
					}
					else
					{
						ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{this.Controller.hands.IndexOf(view.model.Collection), view});

						// An empty error text means the card simply returns to hand with no
						// message.
						if(defenceError != string.Empty)
							ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[]{this.Controller.currentPlayer.PlayerIndex,defenceError,1});
					}

				}break;
				case "end_check_contains_in_card_area":
				{

					args = args[1] as object[];
					Card card = (Card)args[0];
					Card defenseCard = (Card)args[1];

					saveTransferCard = defenseCard;
					saveAttackCard = card;

					// A card that cannot transfer covers the target attack card at once, with no
					// check here that it beats it.
					if(CheckTransferCard(defenseCard) == false)
					{
						foreach(TablePair p in this.Controller.tableCards)
						{
							if(p.attackCard == card)
							{
								defenseCard.Collection.Remove(defenseCard);
								p.defenseCard = defenseCard;


								if(Controller.queueAttackCards.Count > 0)
								{
									Card _attackCard = Controller.queueAttackCards.Peek();
									if(_attackCard == card)
									{
										Controller.queueAttackCards.Dequeue();
										SaveAttackQueue();
									}
								}

								ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");
								break;
							}
						}
					}
					else
					{

						TransferModeCardAction(defenseCard);
					}

				}break;
			case "end_refresh_table_after_defense":
				{
					// When every attack card is covered or a take was chosen, the defence is over.
					if(isFullTableAttackCard() || this.Controller.ReflectPlayerTake == true)
					{
						this.Controller.SetActiveLogic("attackblock");
						break;
					}

					this.Controller.StopPlayerIndex = this.Controller.currentPlayer.PlayerIndex;
					if(Controller.reflectPlayer.PlayerIndex == Controller.HumanPlayerIndex) 
					{
						ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[]{"ActionButton_TAKE_"+IsEnd()});
					}
					else  ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});

					// The integer overload of Random.Range excludes its upper bound, so the next
					// bot move waits 1 or 2 seconds.
					botStepDelay = UnityEngine.Random.Range(1,3);
					delayUpdate = false;

				}break;

			case "end_time_is_over":
				{
					// Running out of time counts as taking the cards.
					ActionAfterTimeOut();
				}break;

			case "end_show_player_trump_card":
				{
					Controller.SetActiveLogic("switchreflectplayerblock");
				}break;
				
			}
		}

		/// <summary>
		/// Returns true when every pair has a defence card, and also when the table is empty.
		/// </summary>
		private bool isFullTableAttackCard()
		{
			for(int i = 0; i < Controller.tableCards.Count; i++)
				if(Controller.tableCards[i].defenseCard == null)
					return false;
			return true;
		}

		/// <summary>
		/// Requires at least one table pair, since it reads tableCards[0]. Transfer is allowed only
		/// while no attack card is covered and the card's rank matches the first attack card. An
		/// unused trump may count as a ticket, which lowers the hand size the next player needs.
		/// </summary>
		private bool CheckTransferCard(Card card)
		{		
			for(int i = 0; i < Controller.tableCards.Count; i++)
				if(Controller.tableCards[i].defenseCard != null)
					return false;

			if(Controller.tableCards[0].attackCard.ValueCard != card.ValueCard)
				return false;

			bool asTrump = false;
			if(card.IsTrumpCard && !card.IsUsedAsTicket) 
				asTrump = true;

			if(CheckCountCardInOpponentHandToTransfer(asTrump) == false)
				return false;

			
			return true;
		}


		/// <summary>
		/// Walks the seats forward from the defender, wrapping at the end, to the first player who
		/// still holds cards. It reports whether that player could face the table after the
		/// transfer: at least as many cards as there are pairs for a ticket, or one more for a
		/// played card. Example: with 2 pairs, a played transfer needs 3 cards in that hand. If the
		/// walk comes back to the defender, it returns false.
		/// </summary>
		public bool CheckCountCardInOpponentHandToTransfer(bool trump)
		{
			int indP = Controller.reflectPlayer.PlayerIndex;

			bool findPlayer = false;
			bool asTransfer = false;
			while(findPlayer == false)
			{
				indP++;
				if(indP >= Controller.players.Count)
					indP = 0;
				
				if(Controller.players[indP].Hand.Count > 0)
				{
					findPlayer = true;
					asTransfer = false;

					if(trump == true)
					{
						if(Controller.players[indP].Hand.Count >= Controller.tableCards.Count)
							asTransfer = true;
					}
					else
					{
						if(Controller.players[indP].Hand.Count >= Controller.tableCards.Count+1)
							asTransfer = true;
					}
				}
				// Checked after the hand test, so reaching the defender's own seat always
				// overrides any result with false.
				if(indP == Controller.reflectPlayer.PlayerIndex)
				{
					findPlayer = true;
					asTransfer = false;
				}
			}

			Debug.Log(asTransfer);
			return asTransfer;
		}


		private void TransferModeCardAction(Card c)
		{
			// A non-trump match is transferred at once; only a trump needs a choice between
			// beating, throwing and using it as a ticket.
			if(c.SuitCard != Controller.mainTrumpCard.SuitCard)
			{
				AddTransferCard(c);
			}
			else
			{
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});
				// A trump already shown as a ticket cannot be shown again, so the ticket button is
				// left out.
				if(c.SuitCard == Controller.mainTrumpCard.SuitCard && c.IsUsedAsTicket) 
				{
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[]{"game_transfer"});
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"TransferBeat","TransferThrow","TransferClose"});
				}
				else
				{
					// Passing false asks for one card more than the ticket needed. Example: with 2
					// pairs and a next hand of 2 cards, only beat, ticket and close are offered.
					if(CheckCountCardInOpponentHandToTransfer(false) == true) 
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[]{"game_transfer"});
						ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"TransferBeat","TransferThrow","TransferTicket","TransferClose"});
					}
					else 
					{	
						ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[]{"game_transfer"});
						ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"TransferBeat","TransferTicket","TransferClose"});
					}
				}
			}
		}

		/// <summary>
		/// The card becomes the attack card of a new pair, which adds to the count the next
		/// defender must answer.
		/// </summary>
		private void AddTransferCard(Card card)
		{
			card.Collection.Remove(card);
			Controller.tableCards.Add(new TablePair(card));
			ParentAdvanced.DoGlobalEvent(this, "on_table_refresh");

			Controller.SetActiveLogic("switchreflectplayerblock");
		}





		/// <summary>
		/// Returns YELLOW as soon as any hand card fits any uncovered attack card. A card fits by
		/// being a higher card of the same suit, a trump against a non-trump, or a transferable
		/// card of matching rank. Otherwise it returns RED; an empty hand or fully covered table
		/// gives RED.
		/// </summary>
		string IsEnd()
		{
	
			for(int j = 0; j < Controller.reflectPlayer.Hand.Count; j++)
			{
				for(int i = 0; i < Controller.tableCards.Count; i++)
				{
					if(Controller.tableCards[i].defenseCard != null) continue;
				
					if(		Controller.tableCards[i].attackCard.SuitCard == Controller.reflectPlayer.Hand[j].SuitCard && Controller.reflectPlayer.Hand[j].ValueInt > Controller.tableCards[i].attackCard.ValueInt ||
						(	Controller.reflectPlayer.Hand[j].IsTrumpCard && !Controller.tableCards[i].attackCard.IsTrumpCard) ||
						(	isTransferable() == true && 
							 Controller.reflectPlayer.Hand[j].ValueCard == Controller.tableCards[0].attackCard.ValueCard &&  CheckCountCardInOpponentHandToTransfer(Controller.reflectPlayer.Hand[j].IsTrumpCard)
						)
						) 
					{
						Debug.Log(Controller.tableCards[i].attackCard.ToString() + " "+Controller.reflectPlayer.Hand[j].ToString());
						return "YELLOW";
					}
				}
			}
			return "RED";
			
		}


		/// <summary>
		/// Same test as the start of CheckTransferCard: a transfer is possible only while no pair
		/// is covered.
		/// </summary>
		bool isTransferable()
		{
			for(int i = 0; i < Controller.tableCards.Count; i++)
				if(Controller.tableCards[i].defenseCard != null)
					return false;
			return true;
		}
			
		public override void OnExit (params object[] args)
		{
			
			saveAttackCard = null;
			saveTransferCard = null;

			ParentAdvanced.DoGlobalEvent(this, "on_stop_timer",new object[]{Controller.reflectPlayer.PlayerIndex});

			// Saves the defender's hand and the table so they are written out whichever way this
			// phase ends.
			this.Controller.reflectPlayer.Hand.Saved(this.Controller.reflectPlayer.PlayerIndex);
			this.Controller.tableCards.SaveTable();

			CheckWinnerPlayer(this.Controller.reflectPlayer);
		}

		/// <summary>
		/// Records a player with an empty hand once, together with the current GameStepNumber. The
		/// whole list is then stored as index_step pairs joined by commas. Example: player 2 out at
		/// step 5, then player 0 at step 7, gives "2_5,0_7".
		/// </summary>
		void CheckWinnerPlayer(IPlayer player)
		{
			if(player.Hand.Count == 0)
			{					
				for(int i = 0; i < Controller.playersDone.Count; i++)
					if(Controller.playersDone[i][0] == player.PlayerIndex)
						return;
			
				int[] arr = new int[2]{player.PlayerIndex,this.Controller.GameStepNumber};
				Controller.playersDone.Add(arr);	

				string str = string.Empty;
				for(int i = 0; i < Controller.playersDone.Count; i++)
					str += Controller.playersDone[i][0]+"_"+Controller.playersDone[i][1]+",";
				if(str.Length > 0)
					str = str.Substring(0,str.Length-1);
			
				PlayerPrefs.SetString("saved_players_done",str);
				PlayerPrefs.Save();
			}
		}

		void ActionAfterTimeOut()
		{
			// A transfer dialog still open at timeout is closed and its card returned to hand
			// before the take is applied.
			if(saveTransferCard != null)
			{
				HideTrasferMessage();
				ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{this.Controller.hands.IndexOf(saveTransferCard.Collection), saveTransferCard.view});

				saveAttackCard = null;
				saveTransferCard = null;
			}

			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});
			Controller.ReflectPlayerTake = true;
			Controller.SetActiveLogic("attackblock");

		}

		void HideTrasferMessage()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", new object[]{"TransferBeat", "TransferThrow","TransferTicket","TransferClose"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_transfer"});
		}


		/// <summary>
		/// Stores the remaining attack queue as comma-separated CardIds, head first, because
		/// Queue.ToArray lists items in dequeue order. An empty queue stores an empty string.
		/// </summary>
		void SaveAttackQueue()
		{
			string str = string.Empty;
			Card[] queue = Controller.queueAttackCards.ToArray();
			for(int i = 0; i < queue.Length; i++)
			{
				str+=queue[i].CardId+",";
			}
			if(str.Length > 0)
				str = str.Substring(0,str.Length-1);

			Debug.LogError("saved_attack_queue = "+str);

			PlayerPrefs.SetString("saved_attack_queue",str);
			PlayerPrefs.Save();
		}
	}
}
