namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The reels of room 2900 that its reel manager swaps in the stop sound scheme: the middle reel, which stops last
    /// and alone sounds on an instant stop, counts as the last reel, and the last reel takes the middle's place.
    /// Nothing shows the numbers but that scheme: they are the middle and the last of five reels.
    /// </summary>
    public enum Room2900Reel
    {
        Jackpot = 2,
        Bonus = 4
    }
}
