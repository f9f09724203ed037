/*
 * Maps the fast-buy global events for show, hide and free-coins button state to same-named methods
 * through Do. EventOnBtnClicked results go to the active logic as end_button_clicked, without a
 * separate broadcast event.
 */
using ru.evrevex.logic;

public class FastBuyAssigner : AssignerBase, IAssigner
{	
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "on_show_fastbuy":	Do("Show", args.Args);	break;
		case "on_hide_fastbuy":	Do("Hide", args.Args);	break;
		case "on_set_freecoins_btn_state": Do("SetFreeCoinsBtnState", args.Args);	break;
		}
	}


	protected override void HandleOnResult( object sender, LogicEventArgs args )
	{
		switch(args.EventName)
		{
		case "EventOnBtnClicked":
			SendActiveLogic("end_button_clicked", args.Args);
			break;
		
		}
	}

}
