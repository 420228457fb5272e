/*
 * Shows and hides the settings panel and connects its option nodes to the game. Setup hands option
 * descriptions to NodeHandler, which pairs each inspector-assigned SettingPanelNode with an
 * OptionType, initializes it and routes its value changes back to the callback given for that
 * type. Values and enable states pushed from outside go through the same type lookup. Showing and
 * hiding run through UITransitionHandler, with panelShowed and transiting allowing one transition
 * at a time; an exitMask button hides the panel when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ValbeTia.Utils.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public class SettingPanelControl : MonoBehaviour
    {
        [SerializeField]
        private NodeHandler nodeHandler;
        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private Button exitMask;

        /// <summary>
        /// Becomes true as soon as a show starts, but becomes false only when a hide finishes.
        /// </summary>
        private bool panelShowed = false;
        /// <summary>
        /// True while a show or hide animation is running; requests made during that time are
        /// ignored.
        /// </summary>
        private bool transiting = false;

        private void Awake()
        {
            exitMask.gameObject.SetActive(false);
            // The mask stays hidden until the panel shows, and clicking it hides the panel.
            exitMask.onClick.AddListener(HidePanel);
        }

        public void Setup(OptionSetupProperties[] setupPropertieses)
        {
            nodeHandler.Setup(setupPropertieses);
        }

        public void ShowPanel()
        {
            SetPanelAppear(true);
        }

        public void HidePanel()
        {
            SetPanelAppear(false);
        }

        public void TogglePanel()
        {
            // Because panelShowed stays true during a hide, toggling in the middle of a hide
            // requests another hide, which the transiting check drops.
            SetPanelAppear(!panelShowed);
        }

        public void UpdateSettingValue(OptionType identifier, object parameter)
        {
            nodeHandler.UpdateNodeValue(identifier, parameter);
        }

        public void AttemptHide()
        {
            // Clears transiting first so the hide can start even while a transition is still
            // running.
            transiting = false;
            SetPanelAppear(false);
        }

        public void SetOptionsEnable(bool toEnable, params OptionType[] optionIdentifiers)
        {
            nodeHandler.SetNodesEnable(toEnable, optionIdentifiers);
        }

        private void SetPanelAppear(bool toActive)
        {
            // Two guards: nothing happens while a transition runs, or when the panel is already in
            // the requested state.
            if (!transiting)
            if (panelShowed != toActive)
            {
                transiting = true;

                if (toActive)
                {
                    panelShowed = true;
                    transitionHandler.Show(() =>
                    {
                        transiting = false;
                    });
                }

                else
                {
                    transitionHandler.Hide(() =>
                    {
                        panelShowed = false;
                        transiting = false;
                    });
                }

                // The mask switches as soon as the request is accepted, not when the animation
                // ends.
                exitMask.gameObject.SetActive(toActive);
            }
        }

        /// <summary>
        /// Describes one option for Setup: its type, the value its node starts with, and the
        /// callback run when the user changes it.
        /// </summary>
        public class OptionSetupProperties
        {
            public OptionType optionType;
            public object initValue;
            public Action<object> clickedCallback;

            public OptionSetupProperties(OptionType optionType, object initValue, Action<object> clickedCallback)
            {
                this.optionType = optionType;
                this.initValue = initValue;
                this.clickedCallback = clickedCallback;
            }
        }

        [Serializable]
        public class NodeHandler
        {
            [SerializeField]
            private ReferenceProperties[] referencePropertieses;

            private Dictionary<SettingPanelNode, OptionType> nodeTypeDictionary;
            private OptionSetupProperties[] setupPropertieses;

            public void Setup(OptionSetupProperties[] setupPropertieses)
            {
                this.setupPropertieses = setupPropertieses;
                nodeTypeDictionary = new Dictionary<SettingPanelNode, OptionType>();

                for (int i = 0; i < referencePropertieses.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException if the same node is listed twice.
                    nodeTypeDictionary.Add(referencePropertieses[i].nodeControl, referencePropertieses[i].optionType);

                    for (int j = 0; j < setupPropertieses.Length; j++)
                    {
                        // Only the first setup entry of a matching type initializes the node; a
                        // node with no matching entry is never set up and reports no changes.
                        if (setupPropertieses[j].optionType == referencePropertieses[i].optionType)
                        {
                            referencePropertieses[i].nodeControl.Setup(setupPropertieses[j].initValue, NodeValueChanged);
                            break;
                        }
                    }
                }
            }

            public void UpdateNodeValue(OptionType identifier, object parameter)
            {
                for (int i = 0; i < referencePropertieses.Length; i++)
                {
                    // Every node with that type is updated, not just the first.
                    if (referencePropertieses[i].optionType == identifier)
                    {
                        referencePropertieses[i].nodeControl.UpdateValue(parameter);
                    }
                }
            }

            public void SetNodesEnable(bool toEnable, OptionType[] optionIdentifiers)
            {
                for (int i = 0; i < optionIdentifiers.Length; i++)
                {
                    for (int j = 0; j < referencePropertieses.Length; j++)
                    {
                        // Unlike UpdateNodeValue, this changes only the first node for each
                        // identifier.
                        if(referencePropertieses[j].optionType == optionIdentifiers[i])
                        {
                            referencePropertieses[j].nodeControl.SetEnable(toEnable);
                            break;
                        }
                    }
                }
            }

            private void NodeValueChanged(SettingPanelNode nodeControl, object parameter)
            {
                OptionType optionType = nodeTypeDictionary[nodeControl];

                for (int i = 0; i < setupPropertieses.Length; i++)
                {
                    // Every setup entry with the node's type gets its callback invoked; if none
                    // matches, the change goes nowhere.
                    if(setupPropertieses[i].optionType == optionType)
                    {
                        setupPropertieses[i].clickedCallback.Invoke(parameter);
                    }
                }
            }

            [Serializable]
            public class ReferenceProperties
            {
                public OptionType optionType;
                public SettingPanelNode nodeControl;
            }
        }

    }
}
