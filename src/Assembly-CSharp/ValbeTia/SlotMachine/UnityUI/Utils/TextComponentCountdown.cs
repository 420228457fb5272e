/*
 * Counts a time value down once per frame and shows it as text, firing one-shot warning and
 * critical events and reporting a progress fraction along the way. Setup stores the total duration
 * used only for progress, and Execute starts or restarts the countdown from a given remaining
 * time. Update then shows the value, reports progress and subtracts Time.deltaTime until the
 * counter reaches zero. The subclass renders the value as HH:MM:SS and raises an event whenever
 * that text changes.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TextComponentCountdown : MonoBehaviour
    {
        [SerializeField] Text textComponent = default;
        [SerializeField] bool offsetOne = false; // handle int value problem
        [SerializeField] FloatEvent progressReport = null;
        [SerializeField] bool reverseProgerssReport = false;
        [SerializeField] float warningMomentSec = 0f;
        [SerializeField] UnityEvent onEnterWarningMoment = null;
        [SerializeField] float criticalMomentSec = 0f;
        [SerializeField] UnityEvent onEnterCriticalMoment = null;

        float totalDuration;
        float durationCounter;
        bool countdowning;
        bool enterWarningMoment;
        bool enterCriticalMoment;

        protected Text TextComponent
        {
            get
            {
                return textComponent;
            }
        }

        /// <summary>
        /// Only sets the progress denominator; if it is never called or given 0, ReportProgress
        /// returns without reporting.
        /// </summary>
        public void Setup(float totalDuration)
        {
            this.totalDuration = totalDuration;
        }

        /// <summary>
        /// Clears both one-shot flags, so each call can raise the warning and critical events
        /// again; totalDuration is left as it was.
        /// </summary>
        public void Execute(float remainingTime)
        {
            this.durationCounter = remainingTime;
            this.countdowning = true;
            this.enterWarningMoment = false;
            this.enterCriticalMoment = false;
        }

        void Update()
        {
            if (this.countdowning)
            {
                // The value is shown before deltaTime is subtracted, so the first frame shows the
                // full remaining time; once the counter is at or below zero, one final frame shows
                // 0 and reports, then the countdown stops.
                if (durationCounter > 0)
                {
                    this.ShowValue(durationCounter);
                    this.ReportProgress();
                    this.durationCounter -= Time.deltaTime;
                }
                else
                {
                    this.countdowning = false;
                    this.ShowValue(0);
                    this.ReportProgress();
                }
            }
        }

        void ShowValue(float value)
        {
            // A threshold of 0 disables its event; otherwise it fires once, on the first shown
            // value at or below it, e.g. warning 10 fires when 9.98 is shown, or on the first
            // frame if Execute started below 10.
            if (this.warningMomentSec != 0 && !this.enterWarningMoment && value <= warningMomentSec)
            {
                if (this.onEnterWarningMoment != null)
                    this.onEnterWarningMoment.Invoke();
                this.enterWarningMoment = true;
            }

            if (this.criticalMomentSec != 0 && !this.enterCriticalMoment && value <= criticalMomentSec)
            {
                if (this.onEnterCriticalMoment != null)
                    this.onEnterCriticalMoment.Invoke();
                this.enterCriticalMoment = true;
            }

            this.ExecuteShowValue(value);
        }

        protected virtual void ExecuteShowValue(float value)
        {
            // The cast truncates, so 2.7 shows "2", or "3" with offsetOne; the final 0 shows "1"
            // with offsetOne.
            var intValue = (int)value;
            if (this.offsetOne)
                intValue += 1;

            this.textComponent.text = intValue.ToString();
        }

        void ReportProgress()
        {
            if (this.totalDuration == 0)
                return;

            // With total 30 and counter 6, progress is 0.2, reported as 0.8 when reversed.
            var progress = this.durationCounter / this.totalDuration;

            if (this.reverseProgerssReport)
            {
                if (this.progressReport != null)
                {
                    this.progressReport.Invoke(1f - progress);
                }
            }
            else
            {
                if (this.progressReport != null)
                {
                    this.progressReport.Invoke(progress);
                }
            }
        }
    }

    public class TextComponentTimerCountdown : TextComponentCountdown
    {
        [SerializeField]
        UnityEvent onSecUpdated = new UnityEvent();

        string oldValue;

        protected override void ExecuteShowValue(float value)
        {
            // For 3725.4: hours 1, minutes 62 - 60 = 2, seconds 5, giving "01:02:05".
            var hours = Mathf.FloorToInt(value / 3600);
            var minutes = ((int)value / 60) - (hours * 60);
            var seconds = (int)value % 60;

            var text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
            TextComponent.text = text;

            // oldValue starts null, so the first shown text always raises the event.
            if (text != oldValue)
                if (onSecUpdated != null)
                    onSecUpdated.Invoke();

            oldValue = text;
        }
    }
}
