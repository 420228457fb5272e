/*
 * Pulses an Image's alpha in a loop: a fade from dim to bright, a fade from bright to dim, then a
 * rest, over and over. Awake captures the image's original color and primes the first
 * dim-to-bright fade. A coroutine then waits startDelay before Update begins to animate. OnEnable
 * restarts that delay each time the object is enabled. Only the alpha changes; the RGB values stay
 * at the color captured in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopBlink : MonoBehaviour
    {
        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private float restTime;
        [SerializeField]
        private float oneIterationDuration;

        [SerializeField]
        private float brightAlpha = 1;
        [SerializeField]
        private float dimAlpha;

        [SerializeField]
        private float startDelay;

        private bool resting;
        private float iterationCounter;
        private int iterationCompletedCounter;
        private float restCounter;
        private float startAlpha;
        private float endAlpha;
        private Color oriColor;
        private bool started;
        private Coroutine crTracker;

        private void Awake()
        {
            if(imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }

            if (imageComponent == null)
            {
                return;
            }

            oriColor = imageComponent.color;

            StartIteration(true);

            crTracker = StartCoroutine(ExecuteStart());
        }

        private void Update()
        {
            if(!started)
            {
                return;
            }

            if (resting)
            {
                // During the rest the alpha holds at dimAlpha, where the second fade ended. When
                // the rest is over, a new dim-to-bright fade starts.
                if (restCounter >= restTime)
                {
                    resting = false;
                    StartIteration(true);
                }
                restCounter += Time.deltaTime;
                return;
            }

            // The first finished fade reverses direction to bright-to-dim. The second starts a
            // rest and resets the count, so each cycle is two fades followed by restTime of
            // stillness.
            if (iterationCounter >= oneIterationDuration)
            {
                iterationCompletedCounter++;

                if(iterationCompletedCounter >= 2)
                {
                    resting = true;
                    restCounter = 0;
                    iterationCompletedCounter = 0;
                }
                else
                {
                    StartIteration(false);
                }
            }

            // Mathf.Lerp clamps t to the range 0 to 1, so an overshooting counter still writes
            // exactly endAlpha. Example: dimAlpha 0, brightAlpha 1, a duration of 0.5 and a
            // counter at 0.25 give an alpha of 0.5 on the way up.
            imageComponent.color = new Color(oriColor.r, oriColor.g, oriColor.b, Mathf.Lerp(startAlpha, endAlpha, (iterationCounter / oneIterationDuration)));
            // The counter advances after the write, so the first frame of each fade shows exactly
            // startAlpha.
            iterationCounter += Time.deltaTime;
        }

        private void StartIteration(bool toBright)
        {
            startAlpha = toBright ? dimAlpha : brightAlpha;
            endAlpha = toBright ? brightAlpha : dimAlpha;
            iterationCounter = 0;
        }

        private IEnumerator ExecuteStart()
        {
            yield return new WaitForSeconds(startDelay);

            started = true;
        }

        private void OnEnable()
        {
            started = false;

            // On the first enable, Awake has already started a delay coroutine; stopping it here
            // leaves only one pending delay.
            if(crTracker != null)
            {
                StopCoroutine(crTracker);
            }

            crTracker = StartCoroutine(ExecuteStart());
        }

        /// <summary>
        /// Halts the animation and primes a dim-to-bright fade, leaving the resting state and the
        /// fade count as they were. No new delay is started, so animation resumes only when a
        /// pending or later ExecuteStart sets started again, for example after the object is
        /// re-enabled.
        /// </summary>
        public void Reset()
        {
            started = false;
            StartIteration(true);
        }
    }
}
