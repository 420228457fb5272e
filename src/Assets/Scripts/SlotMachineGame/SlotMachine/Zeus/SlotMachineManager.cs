namespace ValbeTia.SlotMachine
{
    /// <summary>The slot machine's modes as room 500 compares the spin manager's currentMode with them: in the bonus is in the
    /// free spins, which keep their own music (GameConstants.GameMode).</summary>
    public static class SlotMachineManager
    {
        public static class Mode
        {
            public const int InBonus = GameConstants.GameMode.FREE_SPIN;
        }
    }
}
