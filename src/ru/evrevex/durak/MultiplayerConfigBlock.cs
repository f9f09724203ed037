/*
 * Configures a multiplayer game before creation. Entry records which logic to return to and shows
 * the "configurator" canvas. On canvas activation the block clears the pincode and pushes the
 * current Controller settings to the UI. End turns UI choices into Controller settings and handles
 * the pinpad password. "play" queues a CreateGameRequestCmd when the balance covers the bet, or
 * otherwise opens "appfastbuy" with the bet amount. Socket takes the create reply: success stores
 * the room and host and moves to "roomconnect", failure leaves the room and returns to the lobby.
 */
namespace ru.evrevex.durak {
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SocialPlatforms;
    using LitJson;
    using ru.evrevex.logic;
    using ru.evrevex.utils;
    using System;

    public class MultiplayerConfigBlock : DurakUnityLogicAdvanced {
		/// <summary>
		/// Logic to return to on "escape". It starts as "lobby" and OnEnter replaces it with
		/// args[0].
		/// </summary>
		string nameBlock = "lobby";
		
		public MultiplayerConfigBlock() : base() {}
	
		public override void OnEnter(params object[] args) {
			Debug.Log("Configurator!");
			nameBlock = (string)args[0];
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "configurator");
		}
		
		/// <summary>
		/// Runs on each canvas activation, so the pincode is cleared every time. The throw-in flag
		/// goes out as 0 for true and 1 for false, the same mapping "end_set_throwin_mode" reads
		/// back.
		/// </summary>
		void Start() {
			Debug.Log("Start Gonfig");
			Controller.Pincode = string.Empty;
			ParentAdvanced.DoGlobalEvent(this, "on_set_create_game_btn", true);
			ParentAdvanced.DoGlobalEvent(this, "on_set_game_mode", true, true);
			ParentAdvanced.DoGlobalEvent(this, "on_set_game_type", Controller.SingleGameType);
			ParentAdvanced.DoGlobalEvent(this, "on_set_count_cards", Controller.SingleCardCount);
			ParentAdvanced.DoGlobalEvent(this, "on_set_count_palyers", Controller.CountPlayers);
			ParentAdvanced.DoGlobalEvent(this, "on_set_count_bet", Controller.GameBetCount);
			if (Controller.AllPlayersThrowIn) {
				ParentAdvanced.DoGlobalEvent(this, "on_set_throwin_mode", 0);
			} else {
				ParentAdvanced.DoGlobalEvent(this, "on_set_throwin_mode", 1);
			}
		}
		
		public override void End(params object[] args) {
			switch ((string)args[0]) {
				case "end_canvas_activated":
					ParentAdvanced.DoGlobalEvent(this, "on_set_ui_mode", 1);
					Start();
					break;
				case "end_pinpad_activated":
					Debug.Log("end_pinpad_activated");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "pinpad", TextManager.GetString("ENTER PASSWORD").ToUpper());
					break;
				case "end_set_game_type":
					args = (object[])args[1];
					Controller.SingleGameType = (MainGameController.GameType)((int)args[0]);
					break;
				case "end_set_count_cards":
					args = (object[])args[1];
					// Picker index 0, 1 or 2 gives 36, 52 or 54 cards. Other indices leave the
					// count unchanged.
					switch ((int)args[0]) {
						case 0:
							Controller.SingleCardCount = 36;
							break;
						case 1:
							Controller.SingleCardCount = 52;
							break;
						case 2:
							Controller.SingleCardCount = 54;
							break;
					}
					break;
				case "end_set_count_players":
					args = (object[])args[1];
					Debug.LogError((int)args[0]);
					// The index maps to index plus two players, so 0 gives 2 and 2 gives 4. Other
					// indices are ignored.
					switch ((int)args[0]) {
						case 0:
							Controller.CountPlayers = 2;
							break;
						case 1:
							Controller.CountPlayers = 3;
							break;
						case 2:
							Controller.CountPlayers = 4;
							break;
					}
					break;
				case "end_set_count_bet":
					args = (object[])args[1];
					Debug.Log(" END SET COUNT BET =" + (int)args[0]);
					// Stored as an index into StaticHelpers.MainGameBets, which "play" uses to
					// price the game.
					Controller.GameBetCount = (int)args[0];
					break;
				case "end_set_throwin_mode":
					args = (object[])args[1];
					Debug.Log((int)args[0]);
					switch ((int)args[0]) {
						case 0:
							Controller.AllPlayersThrowIn = true;
							break;
						case 1:
							Controller.AllPlayersThrowIn = false;
							break;
					}
					break;
				case "end_button_clicked":
					args = (object[])args[1];
					switch ((string)args[0]) {
						case "play":
							ParentAdvanced.DoGlobalEvent(this, "on_set_create_game_btn", false);
							// The create button is disabled in both branches. For example, with a
							// bet of 100 and a balance of 80, "appfastbuy" opens with 100f and
							// "multiplayer".
							if (Controller.Balance >= StaticHelpers.MainGameBets[Controller.GameBetCount]) {
								ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", true);
								Controller.socketRequestQueue.Enqueue(new CreateGameRequestCmd(Controller));
							} else {
								ParentAdvanced.SetActiveLogic("appfastbuy", (float)StaticHelpers.MainGameBets[Controller.GameBetCount], "multiplayer");
							}
							break;
						case "escape":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "pinpad");
							ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "configurator");
							Controller.SetActiveLogic(nameBlock);
							break;
						case "pinpad_show":
							// Acts as a toggle: a set pincode is cleared without showing the
							// pinpad, and an empty one opens it.
							if (Controller.Pincode.Length > 0) {
								Controller.Pincode = string.Empty;
							} else {
								ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "pinpad");
							}
							break;
						case "pinpad_hide":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "pinpad");
							break;
						case "pinpad_ok":						
							Debug.Log((string)args[1]);
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "pinpad");
							// The entered password, args[1], becomes the pincode.
							Controller.Pincode = (string)args[1];
							break;
					}
					break;
				case "end_message_hide":
					ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "pinpad");
					break;
			}
		}
		
		/// <summary>
		/// The "socket_game_select" payload is [bool ok, room uuid, host address, host name].
		/// </summary>
		public override void Socket(params object[] args) {
			switch ((string)args[0]) {
				case "socket_game_select":
					args = (object[])args[1];
					if ((bool)args[0]) {
						Controller.RoomUuid = (string)args[1];
						Controller.PhotonGameHostAddress = (string)args[2];
						Controller.PhotonGameHostName = (string)args[3];
						ParentAdvanced.SetActiveLogic("roomconnect");
					} else {
						Debug.LogError("CREATE ROOM FAILED!");
						Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "configurator");
						Controller.SetActiveLogic("lobby");
					}
					break;	
			}
		}
	}
}
