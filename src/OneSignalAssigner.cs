/// <summary>
/// Reacts only to the accepted in-game invitation result and forwards it, with its arguments, to
/// the active logic as mod_accept_game_invate.
/// </summary>
public class OneSignalAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnInvatationInGameIsAccepted":
            SendActiveLogic("mod_accept_game_invate", args.Args);
            break;
        }
    }
}
