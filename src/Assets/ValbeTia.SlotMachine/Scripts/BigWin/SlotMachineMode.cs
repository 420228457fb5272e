namespace ValbeTia.SlotMachine.CustomBigWin
{
    /// <summary>
    /// The slot's current mode (SpinManager.currentMode) as the big wins read it:
    /// normal mode is 0 and free spin mode is 1 (CustomBigWinRoom3200.PlayCurrentModeBGM, GameConstants.GameMode).
    /// </summary>
    public enum SlotMachineMode
    {
        Normal = 0,
        FreeSpin = 1
    }
}
