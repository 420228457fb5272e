namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The wild symbols of room 3900: the wild, and the wild that each free spin type shows in its place. Its line
    /// manager counts the codes 10-19 as wilds; nothing shows their order, so they follow the free spin types from 11.
    /// </summary>
    public enum HighPartEnum
    {
        WILD = GameConstants.Symbol.WILD,
        FREE_SPIN_S1 = 11,
        FREE_SPIN_S2 = 12,
        FREE_SPIN_S3 = 13,
        FREE_SPIN_S4 = 14,
        FREE_SPIN_S5 = 15,
        FREE_SPIN_S6 = 16,
        FREE_SPIN_S7 = 17
    }
}
