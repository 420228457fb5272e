/*
 * Forwards a reel symbol's state changes to UnityEvents, each entry firing when the new state is
 * in its list. Awake looks for the symbol on this object, then on its parents, and registers the
 * callback. If no symbol is found, the component does nothing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SymbolStateReportHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObjectSymbol symbolObject;
        /// <summary>
        /// The setter only stores the reference; callback registration happens in Awake alone.
        /// </summary>
        public ReelObjectSymbol SymbolObject { get { return symbolObject; } set { symbolObject = value; } }

        [SerializeField]
        private CallbackProperties[] callbackPropertieses;

        void Awake()
        {
            if (symbolObject == null) { symbolObject = GetComponent<ReelObjectSymbol>(); }
            if (symbolObject == null) { symbolObject = GetComponentInParent<ReelObjectSymbol>(); }
            if (symbolObject == null) { return; }

            symbolObject.RegisterCallback(OnStateChange);
        }

        void OnStateChange(ReelObjectSymbol symbolObject, ReelSymbolState state)
        {
            if (callbackPropertieses == null) { return; }

            for (int a = 0; a < callbackPropertieses.Length; a++)
            {
                for (int b = 0; b < callbackPropertieses[a].targetStates.Length; b++)
                {
                    if (callbackPropertieses[a].targetStates[b] == state)
                    {
                        callbackPropertieses[a].triggerEvent.Invoke();
                        // The break stops scanning this entry's list, so an entry whose list
                        // repeats a state still fires only once. The remaining entries are still
                        // checked.
                        break;
                    }
                }
            }
        }

        [System.Serializable]
        public class CallbackProperties
        {
            public ReelSymbolState[] targetStates;
            public UnityEngine.Events.UnityEvent triggerEvent;
        }
    }
}
