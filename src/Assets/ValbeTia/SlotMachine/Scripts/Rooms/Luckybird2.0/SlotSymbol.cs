namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbol codes of the rooms that name them so. Room 3100 (Lucky Bird): as its spin manager's comments give
    /// them (the left, middle and right bird pieces, the bonus bird). Room 3000: its specials as GameConstants.Symbol
    /// numbers them (the scatter starts the free spins, the expanding wild).
    /// </summary>
    public static class SlotSymbol
    {
        public const int WILD = 1;
        public const int LEFT = 2;
        public const int MIDDLE = 3;
        public const int RIGHT = 4;
        public const int JACKPOT = 5;
        public const int BONUS = 24;

        public const int Scatter = GameConstants.Symbol.FREESPIN;
        public const int Jackpot = GameConstants.Symbol.JACKPOT;
        public const int ExpandWild = GameConstants.Symbol.EXPANDING_WILD;
    }
}
