/*
 * Turns UI, socket and JSON-RPC events into game actions for the Durak controller. Mod, Socket and
 * Response each switch on the action string in args[0] and ignore unknown actions. Mod reads
 * MainGameMode to choose between single-player and multiplayer paths, queues network commands on
 * socketRequestQueue and changes steps with SetActiveLogic. Dialog state is shared through
 * PlayerPrefs: gamepause_show is set when a pause or restart dialog opens and cleared on resume,
 * and the escape handler toggles by it. Response hands JSON-RPC replies to AnalysisData, which
 * handles only init replies.
 */
using UnityEngine;
using ru.evrevex.logic;
using System;
using LitJson;

namespace ru.evrevex.durak
{
	public class DurakUnityLogicAdvanced : UnityLogicAdvanced
	{
		/// <summary>
		/// Casts the parent controller to MainGameController, and the cast throws if the parent is
		/// of another type.
		/// </summary>
		public MainGameController Controller { get { return (MainGameController)(object)ParentAdvanced; } }

		public override void Mod(params object[] args)
		{
			string action = (string)args[0];
			switch(action)
			{
			case "mod_btnGamePause":
				// Pause is offered only in single-player mode and only while the gamepause_enable
				// pref is 1, its default; mod_btnYesRestart sets it to 0.
				if(Controller.MainGameMode == MainGameController.GameMode.Single && PlayerPrefs.GetInt("gamepause_enable", 1) == 1)
				{
					PlayerPrefs.SetInt("gamepause_show", 1);
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_pause", TextManager.GetString("GAME MENU"));
					ParentAdvanced.DoGlobalEvent(this, "on_disable_raycast_hands");
				}
				break;

			case "mod_btnGameLeave":
				if(Controller.MainGameMode == MainGameController.GameMode.Multiplayer && PlayerPrefs.GetInt("gameleave_enable", 1) == 1)
				{
					Debug.Log(Controller.Active);
					// The exit request is queued before the logic change. When the active step's
					// class is FillRoom or InvateToRoom, matched by full type name through
					// ToString, "key" is passed as an extra argument.
					Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
					if(Controller.Active.ToString() == "ru.evrevex.durak.FillRoom" || Controller.Active.ToString() == "ru.evrevex.durak.InvateToRoom")
					{
						Controller.SetActiveLogic("exitmultiplayer", "key");
					} else
					{
						Controller.SetActiveLogic("exitmultiplayer");
					}
				}
				break;

			case "mod_btnWhiteFlag":
				// The white flag reuses the game_restart dialog with its own text. Confirming it
				// therefore goes through mod_btnYesRestart, which in multiplayer queues the exit
				// request and leaves the room.
				if(Controller.MainGameMode == MainGameController.GameMode.Multiplayer && PlayerPrefs.GetInt("whiteflag_enable", 1) == 1)
				{
					PlayerPrefs.SetInt("gamepause_show", 1);
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "RestartGame", "ResumeGame", "MainMenu", "GamePauseBg");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_pause");
					ParentAdvanced.DoGlobalEvent(this, "on_disable_raycast_hands");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_restart", TextManager.GetString("white_flag_msg").ToUpper());
				}
				break;

			case "mod_btnGameResume":
				PlayerPrefs.SetInt("gamepause_show", 0);
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "RestartGame", "ResumeGame", "MainMenu", "GamePauseBg");
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_pause");
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_restart");
				break;

			case "mod_btnMainMenu":
				switch(Controller.MainGameMode)
				{
				case MainGameController.GameMode.Single:
					Controller.SetActiveLogic("exitgame");
					break;

				case MainGameController.GameMode.Multiplayer:
					Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
					Controller.SetActiveLogic("exitmultiplayer");
					break;
				}
				break;

			case "mod_message_show":
				// While cards_moving holds anything but "no", the RestartGame button is left
				// disabled when the dialog appears.
				if(PlayerPrefs.GetString("cards_moving", "no") == "no")
				{
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "RestartGame", "ResumeGame", "MainMenu", "GamePauseBg");
				} else
				{
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "ResumeGame", "MainMenu", "GamePauseBg");
				}
				break;

			case "mod_message_hide":
				ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
				break;

			case "mod_btnGameRestart":
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "RestartGame", "ResumeGame", "MainMenu", "GamePauseBg");
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_pause");
				ParentAdvanced.DoGlobalEvent(this, "on_disable_raycast_hands");
				ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_restart", TextManager.GetString("game_restart_msg").ToUpper());
				break;

			case "mod_btnYesRestart":
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_restart");
				switch(Controller.MainGameMode)
				{
				case MainGameController.GameMode.Single:
					// From here on, mod_btnGamePause does nothing for as long as this pref stays
					// 0.
					PlayerPrefs.SetInt("gamepause_enable", 0);
					ParentAdvanced.DoGlobalEvent(this, "on_show_interstitial");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "GamePauseButton");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "GameChatButton");
					ParentAdvanced.DoGlobalEvent(this, "on_deckinfo_hide");
					ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
					Controller.SetActiveLogic("restartgame", "key");
					break;

				case MainGameController.GameMode.Multiplayer:
					Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
					Controller.SetActiveLogic("exitmultiplayer");
					break;
				}
				break;

			case "mod_btnNoRestart":
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_restart");
				break;

			case "mod_btnGameChat":
				Controller.advancedChatController.OnBtnClick("chat_show");
				break;

			case "mod_server_disconnect":
				Debug.LogError(" mod_server_disconnect ");
				switch(Controller.MainGameMode)
				{
				case MainGameController.GameMode.Multiplayer:
					this.End("end_server_disconnect");
					break;

				case MainGameController.GameMode.MultiplayerLobby:
				case MainGameController.GameMode.Mail:
				case MainGameController.GameMode.Friends:
					// Only the first disconnect starts a reconnect, because startTryReconnect
					// blocks repeats until a successful socket_server_connect clears it. Modes not
					// listed here are ignored.
					if(!Controller.startTryReconnect)
					{
						ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", "multiplayer_lobby");
						Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
						Controller.startTryReconnect = true;
						
						this.End("end_server_disconnect");
					}
					break;
				}
				break;

			case "mod_try_reconnect":
				Debug.Log("mod_try_reconnect " + Controller.startTryReconnect);
				// Retries only while a reconnect is pending. In a mode not listed, the attempt is
				// dropped, both connecting indicators are hidden and the flag is cleared.
				if(Controller.startTryReconnect)
				{
					switch(Controller.MainGameMode)
					{
					case MainGameController.GameMode.Multiplayer:
						Controller.socketRequestQueue.Enqueue(new PhotonRoomConnectRequestCmd(this.Controller));
						break;
						
					case MainGameController.GameMode.MultiplayerLobby:
					case MainGameController.GameMode.Mail:
					case MainGameController.GameMode.Friends:
						Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
						break;

					default:
						ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_game");
						ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
						Controller.startTryReconnect = false;
						break;
					}
				}
				break;

			case "mod_send_message":
				if(Controller.MainGameMode == MainGameController.GameMode.Multiplayer)
				{
					// The payload in args[1] is an object array whose first element is an int
					// message number. Numbers up to 10 go through ChatMessageRequestCmd, and 11 or
					// more go through NewChatMessageRequestCmd.
					args = args[1] as object[];
					if((int)args[0] < 11)
					{
						Controller.socketRequestQueue.Enqueue(new ChatMessageRequestCmd((int)args[0]));
					} else
					{
						Controller.socketRequestQueue.Enqueue(new NewChatMessageRequestCmd((int)args[0]));
					}
				}
				break;

			case "mod_single_apparat_escape_button_clicked":
				// Escape toggles the dialog by calling Mod again with a single-element args: with
				// gamepause_show at 0 it runs the pause path, otherwise the resume path.
				if(PlayerPrefs.GetInt("gamepause_show", 0) == 0)
				{
					Mod("mod_btnGamePause");
				} else
				{
					Mod("mod_btnGameResume");
				}
				break;


			case "mod_chat_options_clicked":
				if(Controller.ChatActive)
				{
					Controller.ChatActive = false;
				} else
				{
					Controller.ChatActive = true;
				}
				break;

			case "mod_accept_game_invate":
				// Clears the friends-game flag and passes the invite data from args[1] on. From a
				// running game, the current game is left first with the "friends" tag; anywhere
				// else, the invite connect step starts directly.
				this.Controller.GAME_WITH_FRIENDS = false;
				Debug.Log("Controller.MainGameMode " + this.Controller.MainGameMode);
				switch(Controller.MainGameMode)
				{
				case MainGameController.GameMode.Multiplayer:
					Controller.SetActiveLogic("exitmultiplayer", "friends", args[1]);
					break;
				case MainGameController.GameMode.Single:
					Controller.SetActiveLogic("exitgame", "friends", args[1]);
					break;
				default:
					Controller.SetActiveLogic("gameconnectinvite", args[1]);
					break;
				}
				
				break;

			case "mod_btnSpecialAbilitiesPanel":
			case "mod_btnGameInfoPanel":
				ParentAdvanced.DoGlobalEvent(this, "on_hide_chat_scroll_view");
				break;

			default:
				break;
			}
		}

		public override void Socket(params object[] args)
		{
			string action = (string)args[0];
			switch(action)
			{
			case "socket_main_connect":
				Controller.socketRequestQueue.Enqueue(new ServerConnectRequestCmd(Controller));
				break;

			case "socket_server_connect":
				args = args[1] as object[];
				// args[1] holds the result with a success bool first, and a failed connect changes
				// nothing.
				if((bool)args[0])
				{
					Controller.startTryReconnect = false;
					ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_game");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
					switch(Controller.MainGameMode)
					{
					case MainGameController.GameMode.Multiplayer :
					{
						// After connecting during a multiplayer game, the four step command queues
						// are emptied, so commands queued before the connection are dropped.
						Controller.beginStepCommands.Clear();
						Controller.attackStepCommands.Clear();
						Controller.defenseStepCommands.Clear();
						Controller.resultsStepCommands.Clear();
						break;
					}

					default :
					{
						this.End("end_server_connect");
						break;
					}
					}
				} else
				{

				}
				break;

			case "socket_player_info":
				args = args[1] as object[];
				if((bool)args[0])
				{
					// The reply is a pipe-separated string whose third field is parsed as the
					// balance, so "a|b|500" gives 500. A non-numeric field makes Int32.Parse
					// throw.
					Controller.Balance = Int32.Parse(((string)args[1]).Split('|')[2]);
				}
				break;
			default:
				break;
			}
		}

		public override void Response(params object[] args)
		{
			string action = (string)args[0];
			switch(action)
			{
			// Error replies are only logged, and only response_jsonrpc data reaches AnalysisData.
			case "response_jsonrpc_error":
				Debug.Log("response_jsonrpc_error");
				break;

			case "response_jsonrpc_rpcerror":
				Debug.Log("response_jsonrpc_rpcerror");
				break;

			case "response_jsonrpc":
				AnalysisData((JsonData)args[1]);
				break;

			default:
				break;
			}
		}

		private void AnalysisData(JsonData data)
		{
			// Only "init" replies are handled. With status OK, the balance, user name and ticket
			// count are read, and ERR is only logged.
			string cmd = (string)data["cmd"];
			if(cmd == "init")
			{
				string status = (string)data["status"];
				if( status == "OK")
				{
					Controller.Balance = (int)data["balance"];
					Controller.UserName = (string)data["username"];
					Controller.Tickets = (int)data["s_balance"];

					if( (bool)data["daily_bonus"])
						Controller.socketNewEventQueue.Enqueue(new CheckDailyBonus("127|1|0|" + (int)data["daily_bonus_level"]));

					if( (bool)data["new_medals"])
					{
						string medalsRecieved = String.Empty;
						// Joins the medal ids with commas and drops the trailing comma, so medals
						// 3 and 7 give "3,7". The Substring call expects at least one medal
						// whenever new_medals is true.
						for(int i = 0; i < data["medals"].Count; i++)
						{
							medalsRecieved += (int)data["medals"][i] + ",";
						}
							
						Controller.socketNewEventQueue.Enqueue(new CheckDailyBonus("127|1|1|" + (int)data["medals_reward"] + "|" + medalsRecieved.Substring(0, medalsRecieved.Length - 1) + "|" + (int)data["medal_score"]));
					}

					// Queued on every OK init, whether or not the bonus or medal events above were
					// queued.
					Controller.socketNewEventQueue.Enqueue(new CheckDailyBonus("127|1|2|" + (int)data["new_mail"]));
				}
				else if(status == "ERR")
				{
					Debug.Log("Lobby Info ERRRR");
				}
			}
		}
	}
}
