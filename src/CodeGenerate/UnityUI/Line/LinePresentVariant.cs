namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>How the winning lines are presented: all at once or one by one.</summary>
    public enum LinePresentVariant
    {
        Normal,
        Full,
        ShowAll,
        OneByOne,
        ShowOneByOne
    }
}
