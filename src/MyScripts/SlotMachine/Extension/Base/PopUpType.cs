namespace ValbeTia.SlotMachine
{
    /// <summary>The feature pop-ups shown on entering a game mode, by the mode's number.</summary>
    public static class PopUpType
    {
        public const int TYPE_FREE = GameConstants.GameMode.FREE_SPIN;
        public const int TYPE_BONUS = GameConstants.GameMode.BONUS;
    }
}
