/*
 * Once StartLerpInSeconds is called, reports a 0-to-1 progress value through progressReportEvent
 * each frame for the given number of seconds.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TimeLerpHelper : MonoBehaviour
    {
        public void StartLerpInSeconds(float duration)
        {
            targetDuration = duration;
            counter = 0;
            counting = true;
        }

        [SerializeField]
        private FloatEvent progressReportEvent;

        float counter;
        float targetDuration;

        bool counting;

        void Update()
        {
            if (counting)
            {
                // Progress is reported before the counter advances, so the first value is 0. With
                // duration 1 and frames of 0.3 s, it reports 0, 0.3, 0.6 and 0.9, then 1.2 clamped
                // to 1, and stops.
                if (counter >= targetDuration)
                {
                    counting = false;
                }

                float progress = counter / targetDuration;
                if (progress > 1)
                {
                    progress = 1;
                }

                progressReportEvent.Invoke(progress);

                counter += Time.deltaTime;
            }
        }
    }
}
