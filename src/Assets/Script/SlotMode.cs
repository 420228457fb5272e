namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 3900's spin manager names them (GameConstants.GameMode).</summary>
    public static class SlotMode
    {
        public const int Normal = GameConstants.GameMode.NORMAL;
        public const int Free = GameConstants.GameMode.FREE_SPIN;
    }
}
