namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>The big win levels, from the smallest.</summary>
    public enum BigWinType
    {
        BigWin,
        SuperWin,
        MegaWin,
        UltraWin
    }
}
