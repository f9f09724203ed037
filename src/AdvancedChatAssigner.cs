/// <summary>
/// Turns five global event names into calls to Do, each passing a method name and the event's
/// argument array unchanged. No result events are handled here.
/// </summary>
public class AdvancedChatAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_init_advancedchat":
            Do("Init", args.Args);
            break;
        case "on_show_advancedchat":
            Do("Show", args.Args);
            break;
        case "on_hide_advancedchat":
            Do("Hide", args.Args);
            break;
        // The opponent-avatar and player-info events also reach HandsControllerAssigner, so both
        // classes act on the same arguments.
        case "_on_set_opponent_avatar":
            Do("SetSenderAvatar", args.Args);
            break;
        case "on_hand_set_player_info":
            Do("SetSenderName", args.Args);
            break;
        }
    }
}
