namespace ValbeTia.SlotMachine
{
    /// <summary>The spin modes of room 1900 (Platypus), as its reel manager compares the spin manager's currentMode with them (GameConstants.GameMode).</summary>
    public static class PlatypusSpinManager
    {
        public static class SpinMode
        {
            public const int Slot = GameConstants.GameMode.NORMAL;
        }
    }
}
