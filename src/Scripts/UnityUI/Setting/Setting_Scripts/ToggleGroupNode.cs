/*
 * A setting node over a SingleActiveToggleGroup, where the value is the index of the active
 * toggle. Initial and pushed values both select through ManualSetActive, and the group's
 * registered callback forwards user selections to ValueChanged.
 */
using UnityEngine;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public class ToggleGroupNode : SettingPanelNode
    {
        [SerializeField]
        private SingleActiveToggleGroup toggleGroupComponent;

        private void Awake()
        {
            toggleGroupComponent.RegisterCallback(OnValueUpdated);
        }

        protected override NodeType GetNodeType()
        {
            return NodeType.ToggleGroup;
        }

        protected override void InitNode(object parameter)
        {
            toggleGroupComponent.ManualSetActive((int)parameter);
        }

        protected override void UpdateNodeValue(object parameter)
        {
            toggleGroupComponent.ManualSetActive((int)parameter);
        }

        /// <summary>
        /// Enabling or disabling applies to every toggle registered with the group.
        /// </summary>
        public override void SetEnable(bool toEnable)
        {
            toggleGroupComponent.SetRegisteredTogglesEnable(toEnable);
        }

        private void OnValueUpdated(int index)
        {
            ValueChanged(index);
        }
    }
}
