namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols that the rooms' spin and reel managers look for by name. Numbers as the Room3900 reels
    /// test them (wild 1, the red monkey jackpot 5, the extra free spin 25); scatter and jackpot as
    /// GameConstants.Symbol numbers them.
    /// </summary>
    public enum SlotIcon
    {
        Wild = GameConstants.Symbol.WILD,
        Scatter = GameConstants.Symbol.SCATTER,
        Jackpot = GameConstants.Symbol.JACKPOT,
        RedMonkey = 5,
        ExtraFreeSpin = 25
    }
}
