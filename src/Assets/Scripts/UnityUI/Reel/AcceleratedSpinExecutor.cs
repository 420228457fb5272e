/*
 * Starts the reels from a low speed and ramps each one up to full speed along a curve. Reels start
 * either all at once or one by one on a fixed interval through a coroutine. Each started reel gets
 * a ReelAccelerateProperties entry that FixedUpdate advances every physics step. Once a reel
 * reaches full speed, FixedUpdate reports it as matured through the base callback and drops the
 * entry. With forcePresentFinish set, spin completion is reported after every reel has matured;
 * without it, completion is reported once every reel has been started. A skip jumps every tracked
 * reel straight to maxSpeed and stops the ramp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// This executor defines the speed-up transition of the Reels.
    /// </summary>
    public class AcceleratedSpinExecutor : ReelSpinExecutor
    {
        /// <summary>
        /// Holds the acceleration state for one reel. Its constructor zeroes the reel's speed and
        /// calls StartSpin, so creating an entry is what sets a reel moving.
        /// </summary>
        public class ReelAccelerateProperties
        {
            public ReelObject reelObject;
            /// <summary>
            /// Seconds since this reel started, advanced by Time.fixedDeltaTime in FixedUpdate.
            /// </summary>
            public float durationCounter;

            public ReelAccelerateProperties(ReelObject reelObject)
            {
                this.reelObject = reelObject;
                this.durationCounter = 0;
                reelObject.spinSpeed = 0;
                reelObject.StartSpin();
            }
        }
        
        /// <summary>
        /// When true, completion waits until every reel has reached maxSpeed; when false, it fires
        /// once all reels have been started.
        /// </summary>
        [SerializeField]
        private bool forcePresentFinish = true;
        [SerializeField]
        private AnimationCurve curve;
        [SerializeField]
        private float minSpeed;
        [SerializeField]
        private float maxSpeed;
        [SerializeField]
        private float accelerateDuration;
        /// <summary>
        /// Seconds between successive reel starts; exactly zero starts every reel in the same call.
        /// </summary>
        [SerializeField]
        private float reelStartSpinInterval;

        /// <summary>
        /// Gates all work in FixedUpdate; it is cleared when the last reel matures or on skip.
        /// </summary>
        private bool accelerating;
        private List<ReelAccelerateProperties> reelAcceleratePropertieses = new List<ReelAccelerateProperties>();
        private Coroutine reelStartExecutionCoroutine;
        private bool handlingForeground;
        private Dictionary<ReelObject, bool> foregroundHandlingStatus;
        private List<Coroutine> presentCoroutine;

        private int currentAcceleratedIndex;
        
        /// <summary>
        /// Reels not yet handed to the ramp. FixedUpdate checks it so that, when reels start on an
        /// interval longer than accelerateDuration, the list emptying between two starts does not
        /// end the spin early.
        /// </summary>
        private int remainingReelToSpin;
        
        protected override void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects)
        {
            accelerating = true;
            handlingForeground = true;
            // Stops a staggered start left over from the previous spin so it cannot keep adding
            // old reels.
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }
            
            reelAcceleratePropertieses = new List<ReelAccelerateProperties>();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ResetSymbolsPosition();
            }
            
            if (reelStartSpinInterval == 0)
            {
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[i]));
                }

                // Every reel is already ramping, so only an empty list is needed to finish in
                // FixedUpdate.
                remainingReelToSpin = 0;
                if (!forcePresentFinish)
                {
                    SpinCompleted();
                }
            }
            else
            {
                remainingReelToSpin = reelObjects.Length;
                // The coroutine fills reelAcceleratePropertieses over time and counts
                // remainingReelToSpin down.
                reelStartExecutionCoroutine = StartCoroutine(ReelStartExecution());
            }

            foregroundHandlingStatus = new Dictionary<ReelObject, bool>();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                foregroundHandlingStatus.Add(reelObjects[i], false);
            }

            presentCoroutine = new List<Coroutine>();
        }

        protected override void ExecuteSkipExecution()
        {
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            if (accelerating)
            {
                for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = maxSpeed;
                }

                accelerating = false;
            }

            if (presentCoroutine != null)
            {
                for (int i = 0; i < presentCoroutine.Count; i++)
                {
                    if (presentCoroutine[i] != null)
                    {
                        StopCoroutine(presentCoroutine[i]);
                    }
                }
            }
        }

        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {
            for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
            {
                if (reelAcceleratePropertieses[i].reelObject == reelObject)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = maxSpeed;
                    IndividualReelSpinMatured(reelAcceleratePropertieses[i].reelObject);
                    
                    // Dropping the entry keeps FixedUpdate from ramping this reel again and
                    // reporting it matured a second time.
                    reelAcceleratePropertieses.RemoveAt(i);
                    break;
                }
            }
        }

        public override float GetSpinSpeed()
        {
            // Always reports maxSpeed, not any reel's current speed during the ramp.
            return maxSpeed;
        }

        private void FixedUpdate()
        {
            if (accelerating)
            {
                // Walks backwards so RemoveAt on a finished entry does not shift the entries still
                // to be visited.
                for (int accelerateCounter = reelAcceleratePropertieses.Count - 1; accelerateCounter >= 0;
                    accelerateCounter--)
                {
                    ReelAccelerateProperties reelAccelerateProperties = reelAcceleratePropertieses[accelerateCounter];
                    
                    reelAccelerateProperties.durationCounter += Time.fixedDeltaTime;
                    // Example: with accelerateDuration 0.5, after 0.25 s this is 0.5; with
                    // minSpeed 100, maxSpeed 900 and a curve value of 0.5 at that point, the speed
                    // is 500. With accelerateDuration 0 the division gives infinity, so the reel
                    // matures on its first step.
                    float normalizedDurationCounter = reelAccelerateProperties.durationCounter / accelerateDuration;
                    float value =
                        Mathf.LerpUnclamped(minSpeed, maxSpeed, curve.Evaluate(normalizedDurationCounter));
                    reelAccelerateProperties.reelObject.spinSpeed = value;

                    if (normalizedDurationCounter >= 1)
                    {
                        // Snaps to exactly maxSpeed, because the curve's value at 1 may not land
                        // on it.
                        reelAccelerateProperties.reelObject.spinSpeed = maxSpeed;
                        
                        IndividualReelSpinMatured(reelAccelerateProperties.reelObject);
                        reelAcceleratePropertieses.RemoveAt(accelerateCounter);
                        
                        // The spin only ends when nothing is ramping and no reel is still waiting
                        // to start.
                        if (reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                        {
                            accelerating = false;
                            if (this.forcePresentFinish)
                            {
                                SpinCompleted();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one reel to the ramp, then waits reelStartSpinInterval before the next one. It also
        /// waits once after the last reel before the completion check below. It reads the base
        /// field reelObjects set by SpinReel.
        /// </summary>
        private IEnumerator ReelStartExecution()
        {
            currentAcceleratedIndex = 0;
            while (currentAcceleratedIndex < reelObjects.Length)
            {
                reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[currentAcceleratedIndex]));
                Debug.LogError("heyy");
                // Decremented as soon as the reel is added, so after the last add the count is 0
                // and FixedUpdate may finish.
                remainingReelToSpin--;
                yield return new WaitForSeconds(reelStartSpinInterval);
                currentAcceleratedIndex++;
            }
            // In this mode, completion follows the last start, not the last reel reaching full
            // speed.
            if (!this.forcePresentFinish)
            {
                SpinCompleted();
            }
        }
    }
}
