namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of Room5700 that its reel manager uses. Wild is 1 as in the room's line manager; Scatter and
    /// Jackpot take the framework's numbers (2, 5). Nothing shows the card symbols' numbers: they take the low pay
    /// symbols' range (101 on) in the order the reel manager lists them.
    /// </summary>
    public enum SlotIcon5700
    {
        Wild = 1,
        Scatter = 2,
        Jackpot = 5,
        A = 101,
        K = 102,
        Q = 103,
        J = 104,
        Ten = 105,
        Nine = 106,
        Eight = 107,
        Seven = 108
    }
}
