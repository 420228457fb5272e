namespace ValbeTia.SlotMachine
{
    /// <summary>The server's game modes of a spin (currentMode) as Room5700SpinManager names them (GameConstants.GameMode).</summary>
    public enum PlayType
    {
        Normal = GameConstants.GameMode.NORMAL,
        FreeSpin = GameConstants.GameMode.FREE_SPIN,
        BonusGame = GameConstants.GameMode.BONUS,
        Jackpot = GameConstants.GameMode.JACKPOT
    }
}
