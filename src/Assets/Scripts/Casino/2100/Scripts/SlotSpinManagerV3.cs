namespace ValbeTia.SlotMachine
{
    /// <summary>The V3 slot spin's play modes, as room 2100's reel manager compares the spin manager's currentMode with them (GameConstants.GameMode).</summary>
    public static class SlotSpinManagerV3
    {
        public static class PLAY_MODE
        {
            public const int BASE = GameConstants.GameMode.NORMAL;
        }
    }
}
