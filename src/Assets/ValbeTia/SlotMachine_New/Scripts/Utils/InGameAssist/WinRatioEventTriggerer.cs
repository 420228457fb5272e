/*
 * Fires a UnityEvent when the last spin's win ratio reaches or exceeds triggerRatio.
 * RespondToSpinResult must first store the SlotDataController passed as the first parameter, and
 * AttemptExecute then compares its WinRatio.
 */
using UnityEngine.Events;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.InGameAssist
{
    public class WinRatioEventTriggerer : MonoBehaviour
    {
        [SerializeField]
        private float triggerRatio;

        [SerializeField]
        private UnityEvent listener;

        private SlotDataController data;

        public void RespondToSpinResult(object[] parameters)
        {
            this.data = (SlotDataController) parameters[0];
        }

        public void AttemptExecute(object[] parameters)
        {
            if (data == null)
                return;

            if (data.WinRatio < triggerRatio)
                return;

            listener.Invoke();
        }
    }
}
