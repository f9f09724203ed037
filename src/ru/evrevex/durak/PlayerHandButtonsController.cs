/*
 * Handles the hand popup's button actions for the main game. It raises global events to open or
 * close the friend invitation message and queues an add-friend command on the parent's socket
 * queue. It also records friend state parsed from a pipe-separated reply. isFriend holds pairs of
 * a player index and a mode, and GetMode passes that mode along with the invitation info.
 */
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
    public class PlayerHandButtonsController {

        public MainGameController parent;
        public List<int[]>      isFriend;

        /// <summary>
        /// countPlayers is not stored here; the player count is read from parent when needed.
        /// </summary>
        public PlayerHandButtonsController(MainGameController _parent, int countPlayers) {
            parent = _parent;
            isFriend = new List<int[]>();
        }

        public void AddFriend(int index) {
            parent.DoGlobalEvent(this, "on_friend_invitation_set_info", index, parent.players[index].Name, GetMode(index));
            parent.DoGlobalEvent(this, "on_show_message_and_hide", "game_friend_invitation", TextManager.GetString("ADD TO FRIENDLIST"));
        }

        /// <summary>
        /// Searches for the first pair with this index and returns its mode, or -1 when none is
        /// recorded.
        /// </summary>
        private int GetMode(int index) {
            int res = -1;
            for (int i = 0; i < isFriend.Count; i ++) {
                if (isFriend[i][0] == index) {
                    res = isFriend[i][1];
                    break;
                }
            }

            return res;
        }

        public void HideInvitation() {
            parent.DoGlobalEvent(this, "on_hide_message", "game_friend_invitation");
        }

        public void SendInvitation(int index) {
            // The message is closed before the command is queued. The hand index is translated by
            // DurakUtils.IndexTranslatorAlt using the player count and both human indices.
            HideInvitation();
            parent.socketRequestQueue.Enqueue(new AddFriendCmd(DurakUtils.IndexTranslatorAlt(index, parent.CountPlayers, parent.HumanPlayerIndex, parent.HumanMultiplayerIndex)));
        }

        public void QueuePut(string response) {
            // Field 1 is the status: 0 only logs, and 1 records a pair from fields 2 and 3 when
            // field 2 is 0 or 1. For example, x|1|0|2 adds the translated index of 0 with mode 2.
            switch (response.Split('|')[1]) {
                case "0":
                    Debug.Log(" INVITATION TO FRIEND NOT SEND!");
                    break;
                case "1":
                    switch (response.Split('|')[2]) {
                        case "0":
                        case "1":
                            isFriend.Add(new int[2]{DurakUtils.IndexTranslator(int.Parse(response.Split('|')[2]), parent.CountPlayers, parent.HumanPlayerIndex, parent.HumanMultiplayerIndex), int.Parse(response.Split('|')[3])});
                            break;
                    }

                    break;
            }
        }
    }
}
