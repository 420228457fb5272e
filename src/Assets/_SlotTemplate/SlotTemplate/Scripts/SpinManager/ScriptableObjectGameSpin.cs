namespace ValbeTia.SlotMachine
{
    /// <summary>The game spin settings of Room2200: its play modes, by the game mode numbers (GameConstants.GameMode).</summary>
    public static class ScriptableObjectGameSpin
    {
        /// <summary>The play modes of Room2200 (its spin manager's currentMode).</summary>
        public static class Mode
        {
            public const int MainGame = GameConstants.GameMode.NORMAL;
            public const int FreeSpin = GameConstants.GameMode.FREE_SPIN;
        }
    }
}
