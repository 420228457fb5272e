namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of the Room5700 reels. Wild, scatter, jackpot and A to 10 as GameConstants.Symbol numbers them;
    /// no caller shows the numbers of 9, 8 and 7: the ones after 10.
    /// </summary>
    public enum SlotIcon5700
    {
        Wild = GameConstants.Symbol.WILD,
        Scatter = GameConstants.Symbol.SCATTER,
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
