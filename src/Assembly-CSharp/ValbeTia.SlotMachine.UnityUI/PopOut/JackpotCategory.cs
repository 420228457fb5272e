namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    /// <summary>The jackpot tiers, in the order of the server's jackpot type (GameConstants.Jackpot).</summary>
    public enum JackpotCategory
    {
        Grand,
        Major,
        Minor,
        Mini
    }
}
