/*
 * Fires the UnityEvents bound to the reel column of this symbol's result position when Execute is
 * called.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SymbolBindReelEventHelper : MonoBehaviour
    {
        [SerializeField]
        ReelObjectSymbol symbolObject;

        [SerializeField]
        EventProperties[] eventPropertieses;

        public void Execute()
        {
            if (symbolObject == null) { return; }

            for (int a = 0; a < eventPropertieses.Length; a++)
            {
                // ResultIndex.x is compared as the reel index, and every entry with that index
                // fires. Nothing fires when symbolObject is unassigned.
                if (eventPropertieses[a].reelIndex == symbolObject.ResultIndex.x)
                {
                    eventPropertieses[a].triggerEvent.Invoke();
                }
            }
        }

        [System.Serializable]
        public class EventProperties
        {
            public int reelIndex;
            public UnityEngine.Events.UnityEvent triggerEvent;
        }
    }
}
