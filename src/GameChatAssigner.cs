/*
 * Routes in-game chat events to Do: single messages, the scroll view, multiplayer and
 * advanced-chat messages, initialisation, clearing and the chat-active flag. In the other
 * direction, sending a message and choosing a chat option reach the active logic as mod_ commands
 * that carry the view's arguments.
 */
using ru.evrevex.logic;

public class GameChatAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_show_chat_msg":
            Do("SetMsg", args.Args);
            break;
        case "on_show_chat_scroll_view":
            Do("ShowChatScrollView", args.Args);
            break;
        case "on_hide_chat_scroll_view":
            Do("HideChatScrollView", args.Args);
            break;
        case "on_hide_chat_msg":
            Do("HideMsg", args.Args);
            break;
        case "_end_game_chat_message":
            Do("SetMultiplayerMsg", args.Args);
            break;
        case "on_show_advancedchat_message":
            Do("SetAdvancedMultiplayerMsg", args.Args);
            break;
        case "on_init_chat_msg":
            Do("InitChatMsg", args.Args);
            break;
        // Chat messages are cleared on the shared deck-clear event rather than on a chat-specific
        // one.
        case "on_deck_clear":
            Do("ClearChatMsg", args.Args);
            break;
        case "on_chat_active_changed":
            Do("ChangeChatActive", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnSendMessage":
            SendActiveLogic("mod_send_message", args.Args);
            break;
        case "EventOnChatOptionsClicked":
            SendActiveLogic("mod_chat_options_clicked", args.Args);
            break;
        }
    }
}
