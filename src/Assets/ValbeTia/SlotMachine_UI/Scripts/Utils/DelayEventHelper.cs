using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class DelayEventHelper : MonoBehaviour {
        #region UnityEditor Settings

        [SerializeField]
        private UnityEvent triggerEvent;
        #endregion

        private Coroutine coroutine;

        /* <summary> Execute event with delay </summary>
         * <param name="delayDuration"> The duration we wait before   executing. </param> */
        public void Execute(float delayDuration) {
            this.coroutine = StartCoroutine(ExecuteFireEvent(delayDuration));
        }

        /* <summary> Kill the operation </summary>
         */
        public void Kill() {
            if (this.coroutine != null) {
                StopCoroutine(this.coroutine);
            }
        }

        private IEnumerator ExecuteFireEvent(float delayDuration) {
            yield return new WaitForSeconds(delayDuration);
            this.triggerEvent.Invoke();
        }
    }
}
