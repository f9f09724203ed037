/*
 * Maps the statistics events to the view methods named "Show", "Hide" and "SetStat" through Do. No
 * view results are handled.
 */
using ru.evrevex.logic;
public class OfflineStatisticsAssigner : AssignerBase {

	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
			case "on_statistics_show":
				Do("Show"); break;
			case "on_statistics_hide":
				Do("Hide"); break;
			case "on_set_stat":
				Do("SetStat", args.Args); break;
		}
	}

	protected override void HandleOnResult (object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		}
	}
}
