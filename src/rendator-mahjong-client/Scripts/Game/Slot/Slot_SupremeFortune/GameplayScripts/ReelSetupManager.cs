namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of the Room5100 reels. Numbers as the Room5100 spin, symbol and line managers test them:
    /// wild 1, the wolf (sticky wild) 61, jackpot 5, free spin 25; burn is the room's other special symbol, 3.
    /// </summary>
    public static class ReelSetupManager
    {
        public enum IconType
        {
            wild = 1,
            burn = 3,
            jackpot = 5,
            freespin = 25,
            wolf = 61
        }
    }
}
