/*
 * Routes table events to component methods, and forwards table-area checks and refresh completion
 * to the active logic. Cases that start with "_end_" are component results relayed by another
 * assigner through SendEvent, which adds the underscore.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class TableAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_table_init":
			Do ("Init", args.Args);
			break;
		case "on_table_refresh":
			// Refresh and FastRefresh get no arguments beyond the name.
			Do ("Refresh");
			break;
		case "on_table_fast_refresh":
			Do ("FastRefresh");
			break;
		case "_end_drag_card":
			Do("CheckContainsInTableArea", args.Args );
			break;

		case "_end_pointer_enter":
			Do("SetTableCardLight", args.Args );
			break;

		case "_end_drag_card_start":
			Do("EnableRaycastCard" );
			break;

		case "on_table_clear":
			Do("Clear", args.Args );
			break;
		}
	}

	protected override void HandleOnResult(System.Object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "EventOnCheckContainsInTableArea":
			SendActiveLogic( "end_check_contains_in_table_area", args.Args );
			break;

			case "EventOnCheckContainsInCardArea":
			SendActiveLogic( "end_check_contains_in_card_area", args.Args );
			break;

			case "EventOnRefreshTableEnd":
			SendActiveLogic( "end_refresh_table", args.Args );
			// The end of each refresh also broadcasts a sound event, which listeners receive as
			// "_end_sound_attack_card" or "_end_sound_defense_card" after the prefix is added.
			SendEvent (new LogicEventArgs("end_sound_attack_card") );
			break;

			case "EventOnRefreshTableAfterDefenseEnd":
			SendActiveLogic( "end_refresh_table_after_defense", args.Args );
			SendEvent (new LogicEventArgs("end_sound_defense_card") );
			break;
		}
	}
}
