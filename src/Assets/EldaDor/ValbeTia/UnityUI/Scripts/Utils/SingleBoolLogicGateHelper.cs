/*
 * Remembers the last bool passed to UpdateCondition and, on Execute, invokes the true or false
 * Unity event to match; before any update the condition is false.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SingleBoolLogicGateHelper : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent eventWhileTrue;
        [SerializeField]
        private UnityEvent eventWhileFalse;

        private bool boolTracker;

        public void UpdateCondition(bool value)
        {
            this.boolTracker = value;
        }

        public void Execute()
        {
            if (boolTracker)
            {
                this.eventWhileTrue.Invoke();
            }
            else
            {
                this.eventWhileFalse.Invoke();
            }
        }
    }
}
