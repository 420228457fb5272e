namespace ValbeTia.SlotMachine
{
    /// <summary>The game modes of a slot room by their numbers (GameConstants.GameMode), as the pop-ups and big wins name them.</summary>
    public static class SlotGameMode
    {
        public const int Normal = GameConstants.GameMode.NORMAL;
        public const int FreeSpin = GameConstants.GameMode.FREE_SPIN;
        public const int FREE = GameConstants.GameMode.FREE_SPIN;
        public const int Bonus = GameConstants.GameMode.BONUS;
    }
}
