namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Which reels of a machine can hold a symbol, a flag a reel from the left: R5_234 is five reels, the
    /// symbol on the second, third and fourth. CommonFunction.CheckCanPlaySoundScheme and CheckCanDoClimax read them.
    /// </summary>
    public class ReelPattern
    {
        public static readonly bool[] R3_123 = { true, true, true };
        public static readonly bool[] R5_123 = { true, true, true, false, false };
        public static readonly bool[] R5_12345 = { true, true, true, true, true };
        public static readonly bool[] R5_135 = { true, false, true, false, true };
        public static readonly bool[] R5_15 = { true, false, false, false, true };
        public static readonly bool[] R5_234 = { false, true, true, true, false };
        public static readonly bool[] R5_24 = { false, true, false, true, false };
        public static readonly bool[] R5_345 = { false, false, true, true, true };
        public static readonly bool[] R5_35 = { false, false, true, false, true };
        public static readonly bool[] R6_123 = { true, true, true, false, false, false };
        public static readonly bool[] R6_123456 = { true, true, true, true, true, true };
        public static readonly bool[] R6_16 = { true, false, false, false, false, true };
        public static readonly bool[] R6_2345 = { false, true, true, true, true, false };
    }

    /// <summary>The reel patterns under the name that the V3 rooms use.</summary>
    public static class ProjectConstantV3
    {
        public class ReelPattern : SlotMachine.ReelPattern
        {
        }
    }
}
