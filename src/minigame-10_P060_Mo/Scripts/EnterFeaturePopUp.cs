namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room5900 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public static class EnterFeaturePopUp
    {
        public const int FREESPINENTER = GameConstants.GameMode.FREE_SPIN;
    }
}
