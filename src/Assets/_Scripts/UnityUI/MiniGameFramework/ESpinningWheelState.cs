namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    /// <summary>
    /// State of a spinning wheel: idle, spinning, finishing its spin.
    /// </summary>
    public enum ESpinningWheelState
    {
        SWS_Idle,
        SWS_Spinning,
        SWS_FinishSpinning
    }
}
