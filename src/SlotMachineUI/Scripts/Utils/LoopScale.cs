/*
 * Pulses a transform's scale from the low value to the high value and back, then rests, and
 * repeats. A delay coroutine sets started, which gates Update. Update alternates two timed
 * interpolations before switching to a rest period, after which the cycle starts again from low to
 * high.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopScale : MonoBehaviour
    {
        [SerializeField]
        private Transform targetTransform;

        [SerializeField]
        private float restTime;
        [SerializeField]
        private float oneIterationDuration;

        [SerializeField]
        private Vector3 lowScaleValue = Vector3.zero;
        [SerializeField]
        private Vector3 highScaleValue = Vector3.one;

        [SerializeField]
        private float startDelay;

        private bool resting;
        private float iterationCounter;
        /// <summary>
        /// Counts the halves of a pulse; after both halves (up, then down), the loop switches to
        /// resting.
        /// </summary>
        private int iterationCompletedCounter;
        private float restCounter;
        private Vector3 startScaleValue;
        private Vector3 endScaleValue;
        private bool started;

        private void Awake()
        {
            if(targetTransform == null)
            {
                targetTransform = GetComponent<Transform>();
            }

            if (targetTransform == null)
            {
                return;
            }

            // Prepares the first low-to-high half so it is ready when the start delay ends.
            StartIteration(true);

            StartCoroutine(ExecuteStart());
        }

        private void OnEnable()
        {
            if (targetTransform == null || started)
            {
                return;
            }

            // On first activation, Awake has already started the delay coroutine, so restarting
            // here leaves exactly one running. Later enables before the delay has finished begin
            // the delay again.
            StopAllCoroutines();
            StartCoroutine(ExecuteStart());
        }

        private void Update()
        {
            if(!started)
            {
                return;
            }

            if (resting)
            {
                if (restCounter >= restTime)
                {
                    resting = false;
                    StartIteration(true);
                }
                restCounter += Time.deltaTime;
                return;
            }

            // A finished half either starts the reverse half or, after the second half, begins the
            // rest period. During the rest, the scale stays at the low value reached at the end of
            // the down half.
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

            // Vector3.Lerp clamps its factor to 1, so overshooting the duration on the last frame
            // still lands exactly on the end scale.
            targetTransform.localScale = Vector3.Lerp(startScaleValue, endScaleValue, (iterationCounter / oneIterationDuration));
            iterationCounter += Time.deltaTime;
        }

        /// <summary>
        /// Passing true goes from low to high; passing false goes from high to low.
        /// </summary>
        private void StartIteration(bool toBright)
        {
            startScaleValue = toBright ? lowScaleValue : highScaleValue;
            endScaleValue = toBright ? highScaleValue : lowScaleValue;
            iterationCounter = 0;
        }

        IEnumerator ExecuteStart()
        {
            yield return new WaitForSeconds(startDelay);

            started = true;
        }
    }
}
