namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The scatter symbols of Room3500, by the numbers its reel manager tests (GameConstants.Symbol: 2 free spin, 3 bonus, 5 jackpot pot).
    /// </summary>
    public enum IconSymbol
    {
        Scatter_Freespin = GameConstants.Symbol.FREESPIN,
        Scatter_Bonus = GameConstants.Symbol.BONUS,
        Scatter_Pot = GameConstants.Symbol.JACKPOT
    }
}
