/*
 * Connects store events to purchase methods and returns purchase outcomes to the active logic.
 * on_buy_item and on_fastbuy_item both call BuyItem with the event args, while on_restore_items
 * calls RestoreItems with no args. Purchase and restore results go to the active logic under end_*
 * names, and a failed restore is sent without its arguments.
 */
using ru.evrevex.logic;

public class UnibillAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch( args.EventName )
		{
		case "on_init_unibill"     : 	Do("InitUnibill", args.Args);	break;
		
		case "on_buy_item":
		case "on_fastbuy_item":		  	Do("BuyItem", args.Args);		break;
		case "on_restore_items"	   : 	Do("RestoreItems");				break;
		}
	}
	
	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
		switch( args.EventName )
		{
		case "EventOnPurchased"					   : SendActiveLogic("end_purchased_item", 			args.Args);		break;
		case "EventOnPurchaseFailed"			   : SendActiveLogic("end_purchase_failed", 		 	args.Args);		break;
		case "EventOnPurchaseCancelled"			   : SendActiveLogic("end_purchase_cancelled", 	 		args.Args);		break;
		case "EventOnTransactionsRestoredOk"	   : SendActiveLogic("end_restored_items_ok", 			args.Args); 	break;
		case "EventOnTransactionsRestoredFail"	   : SendActiveLogic("end_restored_items_fail");							break;
		}
	}
}
