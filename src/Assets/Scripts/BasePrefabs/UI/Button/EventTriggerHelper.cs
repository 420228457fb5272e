/*
 * Forwards pointer-down events from Unity's EventSystem to an optional Action, and does nothing
 * when no handler is assigned.
 */
using UnityEngine.EventSystems;
using System;
namespace ValbeTia.Lobby.UI.Utils
{
    public class EventTriggerHelper : EventTrigger
    {
        public Action OnEventPointerDown;

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (OnEventPointerDown != null)
            {
                OnEventPointerDown();
            }
        }
    }
}
