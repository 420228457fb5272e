namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The wild symbols of Room5600, by the numbers the room's spin and line managers use
    /// (1 the plain wild, 11 the 1x4 reel wild, 12 the 2x2, 13 the 3x3, 14 the 4x4).
    /// Nothing shows the number of BLANK, the empty place; it is 0, a number no symbol takes.
    /// </summary>
    public enum SYM_LOGIC_INDEX
    {
        BLANK = 0,
        WILD_1X1 = GameConstants.Symbol.WILD,
        WILD_4X1 = 11,
        WILD_2X2 = 12,
        WILD_3X3 = 13,
        WILD_4X4 = 14
    }
}
