namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The special symbols of Room3200, by the numbers its spin manager uses
    /// (1 wild, 2 board scatter, 3 ang pow bonus, 5 fan jackpot).
    /// </summary>
    public enum ICON3200
    {
        WILD = GameConstants.Symbol.WILD,
        SCATTER = GameConstants.Symbol.FREESPIN,
        BONUS = GameConstants.Symbol.BONUS,
        JACKPOT = GameConstants.Symbol.JACKPOT
    }
}
