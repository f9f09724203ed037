/// <summary>
/// Connects the deck view to the event system. Global events become Do calls, and the view's
/// end-of-refresh results go back to the active logic as end_ messages with their arguments.
/// </summary>
public class DeckAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_deck_init":
            Do("Init", args.Args);
            break;
        case "on_deck_refresh":
            // Refresh, FastRefresh and Clear are called without arguments, so anything these
            // events carry is dropped.
            Do("Refresh");
            break;
        case "on_deck_fast_refresh":
            Do("FastRefresh");
            break;
        case "on_trump_card_refresh":
            Do("RefreshTrumpCard", args.Args);
            break;
        case "on_trump_card_fast_refresh":
            Do("FastRefreshTrumpCard", args.Args);
            break;
        // on_deck_clear is shared: DropAssigner, HandAssigner and GameChatAssigner also react to
        // it.
        case "on_deck_clear":
            Do("Clear");
            break;
        case "on_deckinfo_hide":
            Do("DeckInfoHide", args.Args);
            break;
        // Both a hand refresh and a deal show the deck canvas, passing on the triggering event's
        // arguments.
        case "on_hand_refresh":
        case "on_hands_draw":
            Do("ShowCanvas", args.Args);
            break;
        case "on_hide_deck_canvas":
            Do("HideCanvas", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnRefreshTrumpCardEnd":
            SendActiveLogic("end_refresh_trump_card", args.Args);
            break;
        case "EventOnRefreshDeckEnd":
            SendActiveLogic("end_refresh_deck", args.Args);
            break;
        case "EventOnFastRefreshDeckEnd":
            SendActiveLogic("end_refresh_fast_deck", args.Args);
            break;
        }
    }
}
