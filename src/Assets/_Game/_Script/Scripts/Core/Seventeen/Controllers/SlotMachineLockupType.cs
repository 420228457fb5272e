namespace ValbeTia.SlotMachine
{
    /// <summary>The feature whose enter pop-up Room3700 shows, by the game mode numbers (GameConstants.GameMode).</summary>
    public enum SlotMachineLockupType
    {
        FreeSpin = GameConstants.GameMode.FREE_SPIN
    }
}
