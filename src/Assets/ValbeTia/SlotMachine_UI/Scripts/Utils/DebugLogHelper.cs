using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summary> Helper for debug in unity editor </summary> */
    public class DebugLogHelper : MonoBehaviour {

        #region UnityEditor Settings

        [SerializeField]
        private LogType logType;

        [SerializeField]
        private string content;

        #endregion

        /* <summary> Execute the log </summary>
         */
        public void Execute() {
            switch (logType) {
                case LogType.Error:
                    Debug.LogError(content);
                    break;
            }
        }

        /* <summary> Type of the content</summary> */
        public enum LogType {

            Normal,
            Warning,
            Error
        }
    }
}
