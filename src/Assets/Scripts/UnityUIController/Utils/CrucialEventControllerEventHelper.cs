/*
 * Lets scene events switch preset groups of crucial-event types off and back on in the condition
 * checker, chosen by preset index. Awake looks up the checker in the scene when it is not
 * assigned.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class CrucialEventControllerEventHelper : MonoBehaviour
    {
        [SerializeField]
        CrucialEventConditionChecker controller;

        [SerializeField]
        private ParameterSet[] parameterSets;

        void Awake()
        {
            if (controller == null) { controller = FindObjectOfType<CrucialEventConditionChecker>(); }
        }

        /// <summary>
        /// The index selects a preset, and an index outside parameterSets throws. Passing the same
        /// index to RemoveCrucialEventTempDisable hands the checker the same type array.
        /// </summary>
        public void SetCrucialEventTempDisable(int parameterSetIndex)
        {
            controller.AddTempDisableCrucialEvent(parameterSets[parameterSetIndex].eventTypes);
        }

        public void RemoveCrucialEventTempDisable(int parameterSetIndex)
        {
            controller.RemoveTempDisableCrucialEvent(parameterSets[parameterSetIndex].eventTypes);
        }

        [System.Serializable]
        public class ParameterSet
        {
            public CrucialEventConditionChecker.CrucialEventType[] eventTypes;
        }
    }
}
