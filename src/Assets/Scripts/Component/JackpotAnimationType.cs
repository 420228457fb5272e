namespace ValbeTia.SlotMachine.Component
{
    /// <summary>The jackpot whose win animation plays, numbered as the server's jackpot type (GameConstants.Jackpot).</summary>
    public enum JackpotAnimationType
    {
        Grand = GameConstants.Jackpot.GRAND,
        Major = GameConstants.Jackpot.MAJOR,
        Minor = GameConstants.Jackpot.MINOR,
        Mini = GameConstants.Jackpot.MINI
    }
}
