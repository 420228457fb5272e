using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summary> Helper to report value according to AnimationCurve. </summary> */
    public class CurvedDurationReportHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private AnimationCurve curve;

        [SerializeField]
        private float duration;

        [SerializeField]
        private bool loop;

        [SerializeField]
        private bool playOnAwake;

        [SerializeField]
        private FloatEvent reportEvent;

        #endregion

        private System.Action completedCallBack;
        private float remainingTime;
        private bool foward;
        private bool transiting;

        public bool Transiting {
            get {
                return transiting;
            }
        }

        private void Awake() {
            if (playOnAwake) {
                ExecuteAcsending();
            }
        }

        ///
        /// <summary> Execute sequence from 0 to 1.</summary>
        ///
        public void ExecuteAcsending() {
            ExecuteAcsending(null);
        }

        /* <summary> Execute sequence from 0 to 1 w/ completed callback </summary> */
        public void ExecuteAcsending(System.Action completedCallBack = null) {
            foward = true;
            StartTransit(true, completedCallBack);
        }

        /* <summary> Toggle transit forward-backward </summary> */
        public void Toggle() {
            // Either direction restarts with the full duration rather than from the current point
            // on the curve.
            if (foward)
            {
                ExecuteDesecending();
            }
            else
            {
                ExecuteAcsending();
            }
        }

        /* <summary> Stop the transit </summary> */
        public void Stop()
        {
            // Keeps the remaining time and never calls the completion callback.
            transiting = false;
        }

        /* <summary> Execute sequence from 1 to 0 </summary> */
        public void ExecuteDesecending() {
            ExecuteDesecending(null);
        }

        /* <summary> Execute sequence from 1 to 0 </summary> */
        public void ExecuteDesecending(System.Action completedCallBack = null) {
            foward = false;
            StartTransit(false, completedCallBack);
        }

        /* <summary> Set transit to certain value</summary>
         * <param name="value"> The value we set to. </param> */
        public void ForceReport(float value) {
            reportEvent.Invoke(value);
        }

        /* <summary> Set the duration of the report </summary>
         * <param name="duration"> The duration. </param> */
        public void SetDuration(float duration) {
            this.duration = duration;
        }

        /* <summary> (Private)To start transit - remaining time, completed callback will be
           reset w/ this */
        private void StartTransit(bool foward, System.Action completedCallBack = null) {
            this.completedCallBack = completedCallBack;
            remainingTime = duration;
            this.transiting = true;
            this.foward = foward;
            // Reports the start value right away instead of waiting for the next physics step.
            FixedUpdate();
        }

        private void FixedUpdate() {
            if (transiting)
            {
                // The last decrement can leave time below zero. Clamping it makes the final report
                // the exact end of the curve.
                if (remainingTime <= 0)
                {
                    remainingTime = 0;
                    reportEvent.Invoke(curve.Evaluate(foward ? 1 : 0));
                    if (loop)
                    {
                        // With zero duration, restarting would call FixedUpdate again with nothing
                        // remaining and recurse endlessly. So only the direction flips, and the
                        // end value is reported once per tick.
                        if (duration > 0)
                            StartTransit(!foward);
                        else
                            foward = !foward;
                    }
                    else
                    {
                        // Cleared before the callback runs, so the callback sees the transit as
                        // finished.
                        this.transiting = false;
                        if (completedCallBack != null)
                        {
                            completedCallBack();
                        }
                        this.completedCallBack = null;
                    }
                }
                else
                {
                    // Progress runs 0 to 1 forward and 1 to 0 backward. Example: duration 2 with
                    // 0.5 left gives 0.75 forward and 0.25 backward. The report comes before the
                    // decrement, so the first tick reports the start value.
                    reportEvent.Invoke(curve.Evaluate((foward) ? (duration - remainingTime) / duration : remainingTime / duration));
                    remainingTime -= Time.fixedDeltaTime;
                }
            }
        }
    }
}
