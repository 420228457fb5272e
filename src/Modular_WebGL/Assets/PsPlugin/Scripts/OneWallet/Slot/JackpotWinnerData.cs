namespace DrataVik.Slot
{
    /// <summary>
    /// One winner of a jackpot category, as the jackpot status response lists it.
    /// </summary>
    [System.Serializable]
    public class JackpotWinnerData
    {
        public string amount;
        public string playerName;
        public string slotId;
        public string date;
        public string time;
    }
}
