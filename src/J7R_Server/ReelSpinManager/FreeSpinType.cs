namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin types of Room6000 (the server's "FreeType") that set the free spin multiplier.
    /// Nothing shows the numbers: they count from 1 (0 is no free spin) in the order the spin manager lists them.
    /// </summary>
    public enum FreeSpinType
    {
        FIRST_START_NORMAL = 1,
        BONUS_3_5 = 2,
        BONUS_BYPASS_3_5 = 3,
        FIRST_START_START_BONUS_3_5 = 4,
        BONUS_4_5 = 5,
        BONUS_BYPASS_4_5 = 6,
        FREE_START = 7
    }
}
