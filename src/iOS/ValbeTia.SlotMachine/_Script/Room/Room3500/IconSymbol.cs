namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The scatter symbols of Room3500, by the numbers its reel manager tests (2 free spin, 3 bonus, 5 jackpot pot).
    /// </summary>
    public enum IconSymbol
    {
        Scatter_Freespin = 2,
        Scatter_Bonus = 3,
        Scatter_Pot = 5
    }
}
