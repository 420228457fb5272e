/*
 * Fires Inspector-configured UnityEvents by string key, so that one method can reach many named
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    public class UnityEventTrigger : MonoBehaviour
    {
        [SerializeField] private EventProperties[] eventProperties;

        public void TriggerEvent(string key)
        {
            // Every entry whose key matches exactly is invoked, in array order. Duplicate keys all
            // fire, and an unknown key does nothing.
            for (var i=0; i<eventProperties.Length; i++)
            {
                if (eventProperties[i].key == key)
                {
                    eventProperties[i].eventToFire.Invoke();
                }
            }
        }

        [Serializable]
        public class EventProperties
        {
            public string key;
            public UnityEvent eventToFire;
        }
    }
}
