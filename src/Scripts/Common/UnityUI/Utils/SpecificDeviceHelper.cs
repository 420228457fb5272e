/*
 * Fires UnityEvents once, in Awake, for entries that match the running platform. On Android an
 * entry fires when its identifier equals SystemInfo.deviceModel, and on any matching platform it
 * also fires when its identifier is left empty. Entries for other platforms are skipped.
 */
using UnityEngine.Events;
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// 特定端末で UnityEvent を起動するヘルパー
    /// </summary>
    public class SpecificDeviceHelper : MonoBehaviour
    {
        [SerializeField] private Properties[] propertieses;

        private void Awake()
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].platform == Application.platform)
                {
                    // Only Android compares the device model. The default branch does nothing, so
                    // on other platforms only the check below can fire an entry.
                    switch (propertieses[i].platform)
                    {
                        case RuntimePlatform.Android:
                            // The identifier must match SystemInfo.deviceModel exactly, case
                            // included.
                            if (SystemInfo.deviceModel == propertieses[i].deviceIdentifier)
                            {
                                propertieses[i].triggerEvent.Invoke();
                            }

                            break;

                        default:
                            break;
                    }

#pragma warning disable 252
                    if (propertieses[i].deviceIdentifier == "")
                    {
                        propertieses[i].triggerEvent.Invoke();
                    }
#pragma warning restore 252
                }
            }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        [Serializable]
        public class Properties
        {
            public RuntimePlatform platform;
            public string deviceIdentifier;
            public UnityEvent triggerEvent;
        }
    }
}
