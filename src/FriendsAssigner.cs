/*
 * Turns friends-screen global events (init, loader, refresh button and import button) into Do
 * calls. List-item clicks and button clicks go to the active logic with their arguments.
 */
using ru.evrevex.logic;

public class FriendsAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_init_friends":
            Do("Init", args.Args);
            break;
        // The daily-bonus, configurator and mail assigners also route on_set_active_loader to
        // SetActiveLoader.
        case "on_set_active_loader":
            Do("SetActiveLoader", args.Args);
            break;
        case "on_set_active_refresh_friends":
            Do("SetActiveRefreshBtn", args.Args);
            break;
        case "on_set_active_import_friends":
            Do("SetActiveImportBtn", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnItemFriendClick":
            SendActiveLogic("end_on_item_click", args.Args);
            break;
        case "EventOnBtnClicked":
            SendActiveLogic("end_button_clicked", args.Args);
            break;
        }
    }
}
