/// <summary>
/// Routes view-init and player-stats events to Do. PlayerOnlineStatAssigner also routes
/// on_set_players_stat_info to SetResponse.
/// </summary>
public class PlayerHandButtonsAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_phb_view_init":
            Do("Init", args.Args);
            break;
        case "on_set_players_stat_info":
            Do("SetResponse", args.Args);
            break;
        }
    }
}
