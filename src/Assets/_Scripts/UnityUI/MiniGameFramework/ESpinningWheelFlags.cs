namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    /// <summary>
    /// Options of a spinning wheel, combined as a bit mask.
    /// </summary>
    [System.Flags]
    public enum ESpinningWheelFlags
    {
        SWF_ClockWise = 1 << 0,
        SWF_DontAllowDefaultBlade = 1 << 1,
        SWF_PreloadBlades = 1 << 2
    }
}
