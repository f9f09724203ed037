/// <summary>
/// Result names of the socket controller, as its assigners match them.
/// </summary>
public static class EventsC
{
	/// <summary>
	/// Each value spells its constant's name exactly, so the text of a result and the identifier
	/// that names it are the same string; a constant renamed while its value stays as it was would
	/// no longer read the same as its text.
	/// </summary>
	public const string EventInternetIsNotAvailable = "EventInternetIsNotAvailable";
	public const string EventOnCancelMove = "EventOnCancelMove";
	public const string EventOnChatMsg = "EventOnChatMsg";
	public const string EventOnChatRoomConnect = "EventOnChatRoomConnect";
	public const string EventOnCheckMultiplayerResponse = "EventOnCheckMultiplayerResponse";
	public const string EventOnDropResendBroadcast = "EventOnDropResendBroadcast";
	public const string EventOnEndTurnStatusResponse = "EventOnEndTurnStatusResponse";
	public const string EventOnErrorCmd = "EventOnErrorCmd";
	public const string EventOnFindRooms = "EventOnFindRooms";
	public const string EventOnGameChatMessage = "EventOnGameChatMessage";
	public const string EventOnGameOverResponse = "EventOnGameOverResponse";
	public const string EventOnGameSelect = "EventOnGameSelect";
	public const string EventOnGetBestServer = "EventOnGetBestServer";
	public const string EventOnGetPlayerInfo = "EventOnGetPlayerInfo";
	public const string EventOnInviteRematch = "EventOnInviteRematch";
	public const string EventOnMainConnect = "EventOnMainConnect";
	public const string EventOnMoveResponse = "EventOnMoveResponse";
	public const string EventOnOpponentConnectionError = "EventOnOpponentConnectionError";
	public const string EventOnOpponentDCResponse = "EventOnOpponentDCResponse";
	public const string EventOnOpponentNameSet = "EventOnOpponentNameSet";
	public const string EventOnRematchResponse = "EventOnRematchResponse";
	public const string EventOnRoomConnect = "EventOnRoomConnect";
	public const string EventOnRoomReconnect = "EventOnRoomReconnect";
	public const string EventOnServerConnect = "EventOnServerConnect";
	public const string EventOnTimeIsOut = "EventOnTimeIsOut";
	public const string EventOnTimeoutDisconnect = "EventOnTimeoutDisconnect";
}
