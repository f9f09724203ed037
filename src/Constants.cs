/// <summary>
/// Global event names raised by the game blocks and routed by the assigners.
/// </summary>
public static class Constants
{
	public const string EVENT_ON_START_TIMER = "on_start_timer";
	public const string EVENT_ON_STOP_TIMER = "on_stop_timer";
	public const string EVENT_ON_BUTTONS_SHOW = "on_buttons_show";
	public const string EVENT_ON_BUTTONS_HIDE = "on_buttons_hide";
	public const string EVENT_ON_TABLE_REFRESH = "on_table_refresh";
	public const string EVENT_ON_OPPONENT_CONNECTION_TROUBLE = "on_opponent_connection_trouble";
	public const string EVENT_ON_SHOW_CHAT_MSG = "on_show_chat_msg";
	public const string EVENT_ON_HAND_REFRESH_CARD = "on_hand_refresh_card";
	public const string EVENT_ON_HAND_SET_COINS_UP = "on_hand_set_coins_up";
}
