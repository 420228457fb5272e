namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Pages of Room 6100's help (HelpManagerV3.Show(page)). Nothing shows the page numbers;
    /// SPIN_THE_WHEEL, the only page the room opens by name, is numbered 0 (the first page).
    /// </summary>
    public enum HelpIndices
    {
        SPIN_THE_WHEEL = 0
    }
}
