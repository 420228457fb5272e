/*
 * Spins this object's own transform around the Z axis. The speed follows an animation curve
 * sampled over a fixed duration. StartSpin resets the timer and stores an optional callback. Each
 * Update advances the timer, recomputes the speed from the curve and adds speed times frame time
 * to the Z angle. Once progress passes 1 the callback fires once and the speed stays at its last
 * sampled value, so rotation continues until Stop clears the spinning flag.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AccelerateRotator : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve curve;

        [SerializeField]
        private float duration;

        [SerializeField]
        private int direction;

        [SerializeField]
        private float maxSpeed;

        private float durationCounter;
        private bool spining;
        private float speed;
        private System.Action completedCalback;

        public void StartSpin(System.Action completedCalback = null)
        {
            spining = true;
            durationCounter = 0;
            this.completedCalback = completedCalback;
        }

        public void Stop()
        {
            spining = false;
        }

        private void Update()
        {
            if (spining)
            {
                durationCounter += Time.deltaTime;
                // Progress is elapsed time divided by duration: with duration 2 and 1 second
                // elapsed, the curve is sampled at 0.5.
                ApplyProgress(durationCounter / duration);
                transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + speed * Time.deltaTime);
            }
        }

        private void ApplyProgress(float timeProgress)
        {
            if (timeProgress > 1)
            {
                if (completedCalback != null)
                {
                    completedCalback();
                    // Cleared after the call so the callback fires only once per StartSpin, even
                    // though Update keeps landing here after the duration.
                    completedCalback = null;
                }
                return;
            }
            // The curve's value is scaled by maxSpeed and by direction, so a negative direction
            // spins the other way.
            speed = curve.Evaluate(timeProgress) * maxSpeed * direction;
        }
    }
}
