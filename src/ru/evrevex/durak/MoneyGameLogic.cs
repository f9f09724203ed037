/*
 * Runs the online lobby. It connects through the socket queue, polls the server for the room list,
 * copies that list into a MoneyGameCollection shown by the view, and starts joining the room the
 * player picks. Control flows from OnEnter to end_canvas_activated (connect), then
 * end_server_connect (polling starts), then OnUpdate resending the find request, then
 * end_find_rooms (InitGames), and finally the item click or pinpad_ok, which leads to
 * SetGameProperty. moneyGames, saveMoneyGame, typeGame and the polling fields are shared across
 * these calls and reset in OnEnter.
 */
using UnityEngine;

using ru.evrevex.logic;

using System.Collections.Generic;

using System;

namespace ru.evrevex.durak
{
	
	
	public class MoneyGameLogic :
	DurakUnityLogicAdvanced,
	IUnityLogic
	{
		
		/// <summary>
		/// Chooses which rooms the list shows: OPEN shows only rooms with an empty password,
		/// PRIVATE only rooms that have one.
		/// </summary>
		public enum TypeGameShowing
		{
			OPEN,
			PRIVATE
		}
		MyXpController myXpController = new MyXpController();

		MoneyGameCollection moneyGames;
		/// <summary>
		/// Time counted since the last find request, fed by OnUpdate.
		/// </summary>
		float df;

		/// <summary>
		/// True while polling is on. end_server_connect sets it and end_server_disconnect clears
		/// it.
		/// </summary>
		bool isResponsing;
		string responseFindRooms = string.Empty;
		/// <summary>
		/// A password-protected room waiting for its pinpad entry.
		/// </summary>
		IMoneyGame saveMoneyGame;
		/// <summary>
		/// Consecutive failed find replies. It is reset on connect and on each success.
		/// </summary>
		int countRoomFailed;
		TypeGameShowing typeGame;
		
		public override void OnEnter (params object[] args)
		{
			
			MainSettings.GA.LogScreen("ON-LINE LOBBY");
			
			// Each entry creates a fresh collection. It is handed to the view with
			// on_init_moneygames, so that event must come after it is created.
			moneyGames = new MoneyGameCollection();
			saveMoneyGame = null;
			typeGame = TypeGameShowing.OPEN;
			
			Controller.GAME_WITH_FRIENDS = false;
			
			df = 0f;
			isResponsing = false;
			responseFindRooms = string.Empty;
			Controller.lastResponseId = -1;
			
			Controller.MainGameMode = MainGameController.GameMode.MultiplayerLobby;
			
			ParentAdvanced.DoGlobalEvent(this,
			                     "on_init_moneygames",
			                     moneyGames
			                     );
			
			ParentAdvanced.DoGlobalEvent(this,
			                     "on_show_canvas", 
			                     "multiplayer"
			                     );
		}

		void SocketMainConnect()
		{
			// Hides the list loader and shows the connecting overlay before the connect command is
			// queued. The end_server_connect handler reverses both.
			ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
			
			ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", "multiplayer_lobby");
			
			Controller.socketRequestQueue.Enqueue(
				new MainConnectRequestCmd(Controller)
			);
		}

		void Start()
		{
			SocketMainConnect();
			
			Controller.DoGlobalEvent(this,
			                     "on_balance_changed", 
			                     Controller.Balance
			                     );
			Controller.DoGlobalEvent(this,
			                     "on_tickets_changed", 
			                     Controller.Tickets
			                     );

			// The reply, end_get_adcolony_state, sets the free-coins button.
			ParentAdvanced.DoGlobalEvent(this, "on_get_adcolony_state", "free");
			
			ParentAdvanced.DoGlobalEvent(this, "on_refresh_filter", Controller.MultiplayerFilter);
			
		}
		
		void RoomFill()
		{
			InitGames();
			
		}
		
		public override void End (params object[] args)
		{
			// args[0] names the result. Where a payload is used, args[1] holds it, usually as an
			// object[] from the view.
			switch ((string) args[0])
			{
				case "end_canvas_activated":
				{
					Start();
					break;
				}
				case "end_pinpad_activated":
				{
					Debug.Log("end_pinpad_activated");
					
					ParentAdvanced.DoGlobalEvent(this, 
					                     "on_show_message", 
					                     "pinpad",
					                     TextManager.GetString("ENTER PASSWORD").ToUpper()
					                     );
					return;
				}
			case "end_server_connect":
				{
					Debug.Log(" = 0 = 0 =");
					
					countRoomFailed = 0;
					
					// Commands queued before the connection are dropped before the first find
					// request is queued.
					Controller.socketRequestQueue.Clear();
					Controller.socketNewPlayerConnectQueue.Clear();
					
					ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
					
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", true);
					
					SendFindGameRequest();
					
					isResponsing = true;
					break;
				}
				case "end_on_item_click":
				{
					Debug.Log(" 88 88 88 ");
					object[] dataArgs = args[1] as object[];
					
					IMoneyGame model = (IMoneyGame) dataArgs[0];
					
					Debug.Log(string.Concat(
						model.Cost, " ",
						model.CountCards, " ",
						model.CountPlayers, " ",
						model.GameType, " ",
						model.IsAllThrowIn, " ",
						model.Pass
					));
					
					// Joining needs a balance of at least the room cost. Otherwise the appfastbuy
					// logic opens with the cost as a float.
					if (Controller.Balance >= model.Cost)
					{
						
						// A room with a password is kept in saveMoneyGame, and the join waits for
						// pinpad_ok. If Pincode already holds text, it is only cleared and the
						// pinpad is not shown.
						if (model.Pass.Length > 0)
						{
							saveMoneyGame = model;
							
							if (Controller.Pincode.Length > 0)
							{
								Controller.Pincode = string.Empty;
							}
							else
							{
								ParentAdvanced.DoGlobalEvent(this, 
						                        "on_show_canvas", 
						                        "pinpad");
							}
							
							return;
						} 
						
						SetGameProperty(model);
						
						saveMoneyGame = null;
					} 
					else
					{
						ParentAdvanced.SetActiveLogic("appfastbuy", (float) model.Cost, "multiplayer");
					}
					
					break;
				}
			case "end_get_adcolony_state":
				{
					ParentAdvanced.DoGlobalEvent(this, "on_set_freecoins_btn_state", (bool) args[1]);
					
					break;
				}
			case "end_button_clicked":
			{
				object[] dataArgs = (object[]) args[1];
				
				// dataArgs[0] names the button. For pinpad_ok, dataArgs[1] carries the typed
				// password.
				switch ((string) dataArgs[0])
				{
					case "escape":
					{
						ParentAdvanced.DoGlobalEvent(this, 
						                     "on_hide_message", 
						                     "pinpad"
						                    );
						
						ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
						
						// Leaving the lobby queues a room exit before switching to the lobby
						// logic.
						Controller.socketRequestQueue.Enqueue(
							new ExitRoomRequestCmd()
						);
						
						ParentAdvanced.DoGlobalEvent(this, 
				                     		"on_hide_canvas", 
				                     		"multiplayer"
				                    	);
						
						Controller.SetActiveLogic("lobby");
						break;
					}
				case "find":
					{
						ParentAdvanced.DoGlobalEvent(this, 
				                     		"on_hide_canvas", 
				                     		"multiplayer");
						
						Controller.SetActiveLogic("filterconfig");
					
						break;
					}
				case "create":
					{
						ParentAdvanced.DoGlobalEvent(this, 
				                     		"on_hide_canvas", 
				                     		"multiplayer");
						
						Controller.SetActiveLogic("multiplayerconfig",
							"multiplayer"
						);
						
						break;
					}
				case "free":
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_adcolony");

						break;
					}
				case "pinpad_hide":
					{
						ParentAdvanced.DoGlobalEvent(this, 
						                     "on_hide_message", 
						                     "pinpad");
						
						break;
					}
				case "pinpad_ok":
					{
						Debug.Log((string) dataArgs[1]);
						
						ParentAdvanced.DoGlobalEvent(this, 
						                     		"on_hide_message", 
						                     		"pinpad");
						
						// Only an exact match with the saved room's password joins. On a mismatch
						// the pinpad is hidden and nothing else happens.
						if (saveMoneyGame.Pass == (string) dataArgs[1])
						{
							SetGameProperty(saveMoneyGame);
							
							saveMoneyGame = null;
						}
						
						break;
					}
			case "open_game":
				{
					Debug.Log("open");
					
					// Returning early skips the loop when the mode is unchanged. Otherwise
					// IsShowGame is set for every room according to whether its password is empty.
					if (typeGame == TypeGameShowing.OPEN) return;
					
					typeGame = TypeGameShowing.OPEN;
					
					for (int i = 0; i < moneyGames.Count; i++) 
					{
						if (moneyGames[i].Pass.Length > 0)
						{
							((MoneyGameModel) moneyGames[i]).IsShowGame = false;
						}
						else
						{
							((MoneyGameModel) moneyGames[i]).IsShowGame = true;
						}
					}
					
					break;
				}
			case "private_game":
				{
					Debug.Log("private");
					
					if (typeGame == TypeGameShowing.PRIVATE) return;
					
					typeGame = TypeGameShowing.PRIVATE;
					
					for (int i = 0; i < moneyGames.Count; i++) 
					{
						if (moneyGames[i].Pass.Length > 0)
						{
							((MoneyGameModel) moneyGames[i]).IsShowGame = true;
						}
						else
						{
							((MoneyGameModel) moneyGames[i]).IsShowGame = false;
						}
					}
					
					break;
				}
				}
				
				break;
			}
			case "end_server_disconnect":
			{
				// Stops polling and empties the list. OnRemoved fires for each room before
				// on_hide_moneygames.
				isResponsing = false;
				
				ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
				
				ClearCollection();
				break;
			}
			case "end_find_rooms":
			{
				// The payload holds [0] a success flag, [1] the room list string, and [2] the
				// balance and [3] the tickets as decimal strings.
				object[] dataArgs = (object[]) args[1];

				bool result = (bool) dataArgs[0];

				if (result)
				{
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);

					countRoomFailed = 0;
					
					responseFindRooms = (string) dataArgs[1];
					
					Controller.Balance = int.Parse( (string) dataArgs[2] );
					Controller.Tickets = int.Parse( (string) dataArgs[3] );
					
					RoomFill();
				}
				else
				{
					countRoomFailed++;
					
					Debug.LogError("FIND ROOMS FAILED! " + countRoomFailed);
					
					// Failures are counted across polls, so the fourth in a row (4 > 3) raises
					// on_server_disconnect. isResponsing is not changed here, so polling
					// continues.
					if (countRoomFailed > 3)
					{
						ParentAdvanced.DoGlobalEvent(this, "on_server_disconnect");
					}
				}
				
				break;
			}
			default:
			{
				
				break;
			}
			}
		}
		
		public override void OnUpdate (params object[] args)
		{
			if (isResponsing)
			{
				// Adds args[0] to df. Once df reaches 2, it restarts from 0 and another find
				// request is queued, so with steps of 0.5 the fourth call sends. Any amount above
				// 2 is dropped.
				df += (float) args[0];
				
				if (df >= 2f)
				{
					df = 0f;

					SendFindGameRequest();
				}
			}
		}
		
		void SetGameProperty(IMoneyGame mg)
		{
			if (mg != null)
			{
				Controller.CountPlayers = mg.CountPlayers;
				Controller.SingleCardCount = mg.CountCards;
				
				// Maps the room cost to a bet index: 25→0, 50→1, 100→2, 250→3, 500→4, 1000→5,
				// 2500→6, 5000→7, 10000→8. Any other cost leaves GameBetCount as it was.
				switch (mg.Cost)
				{
					case 25:
					{
						Controller.GameBetCount = 0;
						
						break;
					}
					case 50:
					{
						Controller.GameBetCount = 1;
						break;
					}
					case 100:
					{
						Controller.GameBetCount = 2;
						break;
					}
					case 250:
					{
						Controller.GameBetCount = 3;
						break;
					}
					case 500:
					{
						Controller.GameBetCount = 4;
						break;
					}
					case 1000:
					{
						Controller.GameBetCount = 5;
						break;
					}
					case 2500:
					{
						Controller.GameBetCount = 6;
						break;
					}
					case 5000:
					{
						Controller.GameBetCount = 7;
						break;
					}
					case 10000:
					{
						Controller.GameBetCount = 8;
						break;
					}
				}

				Controller.AllPlayersThrowIn = mg.IsAllThrowIn;
				
				// "01" selects ThrowIn and "02" selects Transferable. Other codes leave
				// SingleGameType unchanged.
				switch (mg.GameType)
				{
					
					case "01":
					{
						Controller.SingleGameType = MainGameController.GameType.ThrowIn;
						
						break;
					}
					case "02":
					{
						Controller.SingleGameType = MainGameController.GameType.Transferable;
						break;
					}
				}
				
				Controller.RoomUuid = mg.Id;
				
				
				// These casts require the room to be a MoneyGameModel, which is the type InitGames
				// creates.
				Controller.PhotonGameHostAddress = ((MoneyGameModel) mg).photonHost;
				Controller.PhotonGameHostName = ((MoneyGameModel) mg).photonName;

				
				// Called only after every room setting has been stored on Controller.
				ParentAdvanced.SetActiveLogic("roomconnect", "key");
				
			}
		}
		
		void SetBalance(int balance)
		{
			Controller.Balance = balance;
		}
		
		void SetTickets(int tickets)
		{
			Controller.Tickets = tickets;
		}
		
		/// <summary>
		/// Parses comma-separated "cost:count" pairs, sorts them by cost, and sets the player count
		/// of the room at each sorted position. For example, "100:3,25:1" sets room 0 to 1 and room
		/// 1 to 3. A repeated cost makes Dictionary.Add throw.
		/// </summary>
		void RefreshMoneyItem(string costWithCount)
		{
			string[] strArr = costWithCount.Split(',');
			
			Dictionary<int, int> dictCosts = new Dictionary<int, int> ();
			
			for (int i = 0; i < strArr.Length; i++) 
			{
				string[] pair = strArr[i].Split(':');
				
				dictCosts.Add(int.Parse(pair[0]), int.Parse(pair[1]));
			}
			
			SortedList<int, int> sortedCosts = new SortedList<int, int> (dictCosts);
			
			IList<int> costs = sortedCosts.Keys;
			
			for (int i = 0; i < sortedCosts.Count; i++) 
			{
				int key = costs[i];
				int value = sortedCosts[key];
				
				moneyGames.RefreshMoneyGame(i, key, value);
			}
		}
		
		void InitGames()
		{
			// Rooms are separated by commas. Empty items, such as one after a trailing comma, are
			// skipped.
			string[] roomItems = responseFindRooms.Split(',');
			
			List<string> idList = new List<string> ();
			
			for (int i = 0; i < roomItems.Length; i++) 
			{
				Debug.Log(" ROOM DESCRIPTION: " + roomItems[i]);
				
				if (roomItems[i].Length > 0)
				{
					IMoneyGame foundGame = moneyGames.GetItemById(roomItems[i].Split(':')[0]);
					
					// Every listed id is recorded so that rooms missing from this reply can be
					// removed afterwards.
					idList.Add(roomItems[i].Split(':')[0]);
					
					if (foundGame == null)
					{
						string[] rii = roomItems[i].Split(':');
						
						bool isThrow = true;
						
						// Colon fields are: 0 id, 1 name, 2 player count argument, 3 cost, 4 game
						// type, 5 card count, 6 throw-in flag ("01" means all throw in), 7 current
						// players, 8 password. The host, port and name are read from the last
						// three fields.
						if (rii[6] != "01") 
							isThrow = false;
						
						string[] strHostAndPort = roomItems[i].Split(':');
						
						MoneyGameModel newGame = new MoneyGameModel(
							rii[0],
							rii[1],
							int.Parse(rii[3]),
							int.Parse(rii[2]),
							int.Parse(rii[5]),
							rii[4],
							isThrow,
							true,
							true,
							rii[8],
							strHostAndPort[strHostAndPort.Length - 3] + ":" + strHostAndPort[strHostAndPort.Length - 2],
							strHostAndPort[strHostAndPort.Length - 1]
						);
						
						moneyGames.Add(
							newGame
						);
						// Field 7 is applied after the room has been added to the collection.
						newGame.SetPlayers(int.Parse(rii[7]));
						
						// New rooms start visible, and the current mode hides those that don't
						// match it.
						switch (typeGame)
						{
						case TypeGameShowing.OPEN:
							if (newGame.Pass.Length > 0)
							{
								newGame.IsShowGame = false;
							}
							break;
						case TypeGameShowing.PRIVATE:
							if (newGame.Pass.Length == 0)
							{
								newGame.IsShowGame = false;
							}
							break;
						}
						
					}
					else
					{
						((MoneyGameModel) foundGame).SetPlayers(int.Parse(roomItems[i].Split(':')[7]));
						
						((MoneyGameModel) foundGame).SetNames(roomItems[i].Split(':')[1]);
					}
					
				}
			}
			
			
			// Missing rooms are gathered first and removed afterwards, because changing the list
			// during the foreach over it would make the enumerator throw.
			List<IMoneyGame> notItemList = new List<IMoneyGame> ();
			
			foreach (IMoneyGame item in moneyGames) 
			{
				if (idList.IndexOf(item.Id) == -1)
				{
					notItemList.Add(item);
				}
			}
			
			while (notItemList.Count > 0)
			{
				moneyGames.Remove(notItemList[0]);
				
				notItemList.RemoveAt(0);
			}
			
			responseFindRooms = string.Empty;
			
			
			// MoneyGamesAssigner passes this to Do as "Show".
			ParentAdvanced.DoGlobalEvent(this, 
			                     "on_show_moneygames"
			                     );
		}
		
		void SendFindGameRequest()
		{
			
			Controller.socketRequestQueue.Enqueue(
				new FindGameRequestCmd(Controller)
			);
		}
		
		private void ClearCollection()
		{
			responseFindRooms = string.Empty;
			// RemoveAll raises OnRemoved for each room before it empties the list.
			moneyGames.RemoveAll();
			
			ParentAdvanced.DoGlobalEvent(this, "on_hide_moneygames");
		}
		
		public override void OnExit (params object[] args)
		{
			// Leaving the lobby empties the list the same way a disconnect does.
			ClearCollection();
		}
	}
}
