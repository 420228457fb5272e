using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class FloatRangeHelper : MonoBehaviour {
        #region UnityEditorSetting

        [SerializeField]
        private float startValue;

        [SerializeField]
        private float endValue;

        [SerializeField]
        private FloatEvent reportEvent;
        #endregion


        /* <summary> Report a certain value aaccording to the progress. </summary>
         * <param name="progress"> The progress. </param> */
        public void ReportValue(float progress) {
            reportEvent.Invoke(Mathf.Lerp(startValue, endValue, progress));
        }

        /* <summary> Set start value </summary>
         * <param name="value"> The value. </param> */
        public void SetStartValue(float value) {
            startValue = value;
        }

        /* <summary> Set end value </summary>
         * <param name="value"> The value. </param> */
        public void SetEndValue(float value) {
            endValue = value;
        }
    }
}
