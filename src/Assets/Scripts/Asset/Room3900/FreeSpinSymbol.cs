namespace ValbeTia.SlotMachine
{
    /// <summary>The free spin types of room 3900 (the server's FreeType, 1-7 as its free spin selection counts them; 7 is the mystery pick).</summary>
    public static class FreeSpinSymbol
    {
        public const int FREE_SPIN_S1 = 1;
        public const int FREE_SPIN_S2 = 2;
        public const int FREE_SPIN_S3 = 3;
        public const int FREE_SPIN_S4 = 4;
        public const int FREE_SPIN_S5 = 5;
        public const int FREE_SPIN_S6 = 6;
        public const int FREE_SPIN_S7 = 7;
    }
}
