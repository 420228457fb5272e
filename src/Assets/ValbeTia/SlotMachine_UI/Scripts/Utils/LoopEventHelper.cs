/*
 * Invokes an event repeatedly at a set interval on a coroutine until stopped. StartLoop restarts
 * any running loop so only one runs, and the first invocation comes after one interval, not at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopEventHelper : MonoBehaviour
    {

        #region UnityEditorSetting

        [SerializeField]
        private UnityEvent invokeEvent;
        [SerializeField]
        private float interval;
        #endregion

        private Coroutine loopCr;

        /* <summary> Start loop event </summary>
         */
        public void StartLoop()
        {
            if (loopCr != null)
            {
                StopCoroutine(loopCr);
            }
            loopCr = StartCoroutine(ExecuteLoop());
        }

        /* <summary> Stop loop event </summary>
         */
        public void StopLoop()
        {
            if (loopCr != null)
            {
                StopCoroutine(loopCr);
            }
        }

        /* <summary> Set interval of event firing </summary>
         * <param name="interval"> The interval. </param> */
        public void SetInterval(float interval)
        {
            this.interval = interval;
        }

        private IEnumerator ExecuteLoop()
        {
            while (true)
            {
                // The interval is reread on each pass, so SetInterval applies after the current
                // wait; with 0 the event fires about once per frame.
                yield return new WaitForSeconds(interval);
                invokeEvent.Invoke();
            }
        }
    }
}
