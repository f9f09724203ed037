/*
 * Turns four global chat events into commands for Do and three chat results back into end_* names
 * sent through SendActiveLogic. Each command or reply is an array holding the name followed by the
 * event's own arguments. Any other event name is ignored.
 */
using ru.evrevex.logic;

public class ChatNetworkAssigner : AssignerBase, IAssigner {

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_send_chat_msg":
                Do(new object[] { "SendString", args.Args });
                break;
            case "on_chat_room_connect":
                Do(new object[] { "ConnectRoom", args.Args });
                break;
            case "on_chat_main_connect":
                Do(new object[] { "MainConnect", args.Args });
                break;
            // on_close_chat_connection has no matching result case below, so closing a chat
            // connection sends nothing back through SendActiveLogic.
            case "on_close_chat_connection":
                Do(new object[] { "CloseConnection", args.Args });
                break;
        }
    }

    protected override void HandleOnResult(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "EventOnChatRoomConnect":
                SendActiveLogic(new object[] { "end_chat_room_connect", args.Args });
                break;
            case "EventOnChatMsg":
                SendActiveLogic(new object[] { "end_chat_msg", args.Args });
                break;
            case "EventOnMainConnect":
                SendActiveLogic(new object[] { "end_chat_main_connect", args.Args });
                break;
        }
    }
}
