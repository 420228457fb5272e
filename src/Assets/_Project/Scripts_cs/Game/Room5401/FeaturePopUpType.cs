namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room5401 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public enum FeaturePopUpType
    {
        FreeSpin = GameConstants.GameMode.FREE_SPIN
    }
}
