/*
 * Shows the rules on request, and reports a rules button click to the active logic and as
 * "_end_rules_btn_clicked".
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class RulesAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_show_rules":
			Do ("Show", args.Args);
			break;
		}
	}

	protected override void HandleOnResult(System.Object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "EventOnBtnClicked":
			SendActiveLogic("end_button_clicked", args.Args);
			SendEvent(new LogicEventArgs("end_rules_btn_clicked"));
			break;
		}
	}
}
