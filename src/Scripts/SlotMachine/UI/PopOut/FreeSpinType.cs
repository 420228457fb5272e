namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>The kind of free spin a FreeSpinPopOutProperty shows its pop-out panel for.</summary>
    public enum FreeSpinType
    {
        Normal,
        Parallel
    }
}
