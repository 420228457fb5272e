/*
 * Fires UnityEvents configured in the inspector, chosen by string key or by array index, with an
 * optional delay per entry. The public entry points look up an entry through GetEventProperties
 * and pass it to the private TriggerEvent. That method either invokes the listener at once or
 * starts a coroutine that waits triggerDelay seconds first. A lookup returns null for an unknown
 * key or an index past the end, and a null entry is ignored without error.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.Utils;
    using BriveMex.Language;

    public class GenericUnityEventTriggerHandler : MonoBehaviour
    {
        [SerializeField]
        private EventProperties[] eventPropertieses;

        public void TriggerEvent(string key)
        {
            TriggerEvent(GetEventProperties(key));
        }
        public void TriggerEvent(int index)
        {
            TriggerEvent(GetEventProperties(index));
        }
        public void TriggerEventWithKey(string key)
        {
            // Same behaviour as TriggerEvent(string); it resolves the key and fires the first
            // matching entry.
            TriggerEvent(GetEventProperties(key));
        }

        private void TriggerEvent(EventProperties targetEvent)
        {
            if (targetEvent != null)
            {
                // Any nonzero delay takes the coroutine path, so the listener runs on a later
                // frame rather than inside this call.
                if (targetEvent.triggerDelay != 0)
                {
                    StartCoroutine(DelayExecution(targetEvent));
                }
                else
                {
                    targetEvent.listener.Invoke();
                }
            }
        }
        /// <summary>
        /// The coroutine runs on this component, so the delayed listener never fires if the
        /// GameObject is deactivated or destroyed before the wait ends.
        /// </summary>
        private IEnumerator DelayExecution(EventProperties eventProp)
        {
            yield return new WaitForSeconds(eventProp.triggerDelay);
            eventProp.listener.Invoke();
        }

        public EventProperties GetEventProperties(string key)
        {
            // The first entry with an equal key wins, so a later entry with a duplicate key can
            // never be reached by key.
            for (int i = 0; i < eventPropertieses.Length; i++)
            {
                if (eventPropertieses[i].key == key)
                {
                    return eventPropertieses[i];
                }
            }
            return null;
        }
        public EventProperties GetEventProperties(int index)
        {
            if (index >= eventPropertieses.Length)
            {
                return null;
            }
            return eventPropertieses[index];
        }
        public bool HasKey(string key)
        {
            for (int i = 0; i < eventPropertieses.Length; i++)
            {
                if (eventPropertieses[i].key == key)
                {
                    return true;
                }
            }
            return false;
        }

        [Serializable]
        public class EventProperties
        {
            public string key;
            public float triggerDelay;
            public UnityEngine.Events.UnityEvent listener;
        }
    }
}
