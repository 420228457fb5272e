/*
 * Stores a value now and fires the matching typed UnityEvent with it later. A HoldEvent overload
 * saves the value and marks it held. FireHoldedEvent sends it through the event chosen by
 * valueType, and CancelHold, or a reset after firing, drops it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UnityEventHoldHelper : MonoBehaviour
    {
        public enum ValueType
        {
            Float,
            Vector3Array,
            Int,
        }

        [SerializeField]
        ValueType valueType;

        [Header("Event Refs")]
        [SerializeField]
        private FloatEvent floatEventRef;

        [SerializeField]
        private Vector3ArrayEvent vector3ArrayEventRef;

        [SerializeField]
        private IntEvent intEventRef;

        [SerializeField]
        bool resetAfterFire = true;

        /// <summary>
        /// Boxed storage for whichever overload was called last; each HoldEvent call replaces the
        /// previous value.
        /// </summary>
        object eventValue;
        bool eventHolded;

        public void FireHoldedEvent()
        {
            if (eventHolded)
            {
                // valueType must match the overload used to hold the value. For example, a float
                // held while valueType is Int makes the unboxing cast throw InvalidCastException.
                switch (valueType)
                {
                    case ValueType.Float:
                        if (floatEventRef != null) { floatEventRef.Invoke((float)eventValue); }
                        break;
                    case ValueType.Vector3Array:
                        if (vector3ArrayEventRef != null) { vector3ArrayEventRef.Invoke((Vector3[])eventValue); }
                        break;
                    case ValueType.Int:
                        if (intEventRef != null) { intEventRef.Invoke((int)eventValue); }
                        break;
                }
            }

            // The reset runs even when nothing was held. With resetAfterFire off, each later call
            // fires the same value again.
            if (resetAfterFire)
            {
                ResetHoldTracker();
            }
        }

        public void HoldEvent(float value)
        {
            eventHolded = true;
            eventValue = value;
        }

        public void HoldEvent(Vector3[] value)
        {
            eventHolded = true;
            eventValue = value;
        }

        public void HoldEvent(int value)
        {
            eventHolded = true;
            eventValue = value;
        }

        public void CancelHold()
        {
            ResetHoldTracker();
        }

        private void ResetHoldTracker()
        {
            eventHolded = false;
            eventValue = null;
        }
    }
}
