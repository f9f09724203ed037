namespace ru.evrevex.api
{
    /// <summary>
    /// Lobby event types: field 2 (StepId) of a "127" new-event reply.
    /// </summary>
    public static class InitLobby
    {
        public const int DAILY_BONUS = 0;
        public const int ALERT_NEW_MEDALS = 1;
        public const int NOTIFICATIONS = 2;
    }
}
