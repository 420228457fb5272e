namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbol codes the Room3000 and Room3100 spin managers test, as their reels number them: Room3100's wild 1,
    /// the left, middle and right parts 2, 3, 4, jackpot 5 and bonus 24; Room3000's scatter 2, jackpot 5 and the
    /// expanding wild (GameConstants.Symbol.EXPANDING_WILD).
    /// </summary>
    public static class SlotSymbol
    {
        public const int WILD = GameConstants.Symbol.WILD;
        public const int LEFT = 2;
        public const int MIDDLE = 3;
        public const int RIGHT = 4;
        public const int JACKPOT = GameConstants.Symbol.JACKPOT;
        public const int BONUS = 24;

        public const int Scatter = 2;
        public const int Jackpot = GameConstants.Symbol.JACKPOT;
        public const int ExpandWild = GameConstants.Symbol.EXPANDING_WILD;
    }
}
