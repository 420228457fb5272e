namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The row a big wild of Room5600 starts on, counted from the top row (0), as the spin manager scans the reels.
    /// </summary>
    public enum SYM_ROW_INDEX
    {
        TOP = 0,
        MIDDLE = 1,
        BOTTOM = 2
    }
}
