/*
 * Maps the records events to the view methods named "Init", "Show" and "Hide" through Do. It turns
 * the EventOnOnlineStatHide result, which AllRecordsView.HideScroll raises, into
 * "end_onilne_stat_hide".
 */
using ru.evrevex.logic;
public class AllRecordsAssigner : AssignerBase {

	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
			case "on_records_init":
				Do("Init", args.Args);
				break;
			case "on_records_show":
				Do("Show");
				break;
			case "on_records_hide":
				Do("Hide");
				break;
		}
	}

	protected override void HandleOnResult (object sender, LogicEventArgs args)
	{
		switch (args.EventName) 
		{
			case "EventOnOnlineStatHide":
				SendActiveLogic("end_onilne_stat_hide", args.Args);
				break;
		}
	}
}
