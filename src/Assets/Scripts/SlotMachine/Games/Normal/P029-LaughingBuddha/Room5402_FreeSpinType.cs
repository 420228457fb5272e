namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin choices of room 5402 (the server's FreeType). Nothing shows their numbers: they are numbered
    /// from 1 (0: no choice) in the order Room5402SpinManager lists them.
    /// </summary>
    public enum Room5402_FreeSpinType
    {
        FREE_5_TIMES = 1,
        FREE_15_TIMES = 2,
        FREE_12_TIMES = 3,
        FREE_10_TIMES = 4
    }
}
