namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 3600's reel manager names them (GameConstants.GameMode).</summary>
    public static class PlayingMode
    {
        public const int NORMAL = GameConstants.GameMode.NORMAL;
    }
}
