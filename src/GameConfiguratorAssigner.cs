/*
 * Connects the game-setup screen to the event system. Global setters for UI mode, game mode, game
 * type, player, card and bet counts, throw-in mode, loader, create button and pin code become Do
 * calls. The screen's choices come back as results and reach the active logic as end_set_ messages
 * with their arguments.
 */
using ru.evrevex.logic;

public class GameConfiguratorAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_ui_mode":
            Do("SetUIMode", args.Args);
            break;
        case "on_set_game_mode":
            Do("SetGameMode", args.Args);
            break;
        case "on_set_game_type":
            Do("SetGameType", args.Args);
            break;
        // The incoming event is spelled on_set_count_palyers, while the outgoing result is
        // end_set_count_players. Senders must use this exact spelling.
        case "on_set_count_palyers":
            Do("SetCountPlayers", args.Args);
            break;
        case "on_set_count_cards":
            Do("SetCountCards", args.Args);
            break;
        case "on_set_count_bet":
            Do("SetCountBet", args.Args);
            break;
        case "on_set_throwin_mode":
            Do("SetThrowInMode", args.Args);
            break;
        case "on_set_active_loader":
            Do("SetActiveLoader", args.Args);
            break;
        case "on_set_create_game_btn":
            Do("SetCreateGameButton", args.Args);
            break;
        case "on_pincode_changed":
            Do("SetPincode", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnSetGameType":
            SendActiveLogic("end_set_game_type", args.Args);
            break;
        case "EventOnSetCountCards":
            SendActiveLogic("end_set_count_cards", args.Args);
            break;
        case "EventOnSetCountPlayers":
            SendActiveLogic("end_set_count_players", args.Args);
            break;
        case "EventOnSetCountBet":
            SendActiveLogic("end_set_count_bet", args.Args);
            break;
        case "EventOnSetThrowInMode":
            SendActiveLogic("end_set_throwin_mode", args.Args);
            break;
        // A button click is reported twice: first to the active logic with its arguments, then as
        // a broadcast end_gc_btn_clicked with no arguments.
        case "EventOnBtnClicked":
            SendActiveLogic("end_button_clicked", args.Args);
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_gc_btn_clicked"));
            break;
        // Showing the pin pad is not sent to the active logic; it only raises on_pinpad_show for
        // other listeners.
        case "EventOnPinPadShow":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("on_pinpad_show"));
            break;
        }
    }
}
