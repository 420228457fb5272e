namespace ValbeTia.SlotMachine
{
    /// <summary>The slot machines' line bets and bet factors, each named by its value.</summary>
    public static class ESlotMachine
    {
        public const int Bet100 = 100;
        public const int Bet200 = 200;
        public const int Bet500 = 500;
        public const int Bet1000 = 1000;
        public const int Bet2000 = 2000;
        public const int Bet5000 = 5000;
        public const int Bet10000 = 10000;
        public const int Bet20000 = 20000;
        public const int Bet50000 = 50000;
        public const int Bet100000 = 100000;

        public const int Factor20 = 20;
    }
}
