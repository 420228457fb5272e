namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    /// <summary>
    /// State of the jackpot cell manager: idle, or presenting a cell.
    /// </summary>
    public enum ECellManagerState
    {
        CMS_Idle,
        CMS_Presenting
    }
}
