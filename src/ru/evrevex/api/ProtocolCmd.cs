namespace ru.evrevex.api
{
    /// <summary>
    /// Game server command numbers: field 0 of a reply (IResponseCmd.Cmd).
    /// </summary>
    public static class ProtocolCmd
    {
        public const int BEGIN_STEP = 30;
        public const int END_TURN = 33;
        public const int NEW_PLAYER_CONNECT = 52;
        public const int PLAYER_LEAVE = 53;
    }
}
