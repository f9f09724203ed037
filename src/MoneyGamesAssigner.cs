/*
 * Bridges the lobby logic and its view. Global events such as on_init_moneygames or
 * on_refresh_filter are passed to Do with a handler name and their arguments. Results from the
 * view go back to the active logic under end_* names. Events with any other name are ignored in
 * both directions.
 */
using UnityEngine;



using ru.evrevex.logic;

public class MoneyGamesAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{

		switch (args.EventName) 
		{
		case "on_init_moneygames": 
			Do(
					"Init",
					args.Args
				); 
			break;
		case "on_show_moneygames": 
			Do(
				"Show", 
				args.Args
				);
			break;
		case "on_hide_moneygames": 
			Do(
				"Hide", 
				args.Args
				);
			break;
		case "on_balance_changed": 
			Do(
				"OnChangeBalance", 
				args.Args
				);
			break;
		case "on_tickets_changed": 
			Do(
				"OnChangeTickets", 
				args.Args
				);
			break;
		case "on_using_my_board_changed": 
			Do(
				"OnUseMyBoardChange", 
				args.Args
				);
			break;
		case "on_refresh_xp": 
			Do(
				"ShowXp", 
				args.Args
				);
			break;
		case "on_refresh_filter": 
			Do(
				"RefreshFilter", 
				args.Args
				);
			break;
		case "on_set_freecoins_btn_state": 
			Do(
					"SetFreeCoinsBtnState", 
					args.Args
				);
			break;
		case "on_set_active_loader":
			Do(
					"SetActiveLoader",
					 args.Args
				);
			break;
		}

	}
	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
		switch (args.EventName) 
		{
		// MoneyGameLogic.End receives this as end_on_item_click, with the clicked room in its
		// args.
		case "EventOnItemClick":
			SendActiveLogic(
				"end_on_item_click",
				args.Args
				);
			break;
		case "EventOnBtnClicked":
            SendActiveLogic(
                "end_button_clicked",
                args.Args
            );
			// A button click reaches the active logic as end_button_clicked and is also broadcast
			// as end_mg_btn_clicked.
			SendEvent(
                new LogicEventArgs(
                    "end_mg_btn_clicked"
                    )
                );
			break;
		default:
			
			break;
		}
	}
}
