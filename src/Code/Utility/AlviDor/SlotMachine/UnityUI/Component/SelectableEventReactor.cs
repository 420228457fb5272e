/*
 * A Selectable subclass that turns pointer up, pointer down and selection-state transitions into
 * EventType notifications. Each notification passes through FireEvent to callbacks registered in
 * code on a GenericEventHandler, then to inspector entries with a matching type. It also remembers
 * entering Disabled, and emits a one-off FromDisabledToNormal event when the state next becomes
 * Normal or Highlighted.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    public class SelectableEventReactor : Selectable
    {
        [SerializeField]
        private EventFireProperties[] eventFirePropertieses;
        /// <summary>
        /// Created in Awake or on the first registration, whichever comes first, so callbacks can
        /// be registered before Awake.
        /// </summary>
        private GenericEventHandler eventHandler;
        private SelectionState previousState;
        private bool fromDisableChecker;

        protected override void Awake()
        {
            base.Awake();
            previousState = SelectionState.Normal;
            if (eventHandler == null)
            {
                eventHandler = new GenericEventHandler();
            }
        }

        public void RegisterEventCallback(EventType eventType, Action<SelectableEventReactor, object[]> callback)
        {
            if (eventHandler == null)
            {
                eventHandler = new GenericEventHandler();
            }

            // Wraps the callback so it receives this reactor as the sender along with the fired
            // parameters.
            eventHandler.RegisterEvent(eventType, (parameter) => { callback(this, parameter); });
        }

        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // Base handling still runs when not interactable; only the event is suppressed.
            if (!interactable)
            {
                return;
            }
            // Only pointer-up passes eventData. Pointer-down fires with an empty parameter array.
            FireEvent(EventType.OnPointerUp, eventData);
        }
        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (!interactable)
            {
                return;
            }
            FireEvent(EventType.OnPointerDown);
        }
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            // Both Normal and Highlighted count as leaving Disabled.
            if (state == SelectionState.Normal)
            {
                FireEvent(EventType.ChangeSelectionState_Normal);
                FromDisbledToNormalHandler();
            }
            else if (state == SelectionState.Highlighted)
            {
                FireEvent(EventType.ChangeSelectionState_Highlighted);
                FromDisbledToNormalHandler();
            }
            else if (state == SelectionState.Pressed)
            {
                FireEvent(EventType.ChangeSelectionState_Pressed);
            }
            else if (state == SelectionState.Disabled)
            {
                FireEvent(EventType.ChangeSelectionState_Disabled);
                // Stays set through Pressed and is cleared only by the next Normal or Highlighted
                // transition.
                fromDisableChecker = true;
            }

            previousState = state;
        }
        private void FromDisbledToNormalHandler()
        {
            if (fromDisableChecker)
            {
                // Fires after the Normal or Highlighted event for the same transition.
                FireEvent(EventType.ChangeSelectionState_FromDisabledToNormal);
                fromDisableChecker = false;
            }
        }

        public void FireEvent(EventType eventType, params object[] parameters)
        {
            if (eventHandler != null)
            {
                eventHandler.FireEvent(eventType, parameters);
            }
            // Inspector listeners run after the code callbacks, and every matching entry is
            // invoked.
            for (int i = 0; i < eventFirePropertieses.Length; i++)
            {
                if (eventFirePropertieses[i].eventType == eventType)
                {
                    eventFirePropertieses[i].listener.Invoke();
                }
            }
        }
        /// <summary>
        /// Unity stores serialized enum fields as their integer values, so reordering these members
        /// changes what saved inspector entries refer to.
        /// </summary>
        public enum EventType
        {
            OnPointerUp,
            OnPointerDown,
            OnCursorEnter,
            OnCursorExit,
            ChangeSelectionState_Normal,
            ChangeSelectionState_Highlighted,
            ChangeSelectionState_Pressed,
            ChangeSelectionState_Disabled,
            ChangeSelectionState_FromDisabledToNormal,
        }
        [Serializable]
        public class EventFireProperties
        {
            public EventType eventType;
            public UnityEngine.Events.UnityEvent listener;
        }
    }
}
