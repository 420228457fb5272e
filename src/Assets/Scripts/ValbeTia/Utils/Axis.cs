namespace ValbeTia.Utils
{
    /// <summary>
    /// The axes that CommonFunction.TweenScale scales. Only the member its callers use.
    /// </summary>
    public enum Axis
    {
        XY
    }
}
