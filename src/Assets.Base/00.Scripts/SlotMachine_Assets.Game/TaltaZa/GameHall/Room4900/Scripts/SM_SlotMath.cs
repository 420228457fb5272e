namespace ValbeTia.SlotMachine
{
    /// <summary>The slot's symbol codes as room 4900 names them (GameConstants.Symbol: the scatter starts the free spins).</summary>
    public static class SM_SlotMath
    {
        public enum SYMBOL_CODE
        {
            SYMBOL_WILD = GameConstants.Symbol.WILD,
            SYMBOL_SCATTER = GameConstants.Symbol.FREESPIN,
            SYMBOL_BONUS = GameConstants.Symbol.BONUS,
            SYMBOL_JACKPOT = GameConstants.Symbol.JACKPOT
        }
    }
}
