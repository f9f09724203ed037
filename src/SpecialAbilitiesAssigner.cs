/*
 * Routes ability-view events to component methods, including "_end_click_to_show_players_info_a",
 * the underscored relay that PlayersStatInfoAssigner sends through SendEvent.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class SpecialAbilitiesAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_sa_view_init":
			Do ("Init", args.Args);
			break;
		case "on_sa_view_refresh":
			Do ("OnRefreshAbilitiesView", args.Args);
			break;
		case "_end_click_to_show_players_info_a":
			Do ( "SetActiveMainButton", args.Args );
			break;
		}
	}
}
