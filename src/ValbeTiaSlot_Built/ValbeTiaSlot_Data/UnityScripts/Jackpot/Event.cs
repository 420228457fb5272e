/*
 * Serializable set of inspector events for tab switches (with an int) and panel show and hide.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{

    [System.Serializable]
    public class Event
    {
        public IntEvent onTabSwitched;
        public UnityEvent onPanelShowed;
        public UnityEvent onPanelHided;
    }

}
