/*
 * Lets the player set up a game with friends. It pushes the controller's current game type, card
 * count, player count, bet and throw-in choice to the configurator canvas, and writes each change
 * the canvas reports back into the controller. When the canvas becomes active, End sets UI mode 3,
 * runs Start and queues a main socket connection, and Socket hides the connecting indicators on
 * success. Pressing play checks the balance against the chosen bet and either queues a create-game
 * request or opens the fast-buy logic. A successful "socket_game_select" stores the room and host
 * data and moves to "roomconnect"; a failed one, like escape, leaves the room and returns to the
 * lobby block.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class MultiplayerFreindsConfigBlock : DurakUnityLogicAdvanced
    {
		
        /// <summary>
        /// Name of the logic to return to on escape or when room creation fails.
        /// </summary>
        string nameBlock = "lobby";

        public override void OnEnter(params  object[] args)
        {
            this.Controller.MainGameMode = MainGameController.GameMode.MultiplayerLobby;
            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", new object[] { "configurator" });
        }

        void Start()
        {
            Debug.Log("Start Gonfig");
            // Clears any earlier pincode and marks the session as a friends game. ReadyPlayers
            // reads GAME_WITH_FRIENDS to choose "invatetoroom" over "fillroom".
            this.Controller.Pincode = string.Empty;
            this.Controller.GAME_WITH_FRIENDS = true;
            ParentAdvanced.DoGlobalEvent(this, "on_set_create_game_btn", new object[] { true });
            ParentAdvanced.DoGlobalEvent(this, "on_set_game_mode", new object[] { true, true });
            ParentAdvanced.DoGlobalEvent(this, "on_set_game_type", new object[] { this.Controller.SingleGameType});
            ParentAdvanced.DoGlobalEvent(this, "on_set_count_cards", new object[] { this.Controller.SingleCardCount });
            ParentAdvanced.DoGlobalEvent(this, "on_set_count_palyers", new object[] { this.Controller.CountPlayers });
            ParentAdvanced.DoGlobalEvent(this, "on_set_count_bet", new object[] { this.Controller.GameBetCount });
            // Throw-in option 0 on the canvas means all players may throw in, and 1 means they may
            // not. The end_set_throwin_mode case maps the indexes back the same way.
            if (this.Controller.AllPlayersThrowIn)
                ParentAdvanced.DoGlobalEvent(this, "on_set_throwin_mode", new object[] { 0 });
            else
                ParentAdvanced.DoGlobalEvent(this, "on_set_throwin_mode", new object[] { 1 });


        }

        public override void End(params  object[] args)
        {
            switch ((string)args[0])
            {

                case "end_canvas_activated":
                    {
                        ParentAdvanced.DoGlobalEvent(this, "on_set_ui_mode", new object[] { 3 });
                        this.Start();
                        // The connection is requested after Start has filled the canvas.
                        this.SocketMainConnect();
                        break;
                    }
                case "end_set_game_type":
                    {
                        // Each end_set_* event carries its value as the first item of the inner
                        // array in args[1].
                        args = (object[])args[1];
                        // The index is cast straight to the GameType enum, so the canvas order
                        // must match the enum order.
                        this.Controller.SingleGameType = (ru.evrevex.durak.MainGameController.GameType)((int)args[0]);
						
                        break;
                    }
                case "end_set_count_cards":
                    {
                        args = (object[])args[1];
                        int num = (int)args[0];
                        // Maps the index to a deck size: 0 to 36, 1 to 52 and 2 to 54. Any other
                        // index leaves SingleCardCount unchanged.
                        switch (num)
                        {
                            case 0:
                                {
                                    this.Controller.SingleCardCount = 36;
                                    break;
                                }
                            case 1:
                                {
                                    this.Controller.SingleCardCount = 52;
                                    break;
                                }
                            case 2:
                                {
                                    this.Controller.SingleCardCount = 54;
                                    break;
                                }
                        }
				
                        break;
                    }
                case "end_set_count_players":
                    {
                        args = (object[])args[1];
                        Debug.LogError((int)args[0]);
                        int num = (int)args[0];
                        // Maps the index to a player count: 0 to 2, 1 to 3 and 2 to 4. Any other
                        // index leaves CountPlayers unchanged.
                        switch (num)
                        {
                            case 0:
                                {
                                    this.Controller.CountPlayers = 2;
                                    break;
                                }
                            case 1:
                                {
                                    this.Controller.CountPlayers = 3;
                                    break;
                                }
                            case 2:
                                {
                                    this.Controller.CountPlayers = 4;
                                    break;
                                }
                        }
                        break;
                    }
                case "end_set_count_bet":
                    {
                        args = (object[])args[1];
                        Debug.Log(" END SET COUNT BET ="+(int)args[0]);
                        // The bet is stored as an index, not an amount. StaticHelpers.MainGameBets
                        // turns it into the amount when play is pressed.
                        this.Controller.GameBetCount = (int)args[0];
                        break;
                    }
                case "end_set_throwin_mode":
                    {
                        args = (object[])args[1];
                        Debug.Log((int)args[0]);
                        int num = (int)args[0];
                        switch (num)
                        {
                            case 0:
                                {
                                    this.Controller.AllPlayersThrowIn = true;
                                    break;
                                }
                            case 1:
                                {
                                    this.Controller.AllPlayersThrowIn = false;
                                    break;
                                }
                        }
                        break;
                    }
                case "end_button_clicked":
                    {
                        args = (object[])args[1];

                        switch ((string)args[0])
                        {

                            case "play":
                                {
                                    // The create button is turned off first so the player cannot
                                    // press it again while this request is handled.
                                    ParentAdvanced.DoGlobalEvent(this, "on_set_create_game_btn", new object[] { false });
                                    // The balance must reach the amount for the chosen bet index.
                                    // Otherwise "appfastbuy" receives that amount as a float, with
                                    // "multiplayer" as its second argument.
                                    if (this.Controller.Balance >= StaticHelpers.MainGameBets[this.Controller.GameBetCount])
                                    {
                                        ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", new object[] { true });
                                        this.Controller.socketRequestQueue.Enqueue(new CreateGameRequestCmd(this.Controller));
                                    }
                                    else
                                    {
                                        ParentAdvanced.SetActiveLogic("appfastbuy", new object[] { (float)StaticHelpers.MainGameBets[this.Controller.GameBetCount], "multiplayer" });
                                    }
				
                                    break;
                                }
                            case "escape":
                                {
                                    // An exit-room request is queued before the canvas is hidden
                                    // and the lobby logic takes over.
                                    this.Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "configurator" });
                                    this.Controller.SetActiveLogic(nameBlock);
                                    break;
                                }

                        }
                        break;
                    }
            }



        }

        void SocketMainConnect()
        {
            ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", new object[] { "multiplayer_lobby" });
            this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));

        }
        /// <summary>
        /// Socket results arrive with a name in args[0] and an inner array in args[1] whose first
        /// item is a success flag.
        /// </summary>
        public override void Socket(params object[] args)
        {
            switch ((string)args[0])
            {
                case "socket_main_connect":
                case "socket_server_connect":
                    {
                        // This uses as, so a non-array args[1] becomes null and the next line
                        // throws.
                        args = (args[1] as object[]);
                        if ((bool)args[0])
                        {
                            this.Controller.startTryReconnect = false;
                            // Both connecting indicators are hidden, whichever one is showing. A
                            // failed connection changes nothing here.
                            ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[] { "multiplayer_game" });
                            ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[] { "multiplayer_lobby" });
                            
                        }
					
			
                        break;
                    }
                case "socket_game_select":
                    {
                        args = (object[])args[1];
                        if ((bool)args[0])
                        {
                            // On success, items 1 to 3 of the inner array hold the room id, host
                            // address and host name. They are stored before "roomconnect" becomes
                            // active.
                            this.Controller.RoomUuid = (string)args[1];
                            this.Controller.PhotonGameHostAddress = (string)args[2];
                            this.Controller.PhotonGameHostName = (string)args[3];
                            ParentAdvanced.SetActiveLogic("roomconnect");
                        }
                        else
                        {
                            Debug.LogError("CREATE ROOM FAILED!");
                            this.Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
                            ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "configurator" });
                            this.Controller.SetActiveLogic(nameBlock);
                        }
				

                        break;
                    }

            }

        }

    }
}
