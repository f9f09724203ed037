/*
 * Drives the screen that offers to join community groups. Entering with no arguments resets the
 * state and shows the "publics" canvas. Each group button records a group number and then either
 * asks for confirmation or, when not signed in with AuthType.VK, hands off to the "accounts"
 * logic. Entering with true as the first argument goes straight to the join step for the group
 * number already stored. The confirmation dialog closes by itself after 10 seconds, and hiding the
 * "publics" message returns control to the logic named in nameBlock.
 */
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.api;

namespace ru.evrevex.durak{
    public class JoinPublicBlock : DurakUnityLogicAdvanced {
        /// <summary>
        /// Runs the auto-close countdown for the confirmation dialog.
        /// </summary>
        bool startTimer;
        float dTime;
        /// <summary>
        /// Set to 0 or 1 by the group button pressed, and read when the join is confirmed.
        /// </summary>
        int groupID;

        string nameBlock = "profile";

        public override void OnEnter(params object[] args)
        {            
            if (args.Length == 0)
            {
                startTimer = false;
                dTime = 0;
                groupID = 0;
                DoGlobalEvent("on_show_canvas", new object[]{"publics"});
            } else if ((bool)args[0])
            {
                JoinVkGroup();
            }
        }

        public override void OnUpdate (params object[] args) {            
            if (startTimer) {
                // Time.deltaTime is in seconds, so an unanswered dialog hides just over 10 seconds
                // after it opens.
                dTime += Time.deltaTime;
                if (dTime > 10) {
                    startTimer = false;
                    dTime = 0;
                    DoGlobalEvent("on_hide_message", new object[]{"join_public_dialog"});
                }
            }
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_button_clicked":
                    args = (object[])args[1];
                    switch ((string)args[0]) {
                        case "close_publics":
                            DoGlobalEvent("on_hide_message", new object[]{"publics"});
                        break;
                        
                        case "durak_public":
                            groupID = 0;
                            JoinVkGroup();
                            break;
                        
                        case "vkgames_public":
                            groupID = 1;
                            JoinVkGroup();
                            break;

                        case "join_public_no":
                            DoGlobalEvent("on_hide_message", new object[]{"join_public_dialog"});
                        break;

                        case "join_public_yes":
                            // The join uses the groupID stored when the group button was pressed.
                            // Both the dialog and the group screen are then closed.
                            DoGlobalEvent("on_join_vk_group", new object[]{groupID});
                            DoGlobalEvent("on_hide_message", new object[]{"join_public_dialog"});
                            DoGlobalEvent("on_hide_message", new object[]{"publics"});
                        break;
                    }
                break;

                case "end_publics_activated":
                    Debug.Log("end_publics_activated");
                    DoGlobalEvent("on_show_message", new object[]{"publics", TextManager.GetString("publics_mes_1")});
                break;

                case "end_message_hide":
                    // Only hiding the "publics" message ends this logic. Hiding other messages,
                    // such as the dialog, leaves it running.
                    if ((string)args[1] == "publics")
                    {
                        DoGlobalEvent("on_hide_canvas", new object[]{"publics"});
                        Controller.SetActiveLogic(nameBlock);
                    }
                break;
            }
        }

        private void JoinVkGroup() {
            switch (Controller.AuthType) {
                case AuthType.VK:
                    DoGlobalEvent("on_show_message", new object[]{"join_public_dialog", TextManager.GetString("publics_mes_2")});
                    dTime = 0;
                    startTimer = true;
                    break;

                default:
                    // Without that sign-in, the accounts logic is opened with "publics" as its
                    // argument.
                    Controller.SetActiveLogic("accounts", new object[]{"publics"});
                    break;
            }
        }
    }
}
