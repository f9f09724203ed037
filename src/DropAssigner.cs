/*
 * Forwards drop-pile init, refresh, fast-refresh and clear events to Do. The view's refresh result
 * is reported to the active logic as end_refresh_drop.
 */
using ru.evrevex.logic;

public class DropAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_drop_init":
            Do("Init", args.Args);
            break;
        case "on_drop_refresh":
            Do("Refresh");
            break;
        case "on_drop_fast_refresh":
            Do("FastRefresh");
            break;
        // The pile is cleared on the same deck-clear event that also resets the deck, the hands
        // and the chat.
        case "on_deck_clear":
            Do("Clear");
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnRefreshDrop":
            SendActiveLogic("end_refresh_drop", args.Args);
            break;
        }
    }
}
