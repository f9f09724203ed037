/*
 * Passes player-stats responses and the _b players-info button event to Do. The same stats event
 * also reaches PlayerHandButtonsAssigner.
 */
using UnityEngine;

public class PlayerOnlineStatAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_players_stat_info":
            Do("SetResponse", args.Args);
            break;
        case "_end_click_to_show_players_info_b":
            Do("SetActiveMainButton", args.Args);
            break;
        }
    }
}
