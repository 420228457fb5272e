namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The special symbols of Room6000, by the numbers its spin manager counts (3 bonus, 5 jackpot, 25 free spin scatter).
    /// </summary>
    public enum P06005Symbol5900
    {
        Bonus = GameConstants.Symbol.BONUS,
        Jackpot = GameConstants.Symbol.JACKPOT,
        Scatter = 25
    }
}
