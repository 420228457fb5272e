/*
 * Wraps one clickable list item. Setup stores an id and a callback and subscribes to the reactor's
 * pointer-up event, so each click hands that id back to the callback. The property calls forward
 * by key to the GenericPropertiesSetter, either setting a value or toggling the keyed object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SelectableItem : MonoBehaviour
    {
        [SerializeField]
        private GenericPropertiesSetter propertiesSetter;

        [SerializeField]
        private SelectableEventReactor selectableEventReactor;

        // can be with index or any other param!
        private Action<int> itemClickedCallback;

        // in case of we require it obviously!
        private int id;

        public GenericPropertiesSetter PropertiesSetter
        {
            get
            {
                return propertiesSetter;
            }
        }

        public void Setup(int id, Action<int> itemClickedCallback)
        {
            this.id = id;
            this.itemClickedCallback = itemClickedCallback;

            selectableEventReactor.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnClicked);
        }

        // intentialy sperating them but one of them could be removed
        public void SetProperties(string key, object value)
        {
            propertiesSetter.SetProperties(key, value);
        }

        public void SetPropertiesActive(string key, bool toActive)
        {
            // The object returned for the key is used directly, so the key must resolve to an
            // object.
            propertiesSetter.GetPropertiesObject(key).SetActive(toActive);
        }

        private void OnClicked(SelectableEventReactor param, object[] parameters)
        {
            // Before Setup runs, the callback is null and clicks do nothing.
            if (itemClickedCallback != null)
            {
                itemClickedCallback(id);
            }
        }

    }
}
