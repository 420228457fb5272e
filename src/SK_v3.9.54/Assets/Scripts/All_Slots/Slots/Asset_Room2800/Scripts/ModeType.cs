namespace ValbeTia.SlotMachine
{
    /// <summary>The play mode of Room2800 (its spin manager's currentMode), by the game mode numbers (GameConstants.GameMode).</summary>
    public static class ModeType
    {
        public const int FreeSpin = GameConstants.GameMode.FREE_SPIN;
    }
}
