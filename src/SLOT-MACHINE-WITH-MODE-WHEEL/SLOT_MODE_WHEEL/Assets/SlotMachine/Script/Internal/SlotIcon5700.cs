namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of Room5700 that its reel manager uses. They take the framework's numbers (GameConstants.Symbol; wild 1
    /// as in the room's line manager, A to 10 the minor symbols 101-105); nothing shows 9, 8 and 7, which follow on.
    /// </summary>
    public enum SlotIcon5700
    {
        Wild = GameConstants.Symbol.WILD,
        Scatter = GameConstants.Symbol.FREESPIN,
        Jackpot = GameConstants.Symbol.JACKPOT,
        A = GameConstants.Symbol.MINOR_A,
        K = GameConstants.Symbol.MINOR_K,
        Q = GameConstants.Symbol.MINOR_Q,
        J = GameConstants.Symbol.MINOR_J,
        Ten = GameConstants.Symbol.MINOR_10,
        Nine = 106,
        Eight = 107,
        Seven = 108
    }
}
