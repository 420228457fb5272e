namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room3000 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public enum UIFeatureMode
    {
        FreeSpin = GameConstants.GameMode.FREE_SPIN
    }
}
