/*
 * Runs the main menu. On entry it shows the lobby canvas. Once the canvas reports it is active, it
 * applies any saved sign-in, connects the socket and sends the init request, then after a short
 * delay starts reading server events from Controller.socketNewEventQueue. Events are handled one
 * per frame: a daily bonus or a new-medals alert pauses further reading, while a mail count only
 * updates the badge. Button presses route to the other logics, clearing the socket queues before
 * the multiplayer modes and hiding the canvas when leaving the lobby screen.
 */
using UnityEngine;
using ru.evrevex.api;
using ru.evrevex.logic;
using System.Collections.Generic;

namespace ru.evrevex.durak{
    public class LobbyBlock : DurakUnityLogicAdvanced {
        /// <summary>
        /// Cleared after a daily bonus or medals event so no further events are read while that one
        /// is shown. Only OnEnter sets it again.
        /// </summary>
        bool eventQueueUpdate;
        /// <summary>
        /// True once the server has reported a daily bonus during this visit; it selects the
        /// animated bonus view over the quick one.
        /// </summary>
        bool timeToCollectDB;
        /// <summary>
        /// True when OnEnter received any argument. It makes the canvas-activated handler raise
        /// on_first_start_lobby.
        /// </summary>
        bool firstStart;
        /// <summary>
        /// Events stay queued until this becomes true, which happens after the delay that starts
        /// when the canvas is active.
        /// </summary>
        bool isLobbyShowed;
        bool isTimerOn;
        /// <summary>
        /// Accumulates the value OnUpdate receives while the delay timer runs.
        /// </summary>
        float df;

        public override void OnEnter(params object[] args) {
            MainSettings.GA.LogScreen("LOBBY");

            isLobbyShowed = false;
            isTimerOn = false;
            df = 0f;

            if (args.Length > 0) {
                firstStart = true;
            } else {
                firstStart = false;
            }

            Controller.MainGameMode = MainGameController.GameMode.Lobby;

            DoGlobalEvent("on_show_canvas", new object[] {"lobby"});
            timeToCollectDB = false;

            eventQueueUpdate = true;
        }

        public override void OnUpdate(params object[] args)
        {
            // All three conditions must hold. Events wait in the queue until the lobby is marked
            // shown and no earlier event has paused reading.
            if(Controller.socketNewEventQueue.Count > 0 && isLobbyShowed && eventQueueUpdate) {
                IResponseCmd cmd = Controller.socketNewEventQueue.Dequeue();
                Debug.Log(cmd.StepId);
                switch (cmd.StepId)
                {
                    //Daily bonus for player
                    case InitLobby.DAILY_BONUS:
                        eventQueueUpdate = false;
                        timeToCollectDB = true;
                        Controller.DailyBonusDay = ((CheckDailyBonus)cmd).GetDbDay();
                        Debug.Log(Controller.DailyBonusDay);
                        DoGlobalEvent("on_show_message", new object[]{"lobby_dailybonus", TextManager.GetString("COOL! TIME TO COLLECT YOUR DAILY BONUS!")});
                    break;

                    case InitLobby.ALERT_NEW_MEDALS:
                        eventQueueUpdate = false;
                        Controller.SetActiveLogic("medalsreward", cmd.Body);
                    break;

                    case InitLobby.NOTIFICATIONS:
                        // The mail count is the fourth '|'-separated field of the body. For
                        // example, "a|b|c|4" gives 4.
                        int countMails = int.Parse(cmd.Body.Split('|')[3]);
                        DoGlobalEvent("on_set_mail_notifications", new object[]{countMails});
                    break;
                }
            }

            if (isTimerOn) {
                df += (float)args[0];
                // The frame value is added on each update, and the lobby counts as shown once the
                // total passes 1.5, after which the timer stops.
                if (df > 1.5f) {
                    Debug.LogError(" IS LOBBY SHOWED ");
                    isTimerOn = false;
                    df = 0f;
                    isLobbyShowed = true;
                }
            }
        }

        private void SocketMainConnect() {
            // The socket controller is initialised before the init request is sent.
            DoGlobalEvent("on_socket_controller_init", new object [] {Controller});
            Request();
        }

        private void Request()
        {            
            // The init request carries the device, account, version and score data. acc_type is
            // sent as the numeric value of AuthType.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("cmd", "init");
            data.Add("uuid", Controller.DeviceId);
            data.Add("username", Controller.UserName);
            data.Add("version", Controller.Version);
            data.Add("score", Controller.OnlineScore);
            data.Add("acc_type", (int)Controller.AuthType);
            data.Add("acc_id", Controller.UserID);
            data.Add("ava_url", Controller.AvatarUrl);
            data.Add("device", Controller.DeviceModel);
            // Sends an empty string when the key has never been stored.
            data.Add("onesignal", PlayerPrefs.GetString("onesignal_userid", string.Empty));
            // Region is "ru" only for a Russian system language and "en" for every other language.
            string s_language = "en";
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                s_language = "ru";
            }
            data.Add("region", s_language);

            DoGlobalEvent("on_bellavik_request", new object[] { "lobby_info", data, "POST" });
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_canvas_activated":
                    // The saved sign-in is applied before connecting, so the init request below
                    // already uses its user id, name and avatar.
                    CheckRegistrationOnInitScene();
                    SocketMainConnect();
                    DoGlobalEvent("on_init_unibill", new object[]{Controller});
                    DoGlobalEvent("on_set_db_day", new object[]{Controller.DailyBonusDay});

                    if(firstStart) {
                        DoGlobalEvent("on_first_start_lobby");
                    }
                    // Starts the delay after which queued events begin to be handled.
                    isTimerOn = true;

                break;

                case "end_button_clicked":
                    args = (object[])args[1];
                    Debug.Log((string)args[0]);
                    switch ((string)args[0]) {
                        case "single_mode":
                            Controller.SetActiveLogic("createorcontinue");
                        break;

                        case "daily_bonus":
                            DoGlobalEvent("on_hide_message", new object[]{"lobby_dailybonus"});
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            // The animated view is used only when the server reported a bonus to
                            // collect since the last OnEnter.
                            if (timeToCollectDB) {
                                Controller.SetActiveLogic("dailybonus", new object[]{"anim", Controller.DailyBonusDay});
                            } else {
                                Controller.SetActiveLogic("dailybonus", new object[]{"fast", Controller.DailyBonusDay});
                            }
                        break;
                        
                        case "shop":
                            PlayerPrefs.SetString("save_shop_category", "main");
                            PlayerPrefs.Save();
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            Controller.SetActiveLogic("appshopinit");
                        break;

                        case "multiplayer":
                            Debug.Log(" MULTIPLAYER FILTER INFO "+ Controller.MultiplayerFilter);

                            // Without saved filters, the default filter string is restored. The
                            // edge values 0 and 8 match the first and last of its nine bet values.
                            if (!Controller.SaveFilters) {
                                string defaultFilter = "bets:25,50,100,250,500,1000,2500,5000,10000_players:2,3,4_cards:36,52,54_game:1,1_mode:1,1";
                                PlayerPrefs.SetInt("leftEdgeIndex", 0);
                                PlayerPrefs.SetInt("rightEdgeIndex", 8);
                                PlayerPrefs.Save();
                                Controller.MultiplayerFilter = defaultFilter;
                            }

                            // Both socket queues are emptied so the next logic starts with empty
                            // queues.
                            Controller.socketRequestQueue.Clear();
                            Controller.socketNewPlayerConnectQueue.Clear();
                            
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            Controller.SetActiveLogic("multiplayer");
                        break;
                        
                        case "play_with_friends":
                            Controller.socketRequestQueue.Clear();
                            Controller.socketNewPlayerConnectQueue.Clear();
                            
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            Controller.SetActiveLogic("gamewithfriendsconfig");
                        break;

                        case "profile":
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            Controller.SetActiveLogic("profile");
                        break;

                        // Options opens without hiding the lobby canvas.
                        case "options":
                            Controller.SetActiveLogic("options");
                        break;

                        case "mail":
                            DoGlobalEvent("on_hide_canvas", new object[] {"lobby"});
                            Controller.SetActiveLogic("mail");
                        break;

                        case "escape":
                            Application.Quit();
                        break;
                    }
                break;
            }
        }

        private void CheckRegistrationOnInitScene()
        {
            Debug.Log("CheckRegistrationOnInitScene");
            // "-1" marks an absent value, and all three keys must be present for the saved sign-in
            // to be used.
            string playerId = PlayerPrefs.GetString("vk_user_info_id", "-1");
            string playerName = PlayerPrefs.GetString("vk_user_info_name", "-1");
            string playerAva = PlayerPrefs.GetString("vk_user_info_ava", "-1");

            if ((playerId  == "-1") || (playerName == "-1") || (playerAva  == "-1"))
            {
                return;
            }

            Controller.UserID = playerId;
            Controller.UserName = playerName;
            Controller.AuthType = AuthType.VK;
            Controller.AvatarUrl = playerAva;
            DoGlobalEvent("on_download_profile_avatar", new object[]{Controller.AvatarUrl});

            // Resetting the keys to "-1" means the saved sign-in is applied only once.
            PlayerPrefs.SetString("vk_user_info_id", "-1");
            PlayerPrefs.SetString("vk_user_info_name", "-1");
            PlayerPrefs.SetString("vk_user_info_ava", "-1");
            PlayerPrefs.Save();
        }
    }
}
