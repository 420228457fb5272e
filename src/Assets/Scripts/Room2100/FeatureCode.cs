namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 2100 names them (GameConstants.GameMode).</summary>
    public enum FeatureCode
    {
        BASE_GAME = GameConstants.GameMode.NORMAL,
        FREE_SPIN = GameConstants.GameMode.FREE_SPIN
    }
}
