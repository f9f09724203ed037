/*
 * Bridges global logic events to handler methods called through Do by name, such as CloseShop,
 * ShopFilled and EnableButtons, and passes each event's arguments on. A result named
 * EventOnBtnClicked goes back two ways: to the active logic as end_button_clicked, and as a
 * separate end_shop_btn_clicked event.
 */
using ru.evrevex.logic;

public class AppShopAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "on_close_shop":							Do("CloseShop", args.Args);			break;

		case "on_balance_changed":						Do("OnChangeBalance", args.Args);	break;
		case "on_tickets_changed":						Do("OnChangeTickets", args.Args);	break;
		case "on_shop_filled":							Do("ShopFilled", args.Args);		break;
		case "on_game_board_changed":					Do("SetChooseBoard", args.Args);	break;
		case "on_game_bg_changed":						Do("SetChooseBg", args.Args);		break;

		case "on_btn_disable":							Do("DisableButtons", args.Args);	break;
		case "on_btn_enable":							Do("EnableButtons", args.Args);		break;
		case "on_set_freecoins_btn_state":				Do("SetFreeCoinsBtnState", args.Args);		break;
		}
	}

	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "EventOnBtnClicked":
			SendActiveLogic("end_button_clicked", args.Args);
			// The click reaches the active logic first, and is then announced as an event of its
			// own.
			SendEvent(new LogicEventArgs("end_shop_btn_clicked"));
			break;
		}
	}


}
