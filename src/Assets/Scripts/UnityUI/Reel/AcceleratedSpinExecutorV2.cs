/*
 * Ramps each reel's spin speed from minSpeed to maxSpeed along an animation curve, starting the
 * reels either together or one at a time on a timer. ExecuteSpinReels picks a preset for the spin
 * variant, resets symbol positions and fills a shared list of per-reel acceleration records,
 * either at once or through the ReelStartExecution coroutine. FixedUpdate advances every record by
 * the fixed time step; when a record reaches its full duration, its reel is held at maxSpeed,
 * reported through IndividualReelSpinMatured and dropped from the list. Skip and force-maturize
 * calls jump reels straight to maxSpeed.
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
    public class AcceleratedSpinExecutorV2 : ReelSpinExecutor
    {
        /// <summary>
        /// One tuning preset per spin variant, looked up by spinVariant in GetPresentProperties,
        /// with the first array entry as the fallback.
        /// </summary>
        [Serializable]
        public class PresentProperties
        {
            public SpinVariant spinVariant;
            
            /// <summary>
            /// When true, SpinCompleted waits until the last reel reaches maxSpeed; when false, it
            /// fires once every reel has been started.
            /// </summary>
            public bool forcePresentFinish = true;
            /// <summary>
            /// Evaluated at elapsed time divided by accelerateDuration; the result is an unclamped
            /// lerp factor, so curve values outside 0..1 overshoot or undershoot the speed range.
            /// </summary>
            public AnimationCurve curve;
            public float minSpeed;
            public float maxSpeed;
            public float accelerateDuration;
            /// <summary>
            /// Seconds between successive reel starts; zero starts all reels in the same call.
            /// </summary>
            public float reelStartSpinInterval;
        }
        
        public class ReelAccelerateProperties
        {
            public ReelObject reelObject;
            public float durationCounter;

            /// <summary>
            /// Speed is zeroed here and only gets its curve value on the next FixedUpdate.
            /// </summary>
            public ReelAccelerateProperties(ReelObject reelObject)
            {
                this.reelObject = reelObject;
                this.durationCounter = 0;
                reelObject.spinSpeed = 0;
                reelObject.StartSpin();
            }
        }
        
        [SerializeField]
        private PresentProperties[] presentPropertieses;

        private bool accelerating;
        /// <summary>
        /// Reels still accelerating; FixedUpdate, the start coroutine, skip and force-maturize all
        /// read or shrink this one list.
        /// </summary>
        private List<ReelAccelerateProperties> reelAcceleratePropertieses = new List<ReelAccelerateProperties>();
        private Coroutine reelStartExecutionCoroutine;
        private bool handlingForeground;
        private Dictionary<ReelObject, bool> foregroundHandlingStatus;
        
        private int currentAcceleratedIndex;
        
        /// <summary>
        /// Reels the coroutine has not started yet; FixedUpdate ends acceleration only when this
        /// and the list are both empty, so a gap between staggered starts does not end the spin
        /// early.
        /// </summary>
        private int remainingReelToSpin;

        private PresentProperties currentPresentProperties;

        private void Awake()
        {
            // Gives GetSpinSpeed a preset before the first spin; the array needs at least one
            // entry.
            currentPresentProperties = presentPropertieses[0];
        }

        protected override void ExecuteSpinReels(SpinVariant spinVariant, ReelObject[] reelObjects)
        {
            accelerating = true;
            handlingForeground = true;
            // Stops a previous staggered start so it cannot keep adding reels into the new spin.
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }
            
            reelAcceleratePropertieses = new List<ReelAccelerateProperties>();
            currentPresentProperties = GetPresentProperties(spinVariant) ?? presentPropertieses[0];
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ResetSymbolsPosition();
            }
            
            if (currentPresentProperties.reelStartSpinInterval == 0)
            {
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[i]));
                }

                // Every reel is already in the list, so FixedUpdate may finish as soon as the list
                // empties.
                remainingReelToSpin = 0;
                if (!currentPresentProperties.forcePresentFinish)
                {
                    SpinCompleted();
                }
            }
            else
            {
                remainingReelToSpin = reelObjects.Length;
                reelStartExecutionCoroutine = StartCoroutine(ReelStartExecution());
            }

            foregroundHandlingStatus = new Dictionary<ReelObject, bool>();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                foregroundHandlingStatus.Add(reelObjects[i], false);
            }
        }
        
        protected override void ExecuteSkipExecution()
        {
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            // Without this guard, a second skip would rewrite speeds after acceleration has ended.
            if (accelerating)
            {
                for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = currentPresentProperties.maxSpeed;
                }

                accelerating = false;
            }
        }

        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {
            for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
            {
                if (reelAcceleratePropertieses[i].reelObject == reelObject)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = currentPresentProperties.maxSpeed;
                    IndividualReelSpinMatured(reelAcceleratePropertieses[i].reelObject);
                    
                    // Removed so FixedUpdate neither ramps nor reports this reel again.
                    reelAcceleratePropertieses.RemoveAt(i);
                    break;
                }
            }
        }

        public override float GetSpinSpeed()
        {
            return currentPresentProperties.maxSpeed;
        }

        private void FixedUpdate()
        {
            if (accelerating)
            {
                // Runs backwards so RemoveAt does not shift a record that has not been visited
                // yet.
                for (int accelerateCounter = reelAcceleratePropertieses.Count - 1; accelerateCounter >= 0;
                    accelerateCounter--)
                {
                    ReelAccelerateProperties reelAccelerateProperties = reelAcceleratePropertieses[accelerateCounter];
                    
                    reelAccelerateProperties.durationCounter += Time.fixedDeltaTime;
                    // With accelerateDuration 0.5 and fixedDeltaTime 0.02, this reaches 1 after
                    // about 25 steps; at a curve value of 0.5, minSpeed 2 and maxSpeed 10 give
                    // speed 6.
                    float normalizedDurationCounter = reelAccelerateProperties.durationCounter / currentPresentProperties.accelerateDuration;
                    float value =
                        Mathf.LerpUnclamped(currentPresentProperties.minSpeed, currentPresentProperties.maxSpeed, currentPresentProperties.curve.Evaluate(normalizedDurationCounter));
                    reelAccelerateProperties.reelObject.spinSpeed = value;

                    if (normalizedDurationCounter >= 1)
                    {
                        // Overwrites the curve value so a curve ending away from 1 still leaves
                        // the reel exactly at maxSpeed.
                        reelAccelerateProperties.reelObject.spinSpeed = currentPresentProperties.maxSpeed;
                        
                        IndividualReelSpinMatured(reelAccelerateProperties.reelObject);
                        reelAcceleratePropertieses.RemoveAt(accelerateCounter);
                        
                        if (reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                        {
                            accelerating = false;
                            if (currentPresentProperties.forcePresentFinish)
                            {
                                SpinCompleted();
                            }
                        }
                    }
                }
            }
        }

        private IEnumerator ReelStartExecution()
        {
            currentAcceleratedIndex = 0;
            while (currentAcceleratedIndex < reelObjects.Length)
            {
                // Decremented before the add, so after the last reel is added this is already zero
                // and FixedUpdate can finish during the final wait.
                remainingReelToSpin--;
                reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[currentAcceleratedIndex]));
                // The wait also follows the last reel, so in the non-forced path SpinCompleted
                // fires one interval after the final start.
                yield return new WaitForSeconds(currentPresentProperties.reelStartSpinInterval);
                currentAcceleratedIndex++;
            }
            if (!currentPresentProperties.forcePresentFinish)
            {
                SpinCompleted();
            }
        }

        /// <summary>
        /// Returns the first preset whose variant matches, or null when none does.
        /// </summary>
        private PresentProperties GetPresentProperties(SpinVariant spinVariant)
        {
            for (int i = 0; i < presentPropertieses.Length; i++)
            {
                if (presentPropertieses[i].spinVariant == spinVariant)
                {
                    return presentPropertieses[i];
                }
            }

            return null;
        }
    }
}
