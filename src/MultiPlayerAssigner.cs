/*
 * Routes global logic events to socket-controller commands and routes the controller's results
 * back to the active logic under new names. A request becomes a two-element array for Do: the
 * command name followed by the event's arguments. A result becomes an array for SendActiveLogic,
 * except the game chat message, which is raised as a new event. Names with no case are ignored in
 * both directions. Several requests share one command and several results share one reply name, so
 * the mapping is many-to-one in places.
 */
using ru.evrevex.logic;

public class MultiPlayerAssigner : AssignerBase, IAssigner {

    /// <summary>
    /// Only the command name and the arguments reach Do. The event name is dropped, so requests
    /// that share a command look the same from here on.
    /// </summary>
    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_socket_controller_init":
                Do(new object[] { "Init", args.Args });
                break;
            case "on_room_reconnect":
                Do(new object[] { "ReconnectRoom", args.Args });
                break;
            case "on_server_connect":
                Do(new object[] { "Connect", args.Args });
                break;
            case "on_server_disconnect":
                Do(new object[] { "Disconnect", args.Args });
                break;
            // These five requests all pass their arguments through SendString, so on_send_cmd and
            // on_get_count_players with equal arguments produce identical calls.
            case "on_game_select":
            case "on_send_collect":
            case "on_get_count_players":
            case "on_send_cmd":
            case "on_check_multiplayer":
                Do(new object[] { "SendString", args.Args });
                break;
            case "on_room_connect":
                Do(new object[] { "ConnectRoom", args.Args });
                break;
            // Attack steps and move cancels share GameCmd, while ending a turn and resending it
            // use separate commands.
            case "on_attack_step":
            case "on_cancel_move":
                Do(new object[] { "GameCmd", args.Args });
                break;
            case "on_end_turn":
                Do(new object[] { "EndTurn", args.Args });
                break;
            case "on_end_turn_resend":
                Do(new object[] { "EndTurnResend", args.Args });
                break;
            case "on_main_connect":
                Do(new object[] { "MainConnect", args.Args });
                break;
            case "on_close_connection":
                Do(new object[] { "CloseConnection", args.Args });
                break;
            case "on_resend_commands":
                Do(new object[] { "Resend", args.Args });
                break;
            case "on_get_best_server":
                Do(new object[] { "GetBestServer", args.Args });
                break;
        }
    }

    /// <summary>
    /// Each controller result is renamed for the active logic. The arguments pass through
    /// unchanged, except in the EventOnErrorCmd case.
    /// </summary>
    protected override void HandleOnResult(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            // EventOnMainConnect and EventOnPhotonConnect both become socket_main_connect, so the
            // logic cannot tell these two results apart.
            case "EventOnMainConnect":
                SendActiveLogic(new object[] { "socket_main_connect", args.Args });
                break;
            case "EventOnServerConnect":
                SendActiveLogic(new object[] { "socket_server_connect", args.Args });
                break;
            case "EventOnGameSelect":
                SendActiveLogic(new object[] { "socket_game_select", args.Args });
                break;
            case "EventOnRoomConnect":
                SendActiveLogic(new object[] { "socket_room_connect", args.Args });
                break;
            case "EventOnFindRooms":
                SendActiveLogic(new object[] { "end_find_rooms", args.Args });
                break;
            case "EventOnGetPlayerInfo":
                SendActiveLogic(new object[] { "socket_player_info", args.Args });
                break;
            // EventInternetIsNotAvailable and EventOnPhotonDisconnect both become
            // mod_server_disconnect and arrive under the same name.
            case "EventInternetIsNotAvailable":
                SendActiveLogic(new object[] { "mod_server_disconnect", args.Args });
                break;
            case "EventOnRoomReconnect":
                SendActiveLogic(new object[] { "end_room_reconnect", args.Args });
                break;
            // This is the only result sent through SendEvent with a new LogicEventArgs instead of
            // SendActiveLogic, so it goes out as an event named end_game_chat_message.
            case "EventOnGameChatMessage":
                SendEvent(new LogicEventArgs("end_game_chat_message", args.Args));
                break;
            // Only the new name is forwarded and the arguments are dropped, so the handler of
            // end_error_cmd receives a one-element array.
            case "EventOnErrorCmd":
                SendActiveLogic(new object[] { "end_error_cmd" });
                break;
            case "EventOnFriendsCmdResponse":
                SendActiveLogic(new object[] { "end_friends_cmd_response", args.Args });
                break;
            case "EventOnMailCmdResponse":
                SendActiveLogic(new object[] { "end_mail_cmd_response", args.Args });
                break;
            case "EventOnGetMail":
                SendActiveLogic(new object[] { "end_get_mail", args.Args });
                break;
            case "EventOnGetFriends":
                SendActiveLogic(new object[] { "end_get_friends", args.Args });
                break;
            case "EventOnGameInitialization":
                SendActiveLogic(new object[] { "end_game_initialization", args.Args });
                break;
            case "EventOnAttackResponse":
                SendActiveLogic(new object[] { "end_attack_step", args.Args });
                break;
            case "EventOnCancelMove":
                SendActiveLogic(new object[] { "end_cancel_move", args.Args });
                break;
            case "EventOnMoveResponse":
                SendActiveLogic(new object[] { "end_move", args.Args });
                break;
            case "EventOnRemoteCancelMove":
                SendActiveLogic(new object[] { "end_remote_cancel_move", args.Args });
                break;
            case "EventOnEndTurnResponse":
                SendActiveLogic(new object[] { "end_end_turn", args.Args });
                break;
            case "EventOnEndTurnStatusResponse":
                SendActiveLogic(new object[] { "end_end_status_turn", args.Args });
                break;
            case "EventOnGameOverResponse":
                SendActiveLogic(new object[] { "end_game_over", args.Args });
                break;
            case "EventOnOpponentDCResponse":
                SendActiveLogic(new object[] { "end_opponent_dc", args.Args });
                break;
            case "EventOnTimeIsOut":
                SendActiveLogic(new object[] { "end_time_is_out", args.Args });
                break;
            case "EventOnCheckMultiplayerResponse":
                SendActiveLogic(new object[] { "end_check_multiplayer", args.Args });
                break;
            // The available case maps to end_internet_status_changed, while the not-available case
            // above maps to mod_server_disconnect, so the two states arrive under unrelated names.
            case "EventInternetAvailable":
                SendActiveLogic(new object[] { "end_internet_status_changed", args.Args });
                break;
            case "EventOnOpponentNameSet":
                SendActiveLogic(new object[] { "end_opponent_name_set", args.Args });
                break;
            case "EventOnOpponentConnectionError":
                SendActiveLogic(new object[] { "end_opponent_connect_err", args.Args });
                break;
            case "EventOnRematchResponse":
                SendActiveLogic(new object[] { "end_rematch_response", args.Args });
                break;
            case "EventOnInviteRematch":
                SendActiveLogic(new object[] { "end_rematch_invite", args.Args });
                break;
            // The reply name is spelled end_drop_resent_commands, and a handler must use that
            // exact string.
            case "EventOnDropResendBroadcast":
                SendActiveLogic(new object[] { "end_drop_resent_commands", args.Args });
                break;
            case "EventOnGetBestServer":
                SendActiveLogic(new object[] { "end_get_best_server", args.Args });
                break;
            case "EventOnServerNewEvent":
                SendActiveLogic(new object[] { "end_server_new_event", args.Args });
                break;
            case "EventOnCollectDailyBonus":
                SendActiveLogic(new object[] { "end_collect_dailybonus", args.Args });
                break;
            case "EventOnReadyPlayer":
                SendActiveLogic(new object[] { "end_ready_player", args.Args });
                break;
            case "EventOnPhotonConnect":
                SendActiveLogic(new object[] { "socket_main_connect", args.Args });
                break;
            case "EventOnPhotonDisconnect":
                SendActiveLogic(new object[] { "mod_server_disconnect", args.Args });
                break;
            case "EventOnFriendInviteCmdResponse":
                SendActiveLogic(new object[] { "end_friend_invite_cmd", args.Args });
                break;
        }
    }
}
