namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of Room4500 that its reel and line managers test.
    /// WILD, SCATTER, BONUS and JP take the framework's numbers (GameConstants.Symbol), as the room's spin manager
    /// counts them; nothing shows the numbers of the three reel-bound wilds, so they follow in the order
    /// the line manager lists them.
    /// </summary>
    public enum ICON
    {
        WILD = GameConstants.Symbol.WILD,
        SCATTER = GameConstants.Symbol.FREESPIN,
        BONUS = GameConstants.Symbol.BONUS,
        JP = GameConstants.Symbol.JACKPOT,
        WILD_ONLY_REEL2 = 6,
        WILD_ONLY_REEL3 = 7,
        WILD_ONLY_REEL1_REEL2 = 8
    }
}
