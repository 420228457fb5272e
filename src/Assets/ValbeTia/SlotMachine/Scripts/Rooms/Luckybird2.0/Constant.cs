namespace ValbeTia.SlotMachine
{
    /// <summary>The rooms' reel constants: how many bonus symbols a feature needs (the 3 that the other rooms pass), and the reel patterns.</summary>
    public static class Constant
    {
        public const int REEL_BONUS = 3;

        public class ReelPattern : SlotMachine.ReelPattern
        {
        }
    }
}
