namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Events a line present executor fires to its listeners.
    /// </summary>
    public enum PresentExecutorActionIdentifier
    {
        ShowIndividual
    }
}
