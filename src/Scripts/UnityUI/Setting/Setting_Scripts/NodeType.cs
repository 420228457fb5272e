namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    /// <summary>The kind of control a SettingPanelNode is: one toggle, or a group of choices (toggles or a drop-down).</summary>
    public enum NodeType
    {
        Toggle,
        ToggleGroup
    }
}
