/*
 * Tells a BetInfoPanel to stop presenting the toast message for a configured situation, either
 * immediately or after a delay. The delay runs as a coroutine that repeated calls restart and
 * CancelExecution aborts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class StopToastMessagePresentHelper : MonoBehaviour
    {
        [SerializeField]
        private BetInfoPanel infoPanelComponent;
        [SerializeField]
        private BetInfoPanel.Situation situation;
        [SerializeField]
        private float delay;

        private Coroutine delayCoroutine;

        public void Execute()
        {
            // Zero delay acts at once, even while this object is inactive.
            if(delay == 0f)
            {
                infoPanelComponent.StopToastMessagePresent(situation);
                return;
            }

            // A coroutine cannot be started on an inactive object, so a delayed request is
            // dropped.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            // Restart coroutine
            if (this.delayCoroutine != null)
            {
                // Restarting makes the delay count from the latest call.
                StopCoroutine(this.delayCoroutine);
            }

            this.delayCoroutine = StartCoroutine(ExecuteStopToastMessage(this.delay));
        }

        public void CancelExecution()
        {
            // Only stops a pending wait; a stop that already ran is not undone.
            if(this.delayCoroutine != null)
            {
                StopCoroutine(this.delayCoroutine);
            }
        }

        private IEnumerator ExecuteStopToastMessage(float delay)
        {
            yield return new WaitForSeconds(delay);
            infoPanelComponent.StopToastMessagePresent(situation);
        }
    }
}
