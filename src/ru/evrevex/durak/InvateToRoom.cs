/*
 * Runs the waiting room for a game with friends. It shows free seats as invite slots, keeps the
 * friends list fresh and applies server messages about players joining or leaving until the room
 * is full. Join and leave commands arrive either as the entry argument or through
 * Controller.socketNewPlayerConnectQueue, which OnUpdate drains one per frame. Both routes lead to
 * NewPlayerConnect or PlayerLeave. avaUrlSave stores, per seat, the last player name already
 * applied, so repeated join lists do not re-announce the same player. When the server's count
 * reaches CountPlayers, the logic switches to "readyplayers".
 */
using UnityEngine;
using ru.evrevex.logic;
using System.Collections.Generic;
using ru.evrevex.api;

namespace ru.evrevex.durak{
    public class InvateToRoom : DurakUnityLogicAdvanced {
        /// <summary>
        /// Set at the end of OnEnter. While it is false, queued join and leave commands are not
        /// processed.
        /// </summary>
        bool responseQueueUpdate;
        /// <summary>
        /// Holds one entry per seat, sized to CountPlayers on entry. Each entry is the last player
        /// name applied to that seat, or an empty string for a free seat.
        /// </summary>
        List<string> avaUrlSave;
        /// <summary>
        /// Time accumulated from the value OnUpdate receives, used for the periodic friends
        /// refresh.
        /// </summary>
        float df;
        /// <summary>
        /// Becomes true once a friends list has loaded, which enables the periodic refresh in
        /// OnUpdate.
        /// </summary>
        bool isResponsing;

        public override void OnEnter(params object[] args)
        {
            // A new friends controller is made on the first entry (no arguments) or when none
            // exists. Re-entries that carry a command keep the existing controller.
            if(args.Length == 0 || Controller.friendsController == null) {
                Controller.friendsController = new GameFriendsListController(Controller);
                DoGlobalEvent("on_init_game_friends_list", new object[]{Controller.friendsController, "game_list"});
            }

            df = 0f;
            isResponsing = false;

            Controller.friendsController.GetFriendsRequest();

            DoGlobalEvent("on_hand_set_coins_up", new object[]{false});
            DoGlobalEvent("on_show_durak", new object[]{Controller.DurakMultiplayerIndex});
            DoGlobalEvent("on_buttons_hide", new object[]{"ActionButton"});

            DoGlobalEvent("on_set_players_stat_info", new object[]{string.Empty});
            
            // The hand buttons controller is rebuilt on every entry and sized by CountPlayers.
            Controller.playerHandButtonsController = new PlayerHandButtonsController(Controller, Controller.CountPlayers);
            DoGlobalEvent("on_phb_view_init", new object[]{Controller.playerHandButtonsController});
            // The initial count text shows 1 of CountPlayers. NewPlayerConnect and PlayerLeave
            // later replace it with the server's count.
            DoGlobalEvent("on_show_waiting_players", new object[]{TextManager.GetString("PLAYERS ") + "1/" + Controller.CountPlayers, TextManager.GetString("TAP ON THE PLAYER'S HAND TO INVITE YOUR FRIEND TO PLAY")});

            // When entered with a command, the saved names are reset first, so every seat in that
            // command's list is treated as new.
            if(args.Length > 0) {
                switch (((IResponseCmd)args[0]).Cmd)
                {
                    case ProtocolCmd.NEW_PLAYER_CONNECT:
                        avaUrlSave = new List<string>();
                        for (int i = 0; i < Controller.CountPlayers; i++) {
                            avaUrlSave.Add(string.Empty);
                        }
                        NewPlayerConnect((IResponseCmd)args[0]);
                    break;

                    case ProtocolCmd.PLAYER_LEAVE:
                        avaUrlSave = new List<string>();
                        for (int i = 0; i < Controller.CountPlayers; i++) {
                            avaUrlSave.Add(string.Empty);
                        }
                        PlayerLeave((IResponseCmd)args[0]);
                    break;
                }
            } else { // first init
                // Seat 0 is skipped, and seats 1 to CountPlayers-1 get the invite placeholder. For
                // example, 4 players gives seats 1, 2 and 3.
                for (int i = 0; i < Controller.CountPlayers - 1; i++) {
                    DoGlobalEvent("on_hand_set_player_info", new object[] {i + 1, TextManager.GetString("INVITE FRIEND..."), "invate"});
                }
                avaUrlSave = new List<string>();
                for (int i = 0; i < Controller.CountPlayers; i++) {
                    avaUrlSave.Add(string.Empty);
                }
            }

            responseQueueUpdate = true;
        }

        public override void OnUpdate(params object[] args)
        {
            if(Controller.friendsController != null) {
                Controller.friendsController.OnUpdate((float)args[0]);
            }

            // Only one command is taken per frame, so a burst of joins is applied in order over
            // several frames.
            if(responseQueueUpdate && Controller.socketNewPlayerConnectQueue.Count > 0) {
                IResponseCmd cmd = Controller.socketNewPlayerConnectQueue.Dequeue();

                switch (cmd.Cmd)
                {
                    case ProtocolCmd.NEW_PLAYER_CONNECT:
                        NewPlayerConnect(cmd);
                    break;

                    case ProtocolCmd.PLAYER_LEAVE:
                        PlayerLeave(cmd);
                    break;
                }
            }

            // After a successful load, the list is re-requested each time the accumulated value
            // reaches 10, and the counter then restarts at zero.
            if (isResponsing) {
                df += (float)args[0];
                if (df >= 10) {
                    df = 0f;
                    Controller.friendsController.GetFriendsRequest();
                }
            }
        }

        public override void Btn(params object[] args)
        {
            switch ((string)args[0]) {
                case "btn_FriendsListHide":
                    Controller.friendsController.HideFriends();
                break;
            }
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_get_friends":
                    // The reply payload is a nested array: a success flag, then, on success, the
                    // data string passed to FillCollection.
                    args = (object[])args[1];
                    
                    if ((bool)args[0]) {
                        Controller.friendsController.FillCollection((string)args[1]);
                        isResponsing = true;
                    } else {
                        Debug.LogError("GET FRIENDS FAILED!");
                        // On failure the friends request is sent again at once.
                        Controller.friendsController.GetFriendsRequest();
                    }
                break;

                case "end_hand_area_clicked":
                    args = (object[])args[1];
                    // A click on a seat opens the friends list for that seat, unless an invite for
                    // it is already pending.
                    if (!Controller.friendsController.isRequesting((int)args[0])) {
                        Controller.friendsController.ShowFriends((int)args[0]);
                    }
                break;
                
                case "end_server_disconnect":
                    Debug.LogError(" FILL ROOM STEP SERVER DISCONNECT");
                    // On disconnect this logic switches to the start-sync logic and passes its own
                    // name.
                    Controller.SetActiveLogic("syncstartmultiplayer", new object[]{"invatetoroom"});
                break;

                case "end_friend_invite_cmd":
                    args = (object[])args[1];

                    if ((bool)args[0]) {
                        Debug.Log("Ok");
                    } else {
                        // A failed invite is handed back to the friends controller along with the
                        // string from the reply.
                        Controller.friendsController.CheckPlayerInvite((string)args[1]);
                    }
                break;
            }
        }

        private void NewPlayerConnect(IResponseCmd cmd)
        {
            // Every join message tells the client its own seat index.
            Controller.HumanMultiplayerIndex = ((NewPlayerConnect)cmd).MyIndex;

            DoGlobalEvent("on_refresh_waiting_players", new object[]{TextManager.GetString("PLAYERS ")+((NewPlayerConnect)cmd).CurrentCount + "/" + Controller.CountPlayers});

            Controller.friendsController.SetJoinFriend(((NewPlayerConnect)cmd).NewPlayerIndex);

            // Player info is a comma-separated list of entries in the form index::name::avatar.
            // For example, "2::p2::" gives seat 2 and name p2, and the avatar stays "default"
            // because the third field is empty.
            string[] playerData = ((NewPlayerConnect)cmd).GetNewPlayerInfo().Split(',');
            for (int i = 0; i < playerData.Length; i++)
            {
                Debug.Log(playerData[i]);

                int playerIndex = int.Parse(playerData[i].Split(new string[] {"::"}, System.StringSplitOptions.None)[0]);
                string playerName = playerData[i].Split(new string[] {"::"}, System.StringSplitOptions.None)[1];
                string playerAva = "default";
                // The seat equal to HumanPlayerIndex is never updated from this list.
                if (playerIndex != Controller.HumanPlayerIndex) {
                    if (playerName.Length > 0) {
                        // Work is done only when the name differs from the one saved for this
                        // seat, so a seat that is already shown is not re-announced by later join
                        // messages.
                        if (playerName != avaUrlSave[playerIndex]) {
                            avaUrlSave[playerIndex] = playerName;
                            if (playerData[i].Split(new string[] {"::"}, System.StringSplitOptions.None)[2] != string.Empty) {
                                playerAva = playerData[i].Split(new string[] {"::"}, System.StringSplitOptions.None)[2];
                            }
                            DoGlobalEvent("on_stop_timer", new object[]{playerIndex});
                            Controller.players[playerIndex].Name = playerName;

                            DoGlobalEvent("on_show_chat_msg", new object[]{playerIndex, "friend_in_game", 1});

                            // A seat with a pending invite keeps its invite view and is not
                            // overwritten.
                            if (!Controller.friendsController.isRequesting(playerIndex)) {
                                DoGlobalEvent("on_hand_set_player_info", new object[] {playerIndex, playerName, playerAva});
                            }
                        }
                    } else {
                        // An empty name means a free seat, which gets the invite placeholder
                        // again.
                        if (!Controller.friendsController.isRequesting(playerIndex)) {
                            DoGlobalEvent("on_hand_set_player_info", new object[] {playerIndex, TextManager.GetString("INVITE FRIEND..."), "invate"});
                        }
                    }
                }
            }

            // The room is full when the server's count equals CountPlayers, and control then
            // passes to "readyplayers".
            if(((NewPlayerConnect)cmd).CurrentCount == Controller.CountPlayers) {
                //Start game, request for blocks
                Controller.SetActiveLogic("readyplayers");
            }
        }

        private void PlayerLeave(IResponseCmd cmd)
        {
            int i = ((PlayerLeave)cmd).PlayerIndexLeave;
            Controller.friendsController.SetLeaveFriend(i);
            // Clearing the saved name lets the same player be shown again if they rejoin this
            // seat.
            avaUrlSave[i] = string.Empty;

            DoGlobalEvent("on_refresh_waiting_players", new object[]{TextManager.GetString("PLAYERS ")+((PlayerLeave)cmd).GetCountPlayers() + "/" + Controller.CountPlayers});
            DoGlobalEvent("on_hand_set_player_info", new object[] {i, TextManager.GetString("INVITE FRIEND..."), "invate"});
        }

        public override void OnExit(params object[] args)
        {            
            // Stops the periodic friends refresh once the room is left.
            isResponsing = false;

            Controller.friendsController.HideFriends();
            ClearCollection();
        }

        private void ClearCollection() {

        }
    }
}
