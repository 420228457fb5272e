namespace ValbeTia.SlotMachine
{
    /// <summary>The feature symbols of room 6100 as its spin manager counts them on the reels (GameConstants.Symbol).</summary>
    public enum IconType
    {
        FREE_SPIN = GameConstants.Symbol.FREESPIN,
        BONUS = GameConstants.Symbol.BONUS,
        JACKPOT = GameConstants.Symbol.JACKPOT
    }
}
