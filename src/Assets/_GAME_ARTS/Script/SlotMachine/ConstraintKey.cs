namespace ValbeTia.SlotMachine
{
    /// <summary>The play modes as rooms 2700 and 2900 compare the spin manager's currentMode with them: the super mode is the
    /// free spins (GameConstants.GameMode; room 3100's same win sound code compares with 1).</summary>
    public static class ConstraintKey
    {
        public static class PlayMode
        {
            public const int Super = GameConstants.GameMode.FREE_SPIN;
        }
    }
}
