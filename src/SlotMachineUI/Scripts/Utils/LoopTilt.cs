/*
 * Rocks a transform's local Euler angles between leftEuler and rightEuler in a loop: a swing from
 * left to right, a swing from right to left, then a pause of restTime, over and over. Awake
 * defaults the target to the object's own transform and primes the first left-to-right swing.
 * Update animates only after a startDelay coroutine sets started. OnEnable restarts that delay
 * whenever the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopTilt : MonoBehaviour
    {
        [SerializeField]
        private Transform targetTransform;

        [SerializeField]
        private Vector3 leftEuler = Vector3.zero;
        [SerializeField]
        private Vector3 rightEuler = Vector3.zero;

        [SerializeField]
        private float restTime;
        [SerializeField]
        private float oneIterationDuration;

        [SerializeField]
        private float startDelay;

        private bool resting;
        private float iterationCounter;
        private int iterationCompletedCounter;
        private float restCounter;
        private Vector3 startEulerValue;
        private Vector3 endEulerValue;
        private bool started;
        private Coroutine crTracker;

        private void Awake()
        {
            if (targetTransform == null)
            {
                // Every GameObject has a Transform, so this fallback always finds one.
                targetTransform = GetComponent<Transform>();
            }

            if (targetTransform == null)
            {
                return;
            }

            StartIteration(true);

            // This handle is not kept in crTracker. The OnEnable that follows Awake starts its own
            // delay, and both coroutines set started once startDelay has passed.
            StartCoroutine(ExecuteStart());
        }

        private void Update()
        {
            if (!started)
            {
                return;
            }

            if (resting)
            {
                // During the pause the transform holds at leftEuler, where the second swing ended.
                // When the pause is over, a new left-to-right swing starts.
                if (restCounter >= restTime)
                {
                    resting = false;
                    StartIteration(true);
                }
                restCounter += Time.deltaTime;
                return;
            }

            // The first finished swing heads back toward leftEuler. The second starts the pause
            // and resets the count, so each cycle is two swings followed by restTime of stillness.
            if (iterationCounter >= oneIterationDuration)
            {
                iterationCompletedCounter++;

                if (iterationCompletedCounter >= 2)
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

            // Vector3.Lerp clamps t, so each swing ends exactly on its target. The components are
            // blended directly: from (0, 0, -10) to (0, 0, 10) over 1 second passes (0, 0, 0) at
            // 0.5 seconds.
            targetTransform.localEulerAngles = Vector3.Lerp(startEulerValue, endEulerValue, (iterationCounter / oneIterationDuration));
            iterationCounter += Time.deltaTime;
        }

        private void OnEnable()
        {
            started = false;

            if (crTracker != null)
            {
                StopCoroutine(crTracker);
            }

            crTracker = StartCoroutine(ExecuteStart());
        }

        private void StartIteration(bool toRight)
        {
            // When toRight is true the swing goes from left to right, and when false it goes back.
            // Resetting the counter makes the new swing start at its starting angles.
            startEulerValue = toRight ? leftEuler : rightEuler;
            endEulerValue = toRight ? rightEuler : leftEuler;
            iterationCounter = 0;
        }

        IEnumerator ExecuteStart()
        {
            yield return new WaitForSeconds(startDelay);

            started = true;
        }
    }
}
