namespace ValbeTia.SlotMachine
{
    /// <summary>The wild symbols of room 5600, by their codes (as Room5600SpinManager's comments give them): the plain wild
    /// and the colossal wilds of 1x4, 2x2, 3x3 and 4x4 cells.</summary>
    public enum Icon
    {
        WILD1 = 1,
        WILD2 = 11,
        WILD3 = 12,
        WILD4 = 13,
        WILD5 = 14
    }
}
