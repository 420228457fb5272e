namespace ValbeTia.SlotMachine
{
    /// <summary>The symbol codes of the reels as the server sends them (GameConstants.Symbol; the scatter starts the free spins).</summary>
    public static class SlotIconEnumManager
    {
        public enum IconCode
        {
            EMPTY_ICON = 0,
            WILD = GameConstants.Symbol.WILD,
            SCATTER = GameConstants.Symbol.FREESPIN,
            BONUS = GameConstants.Symbol.BONUS,
            JACKPOT = GameConstants.Symbol.JACKPOT,
            ZERO_LINE,
            ABILITY_VALUE1,
            ABILITY_VALUE2,
            ABILITY_VALUE3,
            ABILITY_VALUE4,
            ABILITY_VALUE5,
            ABILITY_VALUE6,
            ABILITY_SCORE1,
            ABILITY_SCORE2,
            ABILITY_SCORE3,
            ABILITY_SCORE4,
            ABILITY_SCORE5,
            ABILITY_SCORE6,
            CHEST_GOLD,
            CHEST_SILVER,
            CHEST_BRONZE
        }
    }
}
