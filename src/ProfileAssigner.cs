/*
 * Routes profile events to same-named component methods, and reports a button click both to the
 * active logic and as a global event.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class ProfileAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_set_active_loader":
			Do ("SetActiveLoader", args.Args);
			break;

		case "on_set_local_stat":
			Do ("SetLocalStat", args.Args);
			break;


		case "on_balance_changed":
			Do ("OnChangeBalance", args.Args);
			break;

		case "on_tickets_changed":
			Do ("OnChangeTickets", args.Args);
			break;

		case "on_countdecks_info":
			Do ("OnCountDecksInfo", args.Args);
			break;

		case "on_refresh_avatar":
			Do ("RefreshAvatar");
			break;

		case "on_refresh_profile_name":
			Do ("RefreshName", args.Args);
			break;
		}
	}
	protected override void HandleOnResult(System.Object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "EventOnBtnClicked":
			// The active logic's Do gets {"end_button_clicked", Args}, and the global event goes
			// out as "_end_profile_btn_clicked" because SendEvent adds the prefix.
			SendActiveLogic ("end_button_clicked", args.Args);
			SendEvent ( new LogicEventArgs ( "end_profile_btn_clicked" ));
			break;
		}
	}
}
