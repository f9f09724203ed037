/*
 * Joins a multiplayer room. On entry it shows a loader and queues one connect request, chosen by
 * the arguments and the pincode. A main or room connect result hides the loader. On success it
 * closes the lobby canvases and moves to "initmultiplayer"; on failure it goes back to
 * "multiplayer". The first server disconnect queues a main connect attempt, tracked by isJoining,
 * and a second one gives up. End handles command errors, the escape button and failed room
 * reconnects, and each of these ends in "multiplayer".
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class RoomConnectMultiplayerBlock : DurakUnityLogicAdvanced
	{
        /// <summary>
        /// Guards the single reconnect attempt. It is cleared on every entry, so each visit allows
        /// one retry.
        /// </summary>
        bool isJoining;
    	public override void OnEnter (params object[] args)
        {
            isJoining = false;
            Controller.MainGameMode = MainGameController.GameMode.RoomConnect;
        	ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", new object[]{true});
        	Debug.Log("this.Controller.startTryReconnect " + Controller.startTryReconnect);
			// With no arguments, a non-empty pincode selects the private room request and an empty
			// one selects the public request, with the human at index 0. Any argument selects the
			// Photon request and sets the human index to -1.
			if(args.Length == 0)
            {
            	Controller.HumanMultiplayerIndex = 0;

                if (Controller.Pincode.Length > 0)
                {
                    Controller.socketRequestQueue.Enqueue(new PrivateRoomConnectRequestCmd(Controller));
                }
                else
                {
                    Controller.socketRequestQueue.Enqueue(new RoomConnectRequestCmd(Controller));
                }
            }
            else
            {
				Controller.HumanMultiplayerIndex = -1;
				Controller.socketRequestQueue.Enqueue(new PhotonRoomConnectRequestCmd(Controller));
            }
        }

        public override void Socket(params object[] args)
        {
            switch ((string)args[0])
			{
                case "socket_main_connect":
				case "socket_room_connect":
					// The payload is a nested object array, and its first element is the success
					// flag.
					args=(object[])args[1];
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", new object[]{false});
					if ((bool)args[0])
					{
						// StartMultiplayer reads this flag to choose between
						// "syncstartmultiplayer" and its normal path, so it is cleared once the
						// connection succeeds.
						Controller.startTryReconnect = false;
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "multiplayer" });
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "configurator" });
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { MainSettings.CURRENT_CANVAS });
						Controller.SetActiveLogic("initmultiplayer");
					}
					else
					{
						Debug.LogError("CONNECT ROOM FAILED!");
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { MainSettings.CURRENT_CANVAS });
						Controller.SetActiveLogic("multiplayer");
					}
					break;
			}
        }

        public override void Mod(params object[] args)
        {
        	Debug.Log(" MOD ROOM CONNECT MULTIPLAYER BLOCK");
            switch ((string)args[0])
			{
				case "mod_server_disconnect":
					Debug.LogError(" mod_server_disconnect ");
                    // On the first disconnect the reconnect flag is set and a main connect is
                    // queued; its result comes back as "socket_main_connect" in Socket. A
                    // disconnect that arrives while that attempt is pending returns to
                    // "multiplayer".
                    if (!isJoining)
                    {
                        Controller.startTryReconnect = true;
                        isJoining = true;
                        Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(Controller));
                    }
                    else
                    {
                        Debug.LogError("CONNECT ROOM FAILED!");
                        Controller.SetActiveLogic("multiplayer");
                    }
					break;
			}
        }

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				case "end_error_cmd":
					Debug.LogError("CONNECT ROOM FAILED!");
					Controller.SetActiveLogic("multiplayer");
					break;
				case "end_button_clicked":
					args=(object[])args[1];
					switch ((string)args[0])
					{
						case "escape":
							Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
							ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "multiplayer" });
							Controller.SetActiveLogic("multiplayer");
							break;
					}
					break;
				case "end_room_reconnect":
					// The payload carries a success flag at index 0 and a string code at index 1;
					// the code selects the alert text.
					args = args[1] as object[];
					if (!(bool)args[0])
					{
						ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", new object[]{false});
						Debug.LogError("CONNECT ROOM FAILED!");
						Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { MainSettings.CURRENT_CANVAS });
						// Codes "0", "1" and "2" each show their own alert. Any other code shows
						// no message, but the block still leaves the room and returns to
						// "multiplayer".
						switch ((string)args[1])
						{
							case "0":
								ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", 
									new object[] { "system_alert", TextManager.GetString("system_alert_room_connect_0") });
								break;
							case "1":
								ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", 
									new object[] { "system_alert", TextManager.GetString("system_alert_room_connect_1") });
								break;
							case "2":
								ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", 
									new object[] { "system_alert", TextManager.GetString("system_alert_room_connect_2") });
								break;
						}
						Controller.SetActiveLogic("multiplayer");
					}
					break;
			}
		}
	}
}
