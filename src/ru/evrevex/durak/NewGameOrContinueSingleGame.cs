/*
 * On entry, decides whether a single game can be resumed. With no saved "state" in PlayerPrefs, it
 * hides the lobby and opens "gameconfig" directly; otherwise it asks the player to choose between
 * a new game and continuing. The answer arrives through End as a button click: "newgame" opens
 * "gameconfig" with "lobby" as its argument, "continue" opens "init" and "escape" returns to
 * "lobby". OnExit hides the question however the block is left.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class NewGameOrContinueSingleGame : DurakUnityLogicAdvanced
    {
        public override void OnEnter(params  object[] args)
        {
            // A missing key and an empty saved string are treated alike, since GetString returns
            // the given default for a missing key.
            if (PlayerPrefs.GetString("state", string.Empty) == string.Empty)
            {
                ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "lobby" });
                this.Controller.SetActiveLogic("gameconfig", new object[]{"lobby"});
            }
            else
            {
                ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "newgame_or_continue", TextManager.GetString("DO YOU WANT TO CREATE GAME WITH NEW PARAMETERS OR CONTINUE CURRENT GAME?") });

            }
        }

        public override void End(params  object[] args)
        {
            switch ((string)args[0])
            {
                case "end_button_clicked":
                    {
                        args = (object[])args[1];
                        switch ((string)args[0])
                        {
                            case "newgame":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "lobby" });
                                    this.Controller.SetActiveLogic("gameconfig", new object[] { "lobby" });
                                    break;
                                }
                            case "continue":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "lobby" });
                                    this.Controller.SetActiveLogic("init");
                                    break;
                                }
                            case "escape":
                                {
                                    // Escape leaves the lobby canvas as it is, since control goes
                                    // back to the lobby logic.
                                    this.Controller.SetActiveLogic("lobby");
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
        public override void OnExit(params  object[] args)
        {
            ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "newgame_or_continue" });

        }
    }
}
