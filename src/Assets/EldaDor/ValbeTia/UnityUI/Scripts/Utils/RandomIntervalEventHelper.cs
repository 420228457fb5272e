/*
 * Fires a Unity event repeatedly at random intervals between minInterval and maxInterval until
 * stopped, optionally starting on enable.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomIntervalEventHelper : MonoBehaviour
    {
        [SerializeField]
        private float minInterval;
        [SerializeField]
        private float maxInterval;
        [SerializeField]
        private UnityEvent eventTrigger;
        [SerializeField]
        private bool executeOnEnable;

        private void OnEnable()
        {
            if (executeOnEnable)
            {
                Execute();
            }
        }

        public void Execute()
        {
            // CancelInvoke cancels every pending Invoke on this component, so calling Execute
            // again restarts the cycle instead of running two.
            Stop();
            Invoke("RepeatInvoke", Random.Range(minInterval, maxInterval));
        }

        public void Stop()
        {
            this.CancelInvoke();
        }

        private void RepeatInvoke()
        {
            eventTrigger.Invoke();
            // Each firing schedules the next with a fresh random delay, keeping the loop alive
            // until Stop.
            Invoke("RepeatInvoke", Random.Range(minInterval, maxInterval));
        }
    }
}
