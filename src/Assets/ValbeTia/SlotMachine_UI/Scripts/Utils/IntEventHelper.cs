/*
 * Forwards an int plus a configured offset to an int event; e.g. 3 with offset -2 raises 1.
 * Nothing is raised when no offset settings exist.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class IntEventHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private OffsetEvent offsetEvent;
        #endregion


        /* <summary> Bypass a int value</summary>
         * <param name="value"> The value. </param> */
        public void Execute(int value) {
            if(this.offsetEvent != null) {
                this.offsetEvent.Execute(value);
            }
        }

        [System.Serializable]
        public class OffsetEvent {
            [SerializeField]
            private int offsetValue;

            [SerializeField]
            private IntEvent offsetEvent;

            public void Execute(int value) {
                this.offsetEvent.Invoke(value + this.offsetValue);
            }
        }
    }
}
