/*
 * Passes the stats-info event to component methods named SetResponse. It fans the
 * click-to-show-players-info result out as three global events, each given an underscore prefix by
 * SendEvent.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class PlayersStatInfoAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_players_stat_info":
            // Do receives the name plus the Args array as one element, so the target method is
            // handed that array as a single argument.
            Do("SetResponse", args.Args);
            break;
        }
    }
    protected override void HandleOnResult(System.Object sender, LogicEventArgs args)
    {
        switch(args.EventName)
        {
        case "EventOnClickToShowPlayersInfo":
            SendEvent(new LogicEventArgs("end_click_to_show_players_info", args.Args));
            SendEvent(new LogicEventArgs("end_click_to_show_players_info_a", args.Args));
            SendEvent(new LogicEventArgs("end_click_to_show_players_info_b", args.Args));
            break;
        }
    }
}
