namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 3100 names them: a paid spin or a free spin (GameConstants.GameMode).</summary>
    public static class SourceOfWin
    {
        public const int Pay = GameConstants.GameMode.NORMAL;
        public const int FreeSpin = GameConstants.GameMode.FREE_SPIN;
    }
}
