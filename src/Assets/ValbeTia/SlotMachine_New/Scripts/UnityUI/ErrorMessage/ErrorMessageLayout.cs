namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    /// <summary>
    /// Buttons an error message panel shows: none (not prompted), one confirm, or yes and no.
    /// </summary>
    public enum ErrorMessageLayout
    {
        Nothing,
        Confirm,
        YesNo
    }
}
