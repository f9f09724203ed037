/*
 * Maps the winners events to the view methods named "Init", "Show" and "Hide" through Do. Results
 * from the view are not handled.
 */
using ru.evrevex.logic;
public class AllWinnerRecordsAssigner : AssignerBase {
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
			case "on_winners_init":
				Do("Init", args.Args);
				break;
			case "on_winners_show":
				Do("Show");
				break;
			case "on_winners_hide":
				Do("Hide");
				break;
		}
	}
	
	protected override void HandleOnResult (object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		}
	}
}
