namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The server's CurrentMode of the Room3700 free spin features. Freespin as GameConstants.GameMode.FREE_SPIN;
    /// no caller shows the numbers of the wheel and the gamble door: the next ones, in the order the callers list them.
    /// </summary>
    public enum CFreeSpinMode
    {
        Freespin = GameConstants.GameMode.FREE_SPIN,
        WHEEL = 2,
        GAMBLEDOOR = 3
    }
}
