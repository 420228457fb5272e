namespace ValbeTia.SlotMachine
{
    /// <summary>The game mode (currentMode) in which room 3901's free spins start with the player's selection: the pre free spin (GameConstants.GameMode).</summary>
    public enum SlotFreeSpinType
    {
        /// <summary>
        /// Holds the same value as PRE_FREE_SPIN, so it compares equal to currentMode in that mode.
        /// </summary>
        SELECTION = GameConstants.GameMode.PRE_FREE_SPIN
    }
}
