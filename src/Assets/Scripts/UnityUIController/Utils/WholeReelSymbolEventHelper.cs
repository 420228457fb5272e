/*
 * Fires configured UnityEvents when a reel stops with every symbol sharing one Id. Awake
 * subscribes to the reel's stop callback. The handler checks the stopped symbols for a single
 * shared Id and, if there is one, fires each entry registered for that Id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class WholeReelSymbolEventHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObject reelObject;

        [SerializeField]
        private EventCallProperties[] properties;

        void Awake()
        {
            reelObject.reelStopMaturedCallback += ProcessReelStopData;
        }

        void ProcessReelStopData(List<ReelObjectSymbol> symbols)
        {
            // The first symbol's Id is the reference, so the list must hold at least one symbol.
            // Ids 3, 3, 3 fire the entries for 3, while 3, 3, 5 fire nothing.
            int targetId = symbols[0].Id;

            for (int a = 0; a < symbols.Count; a++)
            {
                if (symbols[a].Id != targetId)
                {
                    return;
                }
            }

            ProcessId(targetId);

        }

        bool ProcessId(int symbolId)
        {
            for (int a = 0; a < properties.Length; a++)
            {
                if (properties[a].symbolId == symbolId)
                {
                    properties[a].eventToTrigger.Invoke();
                }
            }

            return false;
        }

        [System.Serializable]
        public class EventCallProperties
        {
            public int symbolId;
            public UnityEvent eventToTrigger;
        }
    }
}
