/*
 * Base class for setting controls. Setup records the node type and the change callback, arms a
 * one-shot block and then calls the subclass's InitNode. Subclasses report user changes through
 * ValueChanged, which drops the first call after Setup so that the initial value does not reach
 * the callback.
 */
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public abstract class SettingPanelNode : MonoBehaviour
    {
        public NodeType ThisNodeType
        {
            get { return nodeType; }
        }

        private NodeType nodeType;

        private Action<SettingPanelNode, object> valueChangedCallback;
        /// <summary>
        /// Armed by every Setup call; the next ValueChanged, from any source, is swallowed and
        /// clears the flag.
        /// </summary>
        private bool blockInitValueCallback;

        public void Setup(object initParameter, Action<SettingPanelNode, object> valueChangedCallback)
        {
            nodeType = GetNodeType();
            this.valueChangedCallback = valueChangedCallback;
            blockInitValueCallback = true;

            InitNode(initParameter);
        }

        public void UpdateValue(object parameter)
        {
            UpdateNodeValue(parameter);
        }

        protected void ValueChanged(object parameter)
        {
            if (blockInitValueCallback)
            {
                blockInitValueCallback = false;
                return;
            }

            if (valueChangedCallback != null)
            {
                valueChangedCallback.Invoke(this, parameter);
            }
        }

        protected abstract NodeType GetNodeType();
        protected abstract void InitNode(object parameter);
        protected abstract void UpdateNodeValue(object parameter);

        public abstract void SetEnable(bool toEnable);
    }
}
