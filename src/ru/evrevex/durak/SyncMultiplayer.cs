/*
 * Rebuilds the local game after a lost connection or a resumed game. It reconnects, picks the
 * newest buffered step command from the server, gathers every card back into the deck as anonymous
 * placeholders, then deals them out again to the trump slot, table, hands and drop as that command
 * describes, and finally switches to the logic the command implies. Control passes through
 * OnEnter, Socket and End while the reconnect requests complete; once End receives
 * end_refresh_fast_deck, OnUpdate waits half a second before Sync runs. The chosen command is kept
 * in syncCmd, which Sync and its helpers read as a BeginStep.
 */
using System;
using ru.evrevex.logic;
using System.Collections.Generic;
using ru.evrevex.api;
namespace ru.evrevex.durak
{
	public class SyncMultiplayer : DurakUnityLogicAdvanced
	{
		private IResponseCmd syncCmd;
		/// <summary>
		/// Name of the logic that opened this state and that it returns to when nothing needs
		/// rebuilding.
		/// </summary>
		private string nameBlock = string.Empty;
		private bool waiting;
		/// <summary>
		/// Seconds summed in OnUpdate while waiting is set.
		/// </summary>
		private float df;
		/// <summary>
		/// Set whenever this state queues a room connect; Mod uses it to choose how to answer a
		/// server disconnect.
		/// </summary>
		private bool disconnectByLogic;
		
		public override void OnEnter (params object[] args)
		{
			Debug.Log("* * * SYNC MULTIPLAYER CONTROLLER * * * ");
			
			// With "startmultiplayer" the room is already rejoined, so the rebuild starts at once
			// instead of reconnecting first.
			nameBlock = (string)args[0];
			
			if(nameBlock == "startmultiplayer")
			{
				SyncAfterDisconnectInStart();
				return;
			}
			
			this.Controller.startTryReconnect = false;
			this.ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", new object[]{"multiplayer_game"});
			disconnectByLogic = true;
			this.Controller.socketRequestQueue.Enqueue(new PhotonRoomConnectRequestCmd(this.Controller));
		}
		
		/// <summary>
		/// Same rebuild as a successful end_room_reconnect, without the check for empty buffers.
		/// </summary>
		private void SyncAfterDisconnectInStart()
		{
			this.Controller.IsFirstDraw = false;
			this.Controller.requestCmdCollection.Clear();
			
			this.GetLastResponseCmd();
			this.FillDeck();
			
			this.ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			this.ParentAdvanced.DoGlobalEvent(this, "on_deck_fast_refresh");
			
		}
		
		public override void End (params object[] args)
		{
			Debug.Log(" sync multiplayer >> " + (string)args[0]);
			switch((string)args[0])
			{
				case "end_room_reconnect":
		
					args = args[1] as object[];
				
					if((bool)args[0])
					{
						Debug.Log(""+this.Controller.beginStepCommands.Count()+" "+this.Controller.attackStepCommands.Count()+" "+this.Controller.defenseStepCommands.Count());
						// && binds tighter than ||, so this holds when all three buffers are empty
						// or when the caller was gameovermultiplayer; in both cases nothing is
						// rebuilt and control returns to the caller.
						if(this.Controller.beginStepCommands.Count() == 0 && this.Controller.attackStepCommands.Count() == 0 && this.Controller.defenseStepCommands.Count() == 0 || nameBlock == "gameovermultiplayer")
						{
							this.ParentAdvanced.DoGlobalEvent(this, "on_resend_commands");
							
							// switchmultiplayer gets the "sync" argument, any other logic an empty
							// argument array.
							if(nameBlock == "switchmultiplayer")
							{
								this.Controller.SetActiveLogic(nameBlock, "sync");
							}
							else
							{
								this.Controller.SetActiveLogic(nameBlock, new object[0]);
							}
							
							return;
						}
						
						// The buffered commands must be read before FillDeck moves the cards, and
						// the table and deck views are refreshed only after that.
						this.Controller.requestCmdCollection.Clear();
						
						this.GetLastResponseCmd();
						this.FillDeck();
						
						this.ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
						this.ParentAdvanced.DoGlobalEvent(this, "on_deck_fast_refresh");
					}
					else
					{
						this.Controller.startTryReconnect = false;
						this.ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[]{"multiplayer_game"});
			
						this.Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
			
						this.Controller.SetActiveLogic("exitmultiplayer", new object[0]);
					}
				break;
				
				case "end_refresh_fast_deck":
				
					// Arms the OnUpdate timer that runs Sync.
					waiting = true;
					
				break;
				
				case "end_check_contains_in_table_area":
				
					args = args[1] as object[];
				
					CardView card = (CardView)args[1];
					
					// The hand is looked up by the card's Collection, so the refresh goes to
					// whichever hand now owns the card.
					this.ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{Controller.hands.IndexOf(card.model.Collection), card});
					
				break;
				
				case "end_check_contains_in_card_area":
				
					args = args[1] as object[];

					Card _card = (Card)args[1];
					
					this.ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_card", new object[]{Controller.hands.IndexOf(_card.Collection), _card.view});
					
				break;
			}
		}
		
		/// <summary>
		/// A disconnect while no retry runs gets one of two answers chosen by disconnectByLogic:
		/// after this state's own room connect it switches to reconnecting to the main server with
		/// retries on, otherwise it shows the connecting screen and queues a fresh room connect.
		/// </summary>
		public override void Mod (params object[] args)
		{
			switch((string)args[0])
			{
				case "mod_server_disconnect":
				
				Debug.LogError("SYNC mod_server_disconnect ");
				
				if(!this.Controller.startTryReconnect)
				{
					if(disconnectByLogic)
					{
						disconnectByLogic = false;
						this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
						this.Controller.startTryReconnect = true;
					}
					else
					{
						this.Controller.startTryReconnect = false;
						this.ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", new object[]{"multiplayer_game"});
						disconnectByLogic = true;
						this.Controller.socketRequestQueue.Enqueue(new PhotonRoomConnectRequestCmd(this.Controller));
					}
				}
				
				break;
			
				case "mod_try_reconnect":
				
				Debug.Log("SYNC mod_try_reconnect " + this.Controller.startTryReconnect);
				
				// Retries are queued only while startTryReconnect is set; Socket clears it after a
				// successful connect.
				if(this.Controller.startTryReconnect)
				{
					this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
				}
				
				break;
			}
		}
		
		public override void Socket (params object[] args)
		{
			switch((string)args[0])
			{
				case "socket_main_connect":
				case "socket_server_connect":
					
					args = args[1] as object[];
			
					// On success the step buffers are emptied first, so GetLastResponseCmd reads
					// only commands received after this point.
					if((bool)args[0])
					{
						this.Controller.beginStepCommands.Clear();
				
						this.Controller.attackStepCommands.Clear();
				
						this.Controller.defenseStepCommands.Clear();
				
						this.Controller.resultsStepCommands.Clear();
				
						this.Controller.socketRequestQueue.Enqueue(new RoomReconnectRequestCmd(this.Controller));
						
						this.Controller.startTryReconnect = false;
						
						this.ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[]{"multiplayer_game"});
					}
				break;
			}
		}
		
		/// <summary>
		/// args[0] is the time added on each call; at 0.2 per call the sum reaches 0.6 on the third
		/// call, which passes 0.5, resets the timer and runs Sync once.
		/// </summary>
		public override void OnUpdate (params object[] args)
		{
			if(waiting)
			{
				df += (float)args[0];
				if(df > 0.5f)
				{
					waiting = false;
					df = 0;
						
					this.Sync();
				}
			}
		}
		
		/// <summary>
		/// The trump is synced first because it sets TrumpCardSuit, which SyncTable and SyncHands
		/// pass to SetCardId; the deck is trimmed only after the table and hands have taken their
		/// cards, and the logic switch comes last. syncCmd must be a BeginStep or the casts throw
		/// InvalidCastException.
		/// </summary>
		private void Sync()
		{
			Debug.Log("DECK COUNT ="+this.Controller.deck.Count);
						
			Debug.Log(((BeginStep)syncCmd).SyncBeatingCardsOnTable);
			
			Debug.Log(((BeginStep)syncCmd).SyncActiveCardsOnTable);
			
			this.Controller.queueAttackCards.Clear();
			this.Controller.IsFirstDraw = false;
			this.Controller.ReflectPlayerTake = false;
			
			this.SyncTrump();
			
			this.SyncTable(((BeginStep)syncCmd).SyncBeatingCardsOnTable.Split(new char[]{','}), ((BeginStep)syncCmd).SyncActiveCardsOnTable.Split(new char[]{','}));
			
			this.SyncHands(((BeginStep)syncCmd).PlayerCards);
			
			this.SyncDeck();
			
			this.SyncIndexes();
			
			this.SyncLogic(syncCmd.Cmd);
		}
		
		/// <summary>
		/// Drains the begin, attack and defense buffers in that order, passing each Get the step id
		/// of the last command returned, so syncCmd ends as the last command found: defense
		/// commands override attack ones and attack ones override begin ones.
		/// </summary>
		private void GetLastResponseCmd()
		{
			IResponseCmd cmd = null;
			
			int lastId = -1;
			
			while(this.Controller.beginStepCommands.Count() > 0)
			{
				cmd = this.Controller.beginStepCommands.Get(lastId);
				
				if(cmd != null)
				{
					
					Debug.Log(cmd.StepId +" "+ cmd.Body);
					
					syncCmd = cmd;
					
					lastId = cmd.StepId;
					
					// In the transferable game each begin or end-turn command also sets
					// transferFirstPlayer to its active player.
					if(cmd.Cmd == ProtocolCmd.BEGIN_STEP || cmd.Cmd == ProtocolCmd.END_TURN)
					{
						if(this.Controller.SingleGameType == MainGameController.GameType.Transferable)
							this.Controller.transferFirstPlayer = this.Controller.players[((BeginStep)cmd).ActivePlayerIndex];
					}
			
				}
			}
			
			while(this.Controller.attackStepCommands.Count() > 0)
			{
				cmd = this.Controller.attackStepCommands.Get(lastId);
				
				if(cmd != null)
				{
					
					Debug.Log(cmd.StepId +" "+ cmd.Body);
					
					syncCmd = cmd;
					
					lastId = cmd.StepId;
			
				}
			}
			
			// Runs before the defense loop empties that buffer, because it reads every defense
			// command and puts it back.
			this.SyncTicketCards();
			
			while(this.Controller.defenseStepCommands.Count() > 0)
			{
				cmd = this.Controller.defenseStepCommands.Get(lastId);
				
				if(cmd != null)
				{
					
					Debug.Log(cmd.StepId +" "+ cmd.Body);
					
					syncCmd = cmd;
					
					lastId = cmd.StepId;
					
				}
			}
			
			this.Controller.beginStepCommands.Clear();
			
			this.Controller.attackStepCommands.Clear();
			
			this.Controller.defenseStepCommands.Clear();
			
			Debug.Log(" LAST RESPONSE COMMAND :: " + syncCmd.Body);
			
		}
		
		/// <summary>
		/// Moves every card from the hands, the drop and both sides of each table pair into the
		/// deck, then renames them fake_card_0, fake_card_1 and so on and clears their flags, so
		/// later steps draw anonymous cards and give them real ids.
		/// </summary>
		private void FillDeck()
		{
			for(int i = 0; i < this.Controller.CountPlayers;i++)
			{
				while(this.Controller.hands[i].Count > 0)
				{
					Card card = this.Controller.hands[i][0];
				
					this.Controller.hands[i].Remove(card);
					this.Controller.deck.Add(card);
				}
			}
			
			while(this.Controller.drop.Count > 0)
			{
					this.Controller.deck.Add(this.Controller.drop[0]);
					this.Controller.drop.Remove(this.Controller.drop[0]);
			}
			
			while(this.Controller.tableCards.Count > 0)
			{
				if(this.Controller.tableCards[0].attackCard != null)
				{
					this.Controller.deck.Add(this.Controller.tableCards[0].attackCard);
				}
				if(this.Controller.tableCards[0].defenseCard != null)
				{
					this.Controller.deck.Add(this.Controller.tableCards[0].defenseCard);
				}
				this.Controller.tableCards.Remove(this.Controller.tableCards[0]);
			}
			
			for (int i = 0; i < this.Controller.deck.Count;i++)
			{
				this.Controller.deck[i].RefreshFakeCard("fake_card_"+i);
			}
			
		}
		
		private void SyncTable(string[] beatingCardsId, string[] activeCardsId)
		{
			Debug.Log(beatingCardsId.Length);
			Debug.Log(activeCardsId.Length);
			
			// Ids come in pairs, the attacking card at an even index and the card beating it right
			// after; each pair takes the first two deck cards. Entries not starting with card_,
			// such as the empty string from splitting an empty list, are skipped.
			for(int i = 0;i < beatingCardsId.Length; i+=2)
			{
				if(beatingCardsId[i].StartsWith("card_"))
				{
					
					Card cardActive = null;
					{
						cardActive = this.Controller.deck[0];
				
						this.Controller.deck.Remove(cardActive);
						
						cardActive.SetCardId(beatingCardsId[i], this.Controller.TrumpCardSuit);
					}
					
					Card cardBeating = null;
					{
						cardBeating = this.Controller.deck[0];
				
						this.Controller.deck.Remove(cardBeating);
						
						cardBeating.SetCardId(beatingCardsId[i+1], this.Controller.TrumpCardSuit);
					}
					
					TablePair pair = new TablePair(cardActive);
			
					pair.defenseCard = cardBeating;
			
					this.Controller.tableCards.Add(pair);
					
				}
			}
			
			for(int i = 0;i < activeCardsId.Length; i++)
			{
				if(activeCardsId[i].StartsWith("card_"))
				{
					Card cardActive = this.Controller.deck[0];
				
					this.Controller.deck.Remove(cardActive);
					
					cardActive.SetCardId(activeCardsId[i], this.Controller.TrumpCardSuit);
					
					TablePair pair = new TablePair(cardActive);
					
					this.Controller.tableCards.Add(pair);
					
					// Each active card after the first list entry is queued as an attack card; the
					// first one is queued only when the command number is 32.
					if(i >= 1 || syncCmd.Cmd == 32)
					{
						this.Controller.queueAttackCards.Enqueue(cardActive);
					}
				}
			}
			
			this.ParentAdvanced.DoGlobalEvent(this, "on_table_fast_refresh");
		}
		
		/// <summary>
		/// The trump is the deck's last card and is not removed; later steps draw from index 0, so
		/// it stays at the end of the deck.
		/// </summary>
		private void SyncTrump()
		{
			this.Controller.mainTrumpCard = this.Controller.deck[this.Controller.deck.Count-1];
			this.Controller.mainTrumpCard.SetCardId(((BeginStep)syncCmd).TrumpCard);
			this.Controller.mainTrumpCard.IsTrumpCard = true;
			this.Controller.TrumpCardSuit = this.Controller.mainTrumpCard.SuitCard;
			
			this.ParentAdvanced.DoGlobalEvent(this, "on_trump_card_fast_refresh", new object[]{this.Controller.mainTrumpCard});
		}
		
		/// <summary>
		/// The listed ids become the cards of hands[0], marked as used tickets when SyncTicketCards
		/// recorded their id; other players get placeholder cards by count only.
		/// </summary>
		private void SyncHands(string[] cardsId)
		{
			for(int i = 0;i < cardsId.Length;i++)
			{
				Debug.Log(cardsId[i]);

				Card card = this.Controller.deck[0];
				
				card.SetCardId(cardsId[i], this.Controller.TrumpCardSuit);
				
				if(this.Controller.multiplayerTicketUsed.IndexOf(card.CardId) > -1)
				{
					card.IsUsedAsTicket = true;
				}
				
				this.Controller.deck.Remove(card);
				
				this.Controller.hands[0].Add(card);
			}
			
			Debug.Log(this.Controller.hands[0].Count);
			
			for(int i = 0;i< this.Controller.hands[0].Count;i++)
			{
				Debug.Log(" -- -- -- >>> "+this.Controller.hands[0].cards[i]);
			}
			
			// Counts come as index_count entries separated by '|', so "1_6|2_4" gives player 1 six
			// cards and player 2 four; the human player's entry is skipped because that hand was
			// filled from ids.
			string[] countCards = ((BeginStep)syncCmd).GetCountCards().Split(new char[]{'|'});
			
			for(int i = 0; i < countCards.Length; i++)
			{
				if(countCards[i].Length > 0)
				{
					int playerIndex = int.Parse(countCards[i].Split(new char[]{'_'})[0]);
	
					int count = int.Parse(countCards[i].Split(new char[]{'_'})[1]);
				
					if(playerIndex != this.Controller.HumanPlayerIndex)
						for(int j = 0; j < count; j ++)
						{
							Card card = this.Controller.deck[0];
					
							this.Controller.deck.Remove(card);
					
							this.Controller.hands[playerIndex].Add(card);
						}
				}
			}
			
			// Only the human hand is sorted; then every hand's view is refreshed.
			this.Controller.hands[this.Controller.HumanPlayerIndex].SortingHandByValueAndSuit(this.Controller.TrumpCardSuit);
			
			for(int i = 0;i < this.Controller.hands.Count;i++)
			{
				this.ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_fast", new object[]{i});
			}
		}
		
		/// <summary>
		/// Chooses the next logic from the command number. Begin and end-turn commands are put back
		/// into beginStepCommands so switchmultiplayer, started with "sync", can read them again;
		/// the other cases enable hand input and set ReflectPlayerTake where the next logic needs
		/// it. For 31 a game type other than ThrowIn or Transferable leaves the logic unchanged.
		/// </summary>
		private void SyncLogic(int numCmd)
		{
			switch(numCmd)
			{
				case ProtocolCmd.BEGIN_STEP:
				case ProtocolCmd.END_TURN:
					this.Controller.beginStepCommands.Put(syncCmd.Body);
					this.Controller.SetActiveLogic("switchmultiplayer", "sync");
				break;
			
				case 31:
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					if(this.Controller.SingleGameType == MainGameController.GameType.ThrowIn)
					{
						this.Controller.SetActiveLogic("defensemultiplayer", new object[0]);
					}
					else if(this.Controller.SingleGameType == MainGameController.GameType.Transferable)
					{
						this.Controller.SetActiveLogic("defensetransfermultiplayer", new object[0]);
					}
				break;
			
				case 32:
					Debug.Log("QUEUE ATTACK CARDS COUNT = "+this.Controller.queueAttackCards.Count);
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					this.Controller.SetActiveLogic("attackmultiplayer", new object[0]);
				break;
			
				case 34:
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					this.Controller.ReflectPlayerTake = true;
					// Unlike case 32, this discards the attack queue that SyncTable filled.
					this.Controller.queueAttackCards.Clear();
					this.Controller.SetActiveLogic("attackmultiplayer", new object[0]);
				break;
			
				case 35: //TRANSFER LOGIC
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					this.Controller.SetActiveLogic("defensetransfermultiplayer", new object[0]);
				break;
			
				case 37:
					this.Controller.ReflectPlayerTake = false;
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					this.Controller.SetActiveLogic("attackmultiplayer", new object[0]);
				break;
			
				case 38:
					this.Controller.ReflectPlayerTake = true;
					this.ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
					this.Controller.SetActiveLogic("attackmultiplayer", new object[0]);
					break;
			}
			
		}
		
		private void SyncIndexes()
		{
			this.Controller.CurrentPlayerIndex = ((BeginStep)syncCmd).ActivePlayerIndex;
			
			this.Controller.CurrentPlayer = this.Controller.players[this.Controller.CurrentPlayerIndex];
			
			this.Controller.ReflectPlayerIndex = ((BeginStep)syncCmd).DefensePlayerIndex;
			
			this.Controller.reflectPlayer = this.Controller.players[this.Controller.ReflectPlayerIndex];
			
			// StopPlayerIndex starts at the current player's own index.
			this.Controller.StopPlayerIndex = this.Controller.currentPlayer.PlayerIndex;
		}
		
		private void SyncDeck()
		{
			// Whatever exceeds the server's deck count goes to the drop: with 20 cards left and
			// CardInDeck 8, the first 12 move; a zero or negative difference moves none.
			int count = this.Controller.deck.Count - ((BeginStep)syncCmd).CardInDeck;
			
			for(int i = 0; i < count; i++)
			{
				Card card = this.Controller.deck[0];
					
				this.Controller.deck.Remove(card);
					
				this.Controller.drop.Add(card);
			}
			
			this.ParentAdvanced.DoGlobalEvent(this, "on_drop_fast_refresh");
		}
		
		/// <summary>
		/// Reads every defense command, records the ticket card id of each command numbered 35
		/// unless it is "-1", and puts all bodies back in the order read, so the defense buffer
		/// still holds them for GetLastResponseCmd.
		/// </summary>
		private void SyncTicketCards()
		{
			List<IResponseCmd> cmdList = new List<IResponseCmd>();
			
			int count = this.Controller.defenseStepCommands.Count();
			
			for(int i = 0; i < count; i++)
			{
				cmdList.Add(this.Controller.defenseStepCommands.Get(-1));
			}
			
			foreach(IResponseCmd cmd in cmdList)
			{
				if(cmd.Cmd == 35)
				{
					string id = ((TransferStep)cmd).TicketCard;
					
					if(id != "-1")
					{
						this.Controller.multiplayerTicketUsed.Add(id);
					}
				}
			}
			
			for(int i = 0; i < cmdList.Count; i++)
			{
				this.Controller.defenseStepCommands.Put(cmdList[i].Body);
			}
		}
	}
}
