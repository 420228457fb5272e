namespace ValbeTia.SlotMachine
{
    /// <summary>The special symbols of room 2500: the coin scatter (3), the free spin bonus that counts on the middle row (8201, as its reel
    /// manager reads it) and the jackpot (GameConstants.Symbol).</summary>
    public enum SlotIconCode
    {
        Bonus = GameConstants.Symbol.BONUS,
        Jackpot = GameConstants.Symbol.JACKPOT,
        BonusFs = 8201
    }
}
