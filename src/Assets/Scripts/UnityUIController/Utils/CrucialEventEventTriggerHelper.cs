/*
 * Routes a crucial-event type to each UnityEvent configured for that type.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class CrucialEventEventTriggerHelper : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;

        /// <summary>
        /// parameters[0] must hold a boxed CrucialEventType. Any other type throws
        /// InvalidCastException, and an empty array throws IndexOutOfRangeException.
        /// </summary>
        public void Execute(object[] parameters)
        {
            CrucialEventConditionChecker.CrucialEventType targetType = (CrucialEventConditionChecker.CrucialEventType)(parameters[0]);
            Execute(targetType);
        }

        public void Execute(CrucialEventConditionChecker.CrucialEventType targetType)
        {
            // Entries need not be unique: every matching entry fires, in array order.
            for (int a = 0; a < propertieses.Length; a++)
            {
                if (propertieses[a].eventType == targetType)
                {
                    propertieses[a].triggerEvent.Invoke();
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public CrucialEventConditionChecker.CrucialEventType eventType;
            public UnityEvent triggerEvent;
        }
    }
}
