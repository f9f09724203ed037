/*
 * Sends game-info data and the players-info button state to Do. The _b variant of that button
 * event goes to PlayerOnlineStatAssigner instead.
 */
using ru.evrevex.logic;

public class GameInfoAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_game_info":
            Do("SetInfo", args.Args);
            break;
        case "_end_click_to_show_players_info":
            Do("SetActiveMainButton", args.Args);
            break;
        }
    }
}
