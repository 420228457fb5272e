/*
 * A setting node over a single Toggle whose value is a bool. User changes reach ValueChanged
 * through onValueChanged, and UpdateNodeValue forces a change event even when the toggle already
 * holds the value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public class ToggleNode : SettingPanelNode
    {
        [SerializeField]
        private Toggle toggleComponent;

        private void Awake()
        {
            toggleComponent.onValueChanged.AddListener(OnValueUpdated);
        }

        protected override NodeType GetNodeType()
        {
            return NodeType.Toggle;
        }

        protected override void InitNode(object parameter)
        {
            toggleComponent.isOn = (bool)parameter;
        }

        protected override void UpdateNodeValue(object parameter)
        {
            // Toggle.isOn raises onValueChanged only on an actual change, so an equal value is
            // flipped first. Listeners then see two events, the last carrying the requested value:
            // with isOn true and a parameter of true, they get false and then true.
            if (toggleComponent.isOn == (bool)parameter)
            {
                toggleComponent.isOn = !(bool)parameter;
            }

            toggleComponent.isOn = (bool)parameter;
        }

        public override void SetEnable(bool toEnable)
        {
            toggleComponent.interactable = toEnable;
        }

        private void OnValueUpdated(bool state)
        {
            ValueChanged(state);
        }
    }
}
