/*
 * Routes daily-bonus show, hide and loader events to Do. A button-click result becomes two
 * messages: end_button_clicked to the active logic with the click's arguments, then a broadcast
 * end_db_btn_clicked event with no arguments.
 */
using ru.evrevex.logic;

public class DailyBonusAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_show_dailybonus":
            Do("Show", args.Args);
            break;
        case "on_hide_dailybonus":
            Do("Hide", args.Args);
            break;
        case "on_set_active_loader":
            Do("SetActiveLoader", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnBtnClicked":
            SendActiveLogic("end_button_clicked", args.Args);
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_db_btn_clicked"));
            break;
        }
    }
}
