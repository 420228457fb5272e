namespace ValbeTia.SlotMachine
{
    /// <summary>The play modes of Room2500 and Room2600 (their spin manager's currentMode), by the game mode numbers (GameConstants.GameMode).</summary>
    public static class ReelSpinManagerType
    {
        public const int SINGLESPIN = GameConstants.GameMode.NORMAL;
        public const int FREESPIN = GameConstants.GameMode.FREE_SPIN;
        // Auto play is counted by AutoSpinCount, never held in currentMode: where Room2500 asks for AUTOSPIN the
        // other rooms ask for currentMode 1, the free spin mode.
        public const int AUTOSPIN = GameConstants.GameMode.FREE_SPIN;
    }
}
