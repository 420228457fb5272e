namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
    /// <summary>
    /// The buttons of the top bar.
    /// </summary>
    public enum TopBarButtonType
    {
        Home,
        Jackpot,
        Setting,
        Help,
        Expand
    }
}
