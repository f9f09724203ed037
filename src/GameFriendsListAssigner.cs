/*
 * Lets several friends-list views share one event stream. Each instance acts only on global events
 * whose tag argument equals its msgType, and then calls Do with the full arguments. Item clicks
 * and button clicks go to the active logic, and invite-avatar results are rebroadcast as
 * on_set_inviteplayer_avatar.
 */
using ru.evrevex.logic;

public class GameFriendsListAssigner : AssignerBase, IAssigner
{
    /// <summary>
    /// The tag this instance answers to; each list ignores events tagged for another list.
    /// </summary>
    public string msgType;

    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_init_game_friends_list":
            // Init and focus events carry the tag at index 1, while the scroll and title events
            // carry it at index 0. A non-string value at that index throws an
            // InvalidCastException.
            if ((string)args.Args[1] == msgType)
                Do("Init", args.Args);
            break;
        case "on_set_focus_on_hand":
            if ((string)args.Args[1] == msgType)
                Do("SetFocusOnHand", args.Args);
            break;
        case "on_friend_list_normalized":
            if ((string)args.Args[0] == msgType)
                Do("ScrollNormalized", args.Args);
            break;
        case "on_set_active_title_panel":
            if ((string)args.Args[0] == msgType)
                Do("SetActiveTitleTextPanel", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnItemFriendClick":
            SendActiveLogic("end_on_item_click", args.Args);
            break;
        case "EventOnSetInvitePlayerAvatar":
            SendEvent(new ru.evrevex.logic.LogicEventArgs("on_set_inviteplayer_avatar", args.Args));
            break;
        case "EventOnBtnClicked":
            SendActiveLogic("end_button_clicked", args.Args);
            break;
        }
    }
}
