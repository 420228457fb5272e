namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes (currentMode) as room 2500 names them (GameConstants.GameMode).</summary>
    public enum SlotSpinMode
    {
        NORMAL = GameConstants.GameMode.NORMAL,
        FREESPIN = GameConstants.GameMode.FREE_SPIN
    }
}
