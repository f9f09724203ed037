/*
 * Controls card interaction on a hand view and relays its results. An explicit disable event,
 * taking cards or refreshing the drop pile each turn raycasting off, and only
 * on_enable_raycast_hands turns it back on. Pointer, drag, avatar-download and sound results are
 * rebroadcast as events. Trump display, deal end, timeout and hand-area clicks go to the active
 * logic.
 */
using ru.evrevex.logic;

public class HandAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        // Raycasting is switched off as a side effect of on_hand_take_cards and on_drop_refresh,
        // which HandsControllerAssigner and DropAssigner also handle.
        case "on_disable_raycast_hands":
        case "on_hand_take_cards":
        case "on_drop_refresh":
            Do("DisableRaycastHands");
            break;
        case "on_enable_raycast_hands":
            Do("EnableRaycastHands");
            break;
        case "on_deck_clear":
            Do("Clear");
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnPointerEnter":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_pointer_enter", args.Args));
            break;
        case "EventOnDragEnd":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_drag_card", args.Args));
            break;
        case "EventOnDragStart":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_drag_card_start"));
            break;
        case "EventOnShowPlayerTrumpCard":
            SendActiveLogic("end_show_player_trump_card");
            break;
        // HandsControllerAssigner also handles EventOnDrawEnd but passes args.Args; this class
        // sends end_hands_draw without arguments.
        case "EventOnDrawEnd":
            SendActiveLogic("end_hands_draw");
            break;
        case "EventOnTimeIsOver":
            SendActiveLogic("end_time_is_over", args.Args);
            break;
        case "EventOnDownloadOpponentAvatar":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("on_download_opp_avatar", args.Args));
            break;
        case "EventOnSoundNewCardTransition":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_sound_draw_card"));
            break;
        case "EventOnSoundTakeCardTransition":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_sound_take_card"));
            break;
        case "EventOnHandAreaClicked":
            SendActiveLogic("end_hand_area_clicked", args.Args);
            break;
        }
    }
}
