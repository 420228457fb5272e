using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class EventParameterConvertHelper : MonoBehaviour {
        #region UnityEditorSetting

        [SerializeField]
        private IntEvent intEvent;
        [SerializeField]
        private StringEvent stringEvent;
        [SerializeField]
        private LongEvent longEvent;

        #endregion

        /* <summary> From int to string </summary>
         * <param name="value"> The value. </param> */
        public void FromIntToString(int value) {
            stringEvent.Invoke(value.ToString());
        }

        /* <summary> From long to string </summary>
         * <param name="value"> The value. </param> */
        public void FromLongToString(long value) {
            stringEvent.Invoke(value.ToString());
        }

        /* <summary> From string to int </summary>
         * <param name="value"> The value. </param> */
        public void FromStringToInt(string value) {
            intEvent.Invoke(int.Parse(value));
        }

		public void FromEventParameterToLong(object[] parameter)
        {
            longEvent.Invoke((long)parameter[0]);
		}

        /* <summary> From float to int </summary>
         * <param name="value"> The value. </param> */
        public void FromFloatToInt(float value) {
            intEvent.Invoke((int)value);
        }
    }
}
