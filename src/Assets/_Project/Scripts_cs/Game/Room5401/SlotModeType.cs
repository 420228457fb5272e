namespace ValbeTia.SlotMachine
{
    /// <summary>The play mode of Room5401 (its spin manager's currentMode), by the game mode numbers (GameConstants.GameMode).</summary>
    public enum SlotModeType
    {
        NORMAL = GameConstants.GameMode.NORMAL
    }
}
