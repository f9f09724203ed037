/*
 * Runs the profile screen. Entering shows the "profile" canvas, and once the canvas reports it is
 * active, Start sends the balance, tickets, local statistics and name, and requests an avatar
 * refresh. Button clicks route to other logic blocks. Most of them hide the profile canvas first,
 * while "accounts", "share" and "publics" switch logic with the canvas still shown. The statistics
 * panel is a message opened and closed in place without leaving this block. The two shop buttons
 * store a shop category in PlayerPrefs and pass "profile" to "appshopinit".
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class ProfileBlock : DurakUnityLogicAdvanced
    {
        public override void OnEnter(params  object[] args)
        {
            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", new object[] { "profile" });
        }

        public override void End(params  object[] args)
        {
            switch ((string)args[0])
            {
                case "end_canvas_activated":
                    {
                        // Start runs on each activation, so the values shown reflect the
                        // controller at that moment.
                        Start();
                        break;
                    }
                case "end_button_clicked":
                    {
                        args = (object[])args[1];
                        switch ((string)args[0])
                        {
                            case "escape":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "profile" });
                                    this.Controller.SetActiveLogic("lobby");
                                    break;
                                }
                            case "player_info":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "local_stat", TextManager.GetString("STATISTICS") });
                                    break;
                                }
                            case "close_local_stat":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "local_stat" });
                                    break;
                                }
                            case "add_coins": //Add Coins
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[]{"profile"});
                                    // The category is written before the shop logic starts.
                                    PlayerPrefs.SetString("save_shop_category", "coins");
                                    this.Controller.SetActiveLogic("appshopinit", new object[]{"profile"});
                                    break;
                                }
                            case "add_tickets": // Add Tickets
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "profile" });
                                    PlayerPrefs.SetString("save_shop_category", "tickets");
                                    this.Controller.SetActiveLogic("appshopinit",new object[]{"profile"});
                                    break;
                                }
                            case "leaderboard":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "profile" });
                                    this.Controller.SetActiveLogic("leaderboard");
                                    break;
                                }
                            case "accounts":
                                {
                                    this.Controller.SetActiveLogic("accounts");
                                    break;
                                }
                            case "share":
                                {
                                    this.Controller.SetActiveLogic("share");
                                    break;
                                }
                            case "rules":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "profile" });
                                    this.Controller.SetActiveLogic("rules");
                                    break;
                                }
                            case "friends":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "profile" });
                                    this.Controller.SetActiveLogic("friends");
                                    break;
                                }
                            case "publics":
                                {
                                    this.Controller.SetActiveLogic("publics");
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
        void Start()
        {
            // Balance and tickets go through Controller.DoGlobalEvent, while the other events use
            // ParentAdvanced. Both pass this block as the sender.
            this.Controller.DoGlobalEvent(this, "on_balance_changed", new object[] { this.Controller.Balance });
            this.Controller.DoGlobalEvent(this, "on_tickets_changed", new object[] { this.Controller.Tickets });

            ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", new object[] { false });
            // The statistics go as one string of comma-separated "key_value" pairs. For example,
            // 10 games, 6 wins, 4 losses, 3 win strips and 60 percent give
            // "gamecount_10,wincount_6,losecount_4,winstrips_3,winpercent_60".
            ParentAdvanced.DoGlobalEvent(this, "on_set_local_stat", new object[] { "gamecount_" + this.Controller.GameCount + ",wincount_" + this.Controller.WinCount + ",losecount_" + this.Controller.LoseCount + ",winstrips_" + this.Controller.WinStrips + ",winpercent_" + this.Controller.WinPercent });
            ParentAdvanced.DoGlobalEvent(this, "on_refresh_profile_name", new object[] { this.Controller.UserName });
            this.Controller.DoGlobalEvent(this, "on_refresh_avatar");
        }

    }
}
