/*
 * Handles the ready check before a multiplayer game starts. On entry with arguments, it starts
 * ready timers for all seats, shows the ready button and requests online statistics; without
 * arguments, it only resumes polling the controller's queues. While the player has not pressed
 * ready, OnUpdate repeats the "press ready" hint every two seconds. On each update it takes at
 * most one command from the new-player queue and one from the begin-step queue. A begin-step
 * command stops polling and hands over to "drawmultiplayer", while player joins or leaves hand
 * over to "invatetoroom" or "fillroom". Timeouts and a refused ready leave the room, and a server
 * disconnect moves to "syncstartmultiplayer".
 */
using UnityEngine;
using ru.evrevex.api;

namespace ru.evrevex.durak
{
    public class ReadyPlayers : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// While true, OnUpdate reads the controller's response queues. It is cleared once
        /// BEGIN_STEP arrives, so no further commands are taken after that.
        /// </summary>
        bool responseQueueUpdate;
        /// <summary>
        /// True while the local player has not pressed ready. It drives the repeating "press_ready"
        /// hint.
        /// </summary>
        bool waitingPressReady;

        public override void OnEnter(params  object[] args)
        {
            Debug.Log("READY PLAYERS " + args.Length);
            // Resets the hint timer on every entry.
            dff = 0;
            if (args.Length > 0)
            {
                GetPlayerInfo();
                this.waitingPressReady = true;
                this.Controller.socketRequestQueue.Enqueue(new GetOnlineStatRequestCmd());
            }
            else
            {

                this.waitingPressReady = false;
            }
            this.responseQueueUpdate = true;
            

        }

        public override void End(params  object[] args)
        {


            switch ((string)args[0])
            {

                case "end_time_is_over":
                    {
                        args = args[1] as object[];
                        Debug.Log("ready end_time_is_over");
                        // Only the local player's own timeout ends the session. Timeouts reported
                        // for other seats are ignored here.
                        if ((int)args[0] == this.Controller.HumanPlayerIndex)
                        {
                            this.Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
                            this.Controller.SetActiveLogic("exitmultiplayer");
                        }
                         
                        break;
                    }
                case "end_server_disconnect":
				
                    {
                        Debug.LogError(" Ready Players STEP SERVER DISCONNECT");
                        // Passes "readyplayers" as the argument to the resync logic.
                        this.Controller.SetActiveLogic("syncstartmultiplayer", new object[] { "readyplayers" });
                        break;
                    }

                case "end_ready_player"://END READY PLAYER
                    {
                        args = args[1] as object[];
                        Debug.Log("end_ready_player " + (bool)args[0]);
                        // A false flag means the ready request was refused, so the player leaves
                        // the room.
                        if (!(bool)args[0])
                        {
                            
                            this.Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
                            this.Controller.SetActiveLogic("exitmultiplayer");
                        }
                        break;
                    }

            }
        }
        public override void Btn(params  object[] args)
        {
            switch ((string)args[0])
            {
                case "btn_ActionButton":
                    {
                        // Stops the hint and the local timer and hides the button before queueing
                        // the ready command, so the button is gone after one press.
                        this.waitingPressReady = false;
                        ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[] { this.Controller.HumanPlayerIndex });
                        ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[] { "ActionButton" });
                        this.Controller.socketRequestQueue.Enqueue(new PlayerReadyCmd());


                        break;
                    }

            }

        }

        #region Loop

        /// <summary>
        /// Seconds since the last hint. OnUpdate adds args[0] to it as elapsed time.
        /// </summary>
        float dff = 0;
        public override void OnUpdate(params  object[] args)
        {
            if (this.waitingPressReady)
            {
                this.dff += (float)args[0];
                // With 0.5 added per call, for example, the fifth call reaches 2.5 and shows the
                // hint, and the count restarts at zero.
                if (dff > 2)
                {
                    dff = 0;
                    ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[] { this.Controller.HumanPlayerIndex, "press_ready", 1});
                }
            }

            if (this.responseQueueUpdate)
            {


                // Only one command is taken per update, so a burst of messages is handled over
                // several updates.
                if (this.Controller.socketNewPlayerConnectQueue.Count > 0)
                {
                    IResponseCmd cmd = this.Controller.socketNewPlayerConnectQueue.Dequeue();
                    switch (cmd.Cmd)
                    {

                        // Commands 56, 57 and 60 are matched by number. 56 passes its body to the
                        // player statistics display, 57 starts the ready check as on entry, and 60
                        // updates the ready states.
                        case 56:
                            {
                                ParentAdvanced.DoGlobalEvent(this, "on_set_players_stat_info", new object[] { cmd.Body });
						
                                break;
                            }
                        case 57:
                            {
                                GetPlayerInfo();
                                this.waitingPressReady = true;
                                break;
                            }
                        case 60:
                            {


                                PlayerReadyInfo(cmd);

                                break;
                            }

                        // Joins and leaves pass the command itself to the next logic block as its
                        // argument.
                        case ProtocolCmd.NEW_PLAYER_CONNECT:
                        case ProtocolCmd.PLAYER_LEAVE:
                            {
                                
                                if (this.Controller.GAME_WITH_FRIENDS)
                                {
                                    this.Controller.SetActiveLogic("invatetoroom", new object[] { cmd });
                                }
                                else
                                {
                                    this.Controller.SetActiveLogic("fillroom", new object[] { cmd });
                                }
                                break;
                            }
                    }
                }


                // Also checked on every polling update, after the new-player queue.
                if (this.Controller.beginStepCommands.Count() > 0)
                {

                    IResponseCmd cmd = this.Controller.beginStepCommands.Get();
				

				
                    switch (cmd.Cmd)
                    {

                        case ProtocolCmd.BEGIN_STEP:
                            {
					
                                this.responseQueueUpdate = false;
                                GetInitCommand(cmd);
                                break;
                            }


                    }

                
                
                }

            }
        }

        #endregion
        /// <summary>
        /// The ready info is a comma list of "index_state" pairs, for example "0_1,1_0", meaning
        /// seat 0 is ready and seat 1 is not. Other seats marked 1 get their timer stopped and a
        /// ready bubble. The local seat is skipped here; its timer is stopped when the local player
        /// presses ready in Btn.
        /// </summary>
        void PlayerReadyInfo(IResponseCmd cmd)
        {

            Debug.Log("->> "+((PlayersReadyInfo)cmd).GetReadyInfo());
            string[] infoReady = ((PlayersReadyInfo)cmd).GetReadyInfo().Split(',');
            for (int i = 0; i < infoReady.Length; i++)
            {
                int index = int.Parse(infoReady[i].Split('_')[0]);
                int ready = int.Parse(infoReady[i].Split('_')[1]);
                Debug.Log("INDEX = " + index + " STATE = " + ready);
                if (index != this.Controller.HumanPlayerIndex)
                {
                    if (ready == 1)
                    {

                        ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[] { index });
                        ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[] { index, "show_ready",1});
                    }
                }
                // Sent inside the loop, once per pair, with the same count each time, for example
                // "PLAYERS 2/3".
                ParentAdvanced.DoGlobalEvent(this, "on_refresh_waiting_players", new object[] { TextManager.GetString("PLAYERS ") + ((PlayersReadyInfo)cmd).GetCountPlayerReady() + "/" + this.Controller.CountPlayers });
		
            }



        }




        /// <summary>
        /// For every seat from 0 to CountPlayers minus 1, stops the current timer and starts a
        /// ready timer. It then shows the waiting panel at 0 of CountPlayers, the local hint and
        /// the green ready button.
        /// </summary>
        void GetPlayerInfo()
        {
            for (int i = 0; i < this.Controller.CountPlayers; i++)
            {
                ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[] { i });
                ParentAdvanced.DoGlobalEvent(this, "on_start_ready_timer", new object[] { i ,"attack"});
            }
            ParentAdvanced.DoGlobalEvent(this, "on_show_waiting_players", new object[] { TextManager.GetString("PLAYERS ") + "0/" + this.Controller.CountPlayers , TextManager.GetString("waiting_players_mes2")});
            ParentAdvanced.DoGlobalEvent(this, "on_show_chat_msg", new object[] { this.Controller.HumanPlayerIndex, "press_ready", 1});
            ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[] { "ActionButton_READY_GREEN" });

        }
        void GetInitCommand(IResponseCmd cmd)
        {
            // Logs an analytics event labelled with the bet amount for the chosen bet index.
            MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Sink").SetEventAction("Enter game "+StaticHelpers.MainGameBets[Controller.GameBetCount]).SetEventLabel("Game").SetEventValue(StaticHelpers.MainGameBets[Controller.GameBetCount]));
            // The cast throws if the command is not a BeginStep.
            this.Controller.beginStepCmd = (BeginStep)cmd;
            ParentAdvanced.DoGlobalEvent(this, "on_hide_waiting_players");
            ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[] { "GameLeaveButton" });
            ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[] { "WhiteFlagButton" });
            ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_a", new object[] { false });
            ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info", new object[] { false });
            ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_b", new object[] { false });

            this.Controller.SetActiveLogic("drawmultiplayer");
        }
        /// <summary>
        /// Stops every seat's timer on exit, however the block is left.
        /// </summary>
        public override void OnExit(params  object[] args)
        {
            for (int i = 0; i < this.Controller.CountPlayers; i++)
            {
                ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[] { i });
            }
        }

    }
}
