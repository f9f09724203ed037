/*
 * Routes hand-level commands from global events to Do. They cover card setup and refresh, dealing,
 * trump display, several turn timers, player info, coins, avatars, connection trouble and stopping
 * card updates. Every call passes the event's arguments unchanged. The only result handled is the
 * end of a deal, which goes to the active logic and is also broadcast as
 * end_hands_draw_for_deck_info.
 */
using ru.evrevex.logic;

public class HandsControllerAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_hand_init":
                Do("Init", args.Args);
                break;
            case "on_hand_refresh":
                Do("Refresh", args.Args);
                break;
            // The fast-refresh event is spelled on_hand_refresh_fast, unlike the deck's
            // on_deck_fast_refresh.
            case "on_hand_refresh_fast":
                Do("RefreshFast", args.Args);
                break;
            case "on_hand_take_cards":
                Do("TakeCards", args.Args);
                break;
            case "on_hands_draw":
                Do("Draw", args.Args);
                break;
            case "on_hand_refresh_card":
                Do("RefreshCard", args.Args);
                break;
            case "on_player_trump_card_show":
                Do("ShowPlayerTrumpCard", args.Args);
                break;
            // Four start events map to four different methods (normal, ready, single and request),
            // while there is only one stop event.
            case "on_start_timer":
                Do("StartTimer", args.Args);
                break;
            case "on_start_ready_timer":
                Do("ReadyStartTimer", args.Args);
                break;
            case "on_start_timer_single":
                Do("StartTimerSingle", args.Args);
                break;
            case "on_stop_timer":
                Do("StopTimer", args.Args);
                break;
            case "on_show_durak":
                Do("ShowDurak", args.Args);
                break;
            case "on_set_timer_color":
                Do("SetTimerColor", args.Args);
                break;
            case "on_hand_set_player_info":
                Do("SetPlayerInfo", args.Args);
                break;
            case "on_hand_set_coins_up":
                Do("SetCoinsUp", args.Args);
                break;
            // AdvancedChatAssigner also handles this avatar event and sets the chat sender's
            // avatar from the same arguments.
            case "_on_set_opponent_avatar":
                Do("SetOpponentAvatar", args.Args);
                break;
            case "_on_set_inviteplayer_avatar":
                Do("SetInvitePlayerAvatar", args.Args);
                break;
            case "on_opponent_connection_trouble":
                Do("SetOpponentConnectionTrouble", args.Args);
                break;
            case "on_stop_card_updates":
                Do("StopCardUpdates", args.Args);
                break;
            case "on_start_request_timer":
                Do("RequestStartTimer", args.Args);
                break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "EventOnDrawEnd":
                // The active logic gets the arguments first; the deck-info broadcast follows and
                // carries none.
                SendActiveLogic("end_hands_draw", args.Args);
                SendEvent(new ru.evrevex.logic.LogicEventArgs("end_hands_draw_for_deck_info"));
                break;
        }
    }
}
