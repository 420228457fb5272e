namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room2300 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public enum EnterFeature
    {
        FreeSpin = GameConstants.GameMode.FREE_SPIN
    }
}
