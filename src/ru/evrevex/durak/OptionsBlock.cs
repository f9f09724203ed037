/*
 * Shows the lobby options dialog and flips one controller setting per button click: sound, action
 * button placement, draw result, turn ("FromOrUnder") and saved filters. When the dialog reports
 * "end_message_show", the block sends the current value of every setting so the dialog's toggles
 * match the controller. After a toggle, only the controller is changed; this block sends nothing
 * new to the dialog. Escape returns to "lobby", and OnExit hides the dialog.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class OptionsBlock : DurakUnityLogicAdvanced
    {


        public override void OnEnter(params  object[] args)
        {
            // The dialog id "lobby_options" is also used in every changed event and in OnExit, so
            // all of these must match.
            ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "lobby_options", TextManager.GetString("SettingsHeader") });
        }



        public override void End(params  object[] args)
        {
         
            switch ((string)args[0])
            {
                case "end_button_clicked":
                    {
                        args = (object[])args[1];
                        Debug.Log((string)args[0]);
                        switch ((string)args[0])
                        {
                            case "escape":
                                {
                                    this.Controller.SetActiveLogic("lobby");
                                    break;
                                }
                            case "sound":
                                {
                                    // Each case inverts one boolean, so clicking twice restores
                                    // the starting value. Button names not listed here do nothing.
                                    if (this.Controller.SoundEnable)
                                    {
                                        this.Controller.SoundEnable = false;
                                       
                                    }
                                    else
                                    {
                                        this.Controller.SoundEnable = true;
                                    }
                                    break;
                                }
                            case "action_button":
                                {
                                    if (this.Controller.ActionButtonPlace)
                                    {
                                        this.Controller.ActionButtonPlace = false;
                                    }
                                    else
                                    {
                                        this.Controller.ActionButtonPlace = true;
                                    }
                                    break;
                                }
                            case "draw":
                                {
                                    if (this.Controller.DrawResult)
                                    {
                                        this.Controller.DrawResult = false;
                                    }
                                    else
                                    {
                                        this.Controller.DrawResult = true;
                                    }
                                    break;
                                }
                            case "turn":
                                {
                                    if (this.Controller.FromOrUnder)
                                    {
                                        this.Controller.FromOrUnder = false;
                                    }
                                    else
                                    {
                                        this.Controller.FromOrUnder = true;
                                    }
                                    break;
                                }
                            case "filters":
                                {
                                    if (this.Controller.SaveFilters)
                                    {
                                        this.Controller.SaveFilters = false;
                                    }
                                    else
                                    {
                                        this.Controller.SaveFilters = true;
                                    }
                                    break;
                                }

                        }
                        break;
                    }
                case "end_message_show":
                    {



                        // Sent after the dialog reports it is showing. Each event carries the
                        // dialog id followed by the current flag.
                        ParentAdvanced.DoGlobalEvent(this, "on_sound_enable_changed", new object[] { "lobby_options", this.Controller.SoundEnable });
                        ParentAdvanced.DoGlobalEvent(this, "on_action_button_place_changed", new object[] { "lobby_options", this.Controller.ActionButtonPlace });
                        ParentAdvanced.DoGlobalEvent(this, "on_turn_changed", new object[] { "lobby_options", this.Controller.FromOrUnder });
                        ParentAdvanced.DoGlobalEvent(this, "on_draw_changed", new object[] { "lobby_options", this.Controller.DrawResult });
                        ParentAdvanced.DoGlobalEvent(this, "on_save_filters_changed", new object[] { "lobby_options", this.Controller.SaveFilters });
                        break;
                    }
            }
        }
        public override void OnExit(params  object[] args)
        {
            // Hides the dialog whatever caused the exit.
            ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "lobby_options" });
        }

    }
}
