/// <summary>
/// Passes the friend-invitation info event and its arguments to Do as SetInfo; no other event or
/// result is handled.
/// </summary>
public class FriendInvitationAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_friend_invitation_set_info":
            Do("SetInfo", args.Args);
            break;
        }
    }
}
