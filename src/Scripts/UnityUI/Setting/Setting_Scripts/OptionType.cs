namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    /// <summary>
    /// The options of the setting panel.
    /// </summary>
    public enum OptionType
    {
        ToggleBGM,
        ToggleSFX,
        ToggleQuickSpin,
        SelectLanguage,
        ToggleVibration
    }
}
