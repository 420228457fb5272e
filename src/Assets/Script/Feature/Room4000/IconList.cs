namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The special symbols of the Room3901 and Room4000 reels. The wild is 1 and the seven books 10 to 16 in the
    /// order Slot3901SymbolManager plays them (the symbols that Slot3900SymbolManager animates: 1, 10-16);
    /// scatter and jackpot as GameConstants.Symbol numbers them.
    /// </summary>
    public enum IconList
    {
        SndeWild = GameConstants.Symbol.WILD,
        Scatter = GameConstants.Symbol.SCATTER,
        Jackpot = GameConstants.Symbol.JACKPOT,
        BookHand = 10,
        BookEagle = 11,
        BookGoddess = 12,
        BookMask = 13,
        BookPanda = 14,
        BookBear = 15,
        BookRabbit = 16
    }
}
