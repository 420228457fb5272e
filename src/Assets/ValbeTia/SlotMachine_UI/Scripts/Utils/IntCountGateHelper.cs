using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summary> Simple count gate pipe to call specific event with int parameters' count above certain </summary> */
    public class IntCountGateHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private int defaultValue;

        [SerializeField]
        private int countThreshold;

        [SerializeField]
        private IntEvent eventWhileTrue;
        [SerializeField]
        private IntEvent eventWhileFalse;

        [SerializeField]
        private bool skipSameValue;
        #endregion

        private int value;

        private bool lastValueIsSame;

        private void Awake() {
            this.value = defaultValue;
        }

        /* <summary> Increase the counter's value </summary>
         * <param name="value"> The incoming value. </param> */
        public void IncreaseCount(int value) {
            this.value += value  ;
        }

        /* <summary> Decrease the counter's value </summary>
         * <param name="value"> The incoming value. </param> */
        public void DecreaseCount(int value)
        {
            this.value -= value;
        }

        /* <summary> Execute the process. If the value greater than threshold, eventWhileTrue will be execute. </summary> */
        public void Execute() {
            if (skipSameValue && this.lastValueIsSame) {
                return;
            }
            if (this.value >= countThreshold) {
                this.eventWhileTrue.Invoke(this.value);
            }
            else {
                this.eventWhileFalse.Invoke(this.value);
            }
        }

        /* <summary> Reset the count value to default </summary> */
        public void ResetCount() {
            this.value = defaultValue;
        }

        /* <summary> Set the value. [Warning] If Skip same value is on, setting the same value before setting will cause this script not functioning well. </summary>
         * <param name="value"> The value. </param> */
        public void SetValue(int value) {
            this.lastValueIsSame = this.value == value;
            this.value = value;
        }

        public void SetValue(object[] parameters) {
            SetValue((int)parameters[0]);
        }
    }

}
