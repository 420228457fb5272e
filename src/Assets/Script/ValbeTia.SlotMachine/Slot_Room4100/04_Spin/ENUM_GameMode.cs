namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 4100 names them (GameConstants.GameMode).</summary>
    public enum ENUM_GameMode
    {
        NORMAL = GameConstants.GameMode.NORMAL,
        FREE_SPIN = GameConstants.GameMode.FREE_SPIN,
        BONUS = GameConstants.GameMode.BONUS
    }
}
