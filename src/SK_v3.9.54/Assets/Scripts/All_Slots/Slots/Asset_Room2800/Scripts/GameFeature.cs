namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room2800 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public static class GameFeature
    {
        public const int FREE_SPIN = GameConstants.GameMode.FREE_SPIN;
    }
}
