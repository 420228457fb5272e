namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// State of a jackpot reel: not started, spinning, stopping on its result, stopped.
    /// </summary>
    public enum JackpotReelState
    {
        None,
        Spinning,
        Stopping,
        Stopped
    }
}
