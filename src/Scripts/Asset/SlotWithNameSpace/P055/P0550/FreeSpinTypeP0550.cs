namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin types of Room5400 (the server's "FreeType"), each with its win multiplier.
    /// Nothing shows the numbers: they count from 1 (0 is no free spin) in the order the spin manager lists them.
    /// </summary>
    public enum FreeSpinTypeP0550
    {
        MULTIPLIER_2X = 1,
        MULTIPLIER_3X = 2,
        MULTIPLIER_4X = 3,
        MULTIPLIER_5X = 4
    }
}
