namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// State of a 3D jackpot reel.
    /// </summary>
    public enum EReelState
    {
        RS_Spinning,
        RS_Stopped
    }
}
