using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.Utils.Vector3Helper;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summary> Helper for temporary use. Use this to call multiple GenericUnityEventTriggerHandler consistently through index tracking. </summary> */
    public class GenericUnityEventObjectGroupHelper : MonoBehaviour
    {
        #region UnityEditorSetting

        [SerializeField]
        private GenericUnityEventTriggerHandler[] eventObjects;

        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;

        [Header("Reporter")]
        [SerializeField]
        private Vector3Event objectPositionReporter;
        #endregion

        private int indexTracker;
        private int previousIndexTracker;


        /* <summary> Notify the GenericUnityEventTriggerHandler to next index. </summary>
         * <param name="key"> The key. </param> */
        public void NotifyNext(string key)
        {
            if (indexTracker < eventObjects.Length)
            {
                this.eventObjects[indexTracker].TriggerEvent(key);
                this.previousIndexTracker = indexTracker;
                indexTracker++;
                if (indexTracker >= this.eventObjects.Length) {
                    ReportState("ReachMax");
                }
            }
        }

        /* <summary> Notify the GenericUnityEventTriggerHandler to current index. </summary>
         * <param name="key"> The key. </param> */
        public void NotifyCurrent(string key)
        {
            if (indexTracker < eventObjects.Length)
            {
                this.eventObjects[indexTracker].TriggerEvent(key);
                this.previousIndexTracker = indexTracker;
            }
        }

        /* <summary> Notify the GenericUnityEventTriggerHandler to previous index. </summary>
         * <param name="key"> The key. </param> */
        public void NotifyPrevious(string key)
        {
            if (this.previousIndexTracker != -1)
            {
                this.eventObjects[this.previousIndexTracker].TriggerEvent(key);
            }
        }

        /* <summary> Notify the GenericUnityEventTriggerHandler to current index and below. </summary>
         * <param name="key"> The key. </param> */
        public void NotifyCurrentAndBelow(string key) {
            for(int i = 0; i < indexTracker; i++) {
                this.eventObjects[i].TriggerEvent(key);
            }
        }

        /* <summary> Set the index tracking. (Outside set) </summary>
         * <param name="index"> Zero-based index of the. </param> */
        public void SetTrackerIndex(int index)
        {
            this.indexTracker = index;
        }

        /* <summary> Reset the index trackers </summary> */
        public void ResetIndexTracker()
        {
            this.indexTracker = 0;
            this.previousIndexTracker = -1;
        }

        public void NotifyAll(string key) {
            for (int i = 0; i < this.eventObjects.Length; i++)
            {
                this.eventObjects[i].TriggerEvent(key);
            }
        }

        public void NotifyAllWithIndexes(int[] indexes) {

            for (int i = 0; i < this.eventObjects.Length; i++)
            {
                bool isTarget = false;
                for(int j = 0; j < indexes.Length; j++) {
                    if(indexes[j] == i) {
                        isTarget = true;
                        break;
                    }
                }

                if (isTarget)
                {
                    this.eventObjects[i].TriggerEvent("Target");
                }
                else {
                    this.eventObjects[i].TriggerEvent("NonTarget");
                }
            }
        }

        /////<summary> Report state to stateReporter </summary>
        public void ReportState(string key) {
            if(this.stateReporter != null){
                this.stateReporter.TriggerEvent(key);
            }
        }

        #region Reporter

        /* <summary> Report a object's position, in world space </summary>
         * <param name="index"> Index of the object. </param> */
        public void ReportObjectPosition(int index) {
            this.objectPositionReporter.Invoke(eventObjects[index].transform.position);
        }

        /* <summary> Report current's object position in world space </summary> */
        public void ReportCurrentObjectPosition() {
            this.objectPositionReporter.Invoke(eventObjects[this.indexTracker].transform.position);
        }

		/* <summary> Report Previous's object position in world space </summary> */
		public void ReportPreviousObjectPosition() {
            int index = this.indexTracker - 1;
            if (index < 0) {
                index = 0;
            }
			this.objectPositionReporter.Invoke(eventObjects[index].transform.position);
		}

        #endregion

    }
}
