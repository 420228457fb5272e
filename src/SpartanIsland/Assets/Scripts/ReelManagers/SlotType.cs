namespace ValbeTia.SlotMachine
{
    /// <summary>The play mode of Room3700 (its spin manager's currentMode), by the game mode numbers (GameConstants.GameMode).</summary>
    public static class SlotType
    {
        public const int NORMAL = GameConstants.GameMode.NORMAL;
    }
}
