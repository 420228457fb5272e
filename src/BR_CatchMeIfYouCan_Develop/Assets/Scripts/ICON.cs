namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of Room4500 that its reel and line managers test.
    /// WILD, SCATTER, BONUS and JP take the numbers the room's other managers use (1 wild, 2 free spin scatter,
    /// 3 bonus, 5 jackpot); nothing shows the numbers of the three reel-bound wilds, so they follow in the order
    /// the line manager lists them.
    /// </summary>
    public enum ICON
    {
        WILD = 1,
        SCATTER = 2,
        BONUS = 3,
        JP = 5,
        WILD_ONLY_REEL2 = 6,
        WILD_ONLY_REEL3 = 7,
        WILD_ONLY_REEL1_REEL2 = 8
    }
}
