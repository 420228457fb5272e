/*
 * A setting node backed by a UI Dropdown whose options are labels looked up in stringReferences by
 * id. InitNode builds the option list from its parameter. After that, values flow as dropdown
 * indexes in both directions: Dropdown events go to ValueChanged, and UpdateNodeValue sets the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public class StringDropDownNode : SettingPanelNode
    {
        [SerializeField]
        private Dropdown dropDown;

        [SerializeField]
        protected List<StringReference> stringReferences;
        [SerializeField]
        private string fallbackString;

        /// <summary>
        /// Ids in option order: valueRef[i] is the id behind option i.
        /// </summary>
        private List<int> valueRef;

        protected virtual void Awake()
        {
            dropDown.onValueChanged.AddListener(OnValueUpdated);
        }

        protected override NodeType GetNodeType()
        {
            return NodeType.ToggleGroup;
        }

        protected override void InitNode(object parameter)
        {
            // The first element is the index of the selected option and the rest are ids; for
            // example, [1, 0, 2, 3] selects the second of the options for ids 0, 2 and 3. RemoveAt
            // changes the list that was passed in.
            List<int> finalIndexs = (List<int>)parameter;
            
            int activeIndex = finalIndexs[0];
            finalIndexs.RemoveAt(0);

            valueRef = finalIndexs;

            List<string> options = new List<string>();

            for (int i = 0; i < valueRef.Count; i++)
            {
                // Each id needs an entry in stringReferences to supply its label.
                options.Add(stringReferences.Find(x => x.id == valueRef[i]).stringKey);
            }

            dropDown.AddOptions(options);
            dropDown.value = activeIndex;
            // Setting dropDown.value raises onValueChanged only when the index actually changes,
            // so the base class drops whichever of that event or this call comes first.
            ValueChanged(activeIndex);
        }

        protected override void UpdateNodeValue(object parameter)
        {
            // Indexes at or past the option count are ignored.
            if ((int)parameter >= dropDown.options.Count)
            {
                return;
            }

            dropDown.value = (int)parameter;
        }

        public override void SetEnable(bool toEnable)
        {
            dropDown.interactable = toEnable;
        }

        private void OnValueUpdated(int index)
        {
            ValueChanged(index);
        }

        [Serializable]
        public class StringReference
        {
            public int id;
            public string stringKey;
        }
    }
}
