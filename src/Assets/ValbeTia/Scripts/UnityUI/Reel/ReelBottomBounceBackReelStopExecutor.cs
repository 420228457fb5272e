/*
 * Stops each reel in two phases, driven frame by frame from Update. In the first phase the reel
 * keeps spinning until its first foreground symbol's local y reaches the y of slot index 0. In the
 * second phase spin speed is zeroed, the symbols are snapped into place, and they are pushed down
 * by a curve-driven share of bounceMaxDistance for durationUntilFullStop seconds before returning
 * to their start positions. ExecuteReelStop queues reels into stopingCandidates, or sends them
 * straight to bouncingCandidates when skipping, and Update moves them from the first list to the
 * second and then finishes them. ExecutePreStopSetup must run before stops are requested, since it
 * raises the flag Update checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelBottomBounceBackReelStopExecutor : ReelStopExecutor
    {
        [Serializable]
        public class TriggerEvent
        {
            public IntEvent      onReelBounceStarted = new IntEvent();
        }

        [SerializeField]
        private TriggerEvent         triggerEvent = new TriggerEvent();

        [SerializeField]
        private AnimationCurve       curve;

        [SerializeField]
        private bool                 skipStopping;

        [SerializeField]
        private float                durationUntilFullStop;

        [SerializeField]
        private float                bounceMaxDistance;

        /// <summary>
        /// Only read by DurationUntilCurrentPresentationStop, where it is added to the bounce
        /// duration.
        /// </summary>
        [SerializeField]
        private float                estimateReelStopDuration;

        /// <summary>
        /// Number of extra background symbols, taken after the foreground ones, that move with the
        /// reel during its bounce.
        /// </summary>
        [SerializeField]
        private int                  involvedSymbolOffsetCount;

        /// <summary>
        /// Reels still spinning toward their stop line; each one leaves this list when it enters
        /// bouncingCandidates.
        /// </summary>
        private List<ReelStopCandidateProperties> stopingCandidates;
        private List<ReelBounceCandidateProperties> bouncingCandidates;

        /// <summary>
        /// Gate for all work in Update; it is set by ExecutePreStopSetup and cleared once every
        /// reel has finished.
        /// </summary>
        private bool                 stoping;

        private void Update()
        {
            if (stoping)
            {
                // Iterates backwards so that RemoveAt inside the loop does not shift an unvisited
                // element into the current index.
                for (int i = stopingCandidates.Count - 1; i >= 0; i--)
                {
                    bool reachingEnd = stopingCandidates[i].HandleReachEndChecking();
                    // A reel that reaches the end here is also handled by the bounce loop below in
                    // the same frame, at magnitude 0.
                    if (reachingEnd)
                    {
                        HandleReelBounce(stopingCandidates[i].reelObject);

                        stopingCandidates.RemoveAt(i);
                    }
                }

                for (int i = bouncingCandidates.Count - 1; i >= 0; i--)
                {
                    ReelBounceCandidateProperties properties = bouncingCandidates[i];

                    if (properties.durationCounter < durationUntilFullStop)
                    {
                        // The fraction is taken before the counter advances, so the first bounce
                        // frame samples the curve at 0; with 0.5 s and steady 0.1 s frames it
                        // samples 0, 0.2, 0.4, 0.6 and 0.8, and then finishes.
                        float magnitude = properties.durationCounter / durationUntilFullStop;

                        properties.durationCounter += Time.deltaTime;

                        properties.ApplyMovementProgress(curve.Evaluate(magnitude));
                    }
                    else
                    {
                        // Returns the symbols to their snapped start and re-enables the culling
                        // that ReelStopCandidateProperties turned off, before the reel is reported
                        // as stopped.
                        properties.ApplyMovementProgress(0f);
                        properties.reelObject.SetForegroundActivation(true);
                        properties.reelObject.SetSymbolCullingActivation(true);
                        properties.reelObject.StopSpin();

                        onReelStopFinished.Invoke(properties.reelObject);

                        bouncingCandidates.RemoveAt(i);
                        stopFinishedCount++;
                    }
                }

                // stopFinishedCount and reelCount are inherited; once the count reaches reelCount,
                // clearing stoping stops all further processing until the next pre-stop setup.
                if (stopFinishedCount >= reelCount)
                {
                    stoping = false;
                    allReelsStopFinished.Invoke();
                }
            }
        }

        private void HandleReelBounce(ReelObject reelObject)
        {
            // The constructor zeroes the reel's spin speed and snaps its symbols, so the reel
            // stops moving on its own from this point.
            bouncingCandidates.Add(
                new ReelBounceCandidateProperties(reelObject,
                    bounceMaxDistance,
                    involvedSymbolOffsetCount)
            );

            // Raised when the reel enters its bounce, which is earlier than onReelStopFinished.
            onReelStopMatured.Invoke(reelObject);
        }

        protected override void ExecuteSetup()
        {
            // Creates both lists so that Update and cancellation never see null before the first
            // pre-stop setup.
            stopingCandidates = new List<ReelStopCandidateProperties>();
            bouncingCandidates = new List<ReelBounceCandidateProperties>();
        }

        protected override void ExecutePreStopSetup()
        {
            stoping = true;
            // Replacing the lists drops any candidates left from an earlier stop without finishing
            // or counting them.
            stopingCandidates = new List<ReelStopCandidateProperties>();
            bouncingCandidates = new List<ReelBounceCandidateProperties>();
        }

        /// <summary>
        /// Only snaps visuals and empties the lists; it neither raises onReelStopFinished nor
        /// changes stopFinishedCount or the stoping flag.
        /// </summary>
        protected override void ExecuteCancelPresentation()
        {
            for (int i = stopingCandidates.Count - 1; i >= 0; i--)
            {
                stopingCandidates[i].reelObject.HardSetToFinalPresentForm();
            }

            for (int i = bouncingCandidates.Count - 1; i >= 0; i--)
            {
                bouncingCandidates[i].reelObject.HardSetToFinalPresentForm();
            }

            stopingCandidates = new List<ReelStopCandidateProperties>();
            bouncingCandidates = new List<ReelBounceCandidateProperties>();
        }

        protected override void ExecuteReelStop(ReelObject reelObject, bool skipping, float expectedSpinSpeed, ReelStopVariant variant)
        {
            // A skip first flushes every pending reel into the bounce, so no reel keeps waiting to
            // reach its stop line.
            if (skipping || skipStopping)
            {
                for (int i = stopingCandidates.Count - 1; i >= 0; i--)
                {
                    HandleReelBounce(stopingCandidates[i].reelObject);
                    stopingCandidates.RemoveAt(i);
                }

                // Guards against a second bounce entry, which would finish and be counted twice; a
                // reel that was just flushed above already passes this check.
                if (!IsBounceCandidateExisted(reelObject))
                {
                    reelObject.ApplyPendingForegroundSymbolUpdate(false);

                    HandleReelBounce(reelObject);
                }
            }
            else
            {
                // The normal path sets the reel's speed and waits for Update to detect that it has
                // reached the stop line.
                stopingCandidates.Add(new ReelStopCandidateProperties(reelObject, expectedSpinSpeed));
            }
        }

        public override float DurationUntilCurrentPresentationStop()
        {
            return estimateReelStopDuration + durationUntilFullStop;
        }

        /// <summary>
        /// A linear scan comparing ReelObject references.
        /// </summary>
        private bool IsBounceCandidateExisted(ReelObject targetReelObject)
        {
            for (int i = 0; i < bouncingCandidates.Count; i++)
            {
                if (bouncingCandidates[i].reelObject == targetReelObject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Storing needed properties for the reelObject to reach stop spinning position (the one that have i &lt; 0 children)
        /// </summary>
        public class ReelStopCandidateProperties
        {
            public ReelObject    reelObject;
            public Transform checker;
            public float     yDestination;

            /// <summary>
            /// Applies the pending symbol update, disables culling and forces the spin speed to
            /// expectedSpinSpeed, so the approach to the stop line runs at a known speed; the reel
            /// needs at least one foreground symbol, since the first one is read.
            /// </summary>
            public ReelStopCandidateProperties(ReelObject reelObject, float expectedSpinSpeed)
            {
                this.reelObject = reelObject;
                reelObject.ApplyPendingForegroundSymbolUpdate(true);
                List<ReelObjectSymbol> symbols = reelObject.GetForegroundSymbolObjects();
                reelObject.SetSymbolCullingActivation(false);

                if (!reelObject.Spinning || reelObject.spinSpeed != expectedSpinSpeed)
                {
                    reelObject.spinSpeed = expectedSpinSpeed;
                }

                this.yDestination = reelObject.GetSlotIndexPos(0).y;
                this.checker = symbols[0].transform;
            }

            /// <summary>
            /// Assumes the symbols travel toward lower y; a checker already at or below
            /// yDestination reports true on its first check.
            /// </summary>
            public bool HandleReachEndChecking()
            {
                if (checker.localPosition.y <= yDestination) return true;
                return false;
            }
        }

        public class ReelBounceCandidateProperties
        {
            public ReelObject                     reelObject;
            public float                      durationCounter;
            public float                      bounceMaxDistance;
            public List<CandidateProperties>  candidatePropertieses;

            /// <summary>
            /// Captures start positions after HardSetForegroundSymbolsPosition, so the bounce
            /// offsets are measured from the snapped layout.
            /// </summary>
            public ReelBounceCandidateProperties(ReelObject reelObject, float bounceMaxDistance, int involvedOffsetSymbolsCount)
            {
                reelObject.spinSpeed = 0f;
                this.reelObject = reelObject;
                this.bounceMaxDistance = bounceMaxDistance;
                List<ReelObjectSymbol> candidateSymbols = reelObject.GetForegroundSymbolObjects();
                reelObject.HardSetForegroundSymbolsPosition();

                for (int i = 0; i < involvedOffsetSymbolsCount; i++)
                {
                    // The index passed is the list's current count, so the background symbols
                    // continue the numbering; with 3 foreground symbols and a count of 2, indexes
                    // 3 and 4 are added.
                    candidateSymbols.Add(reelObject.GetBackgroundSymbolObject(candidateSymbols.Count));
                }

                candidatePropertieses = new List<CandidateProperties>();
                for (int i = 0; i < candidateSymbols.Count; i++)
                {
                    ReelObjectSymbol foreToHandle = candidateSymbols[i];
                    candidatePropertieses.Add(
                        new CandidateProperties(
                            foreToHandle.transform,
                            foreToHandle.transform.localPosition,
                            foreToHandle.transform.localPosition));
                }

                this.durationCounter = 0f;
            }

            /// <summary>
            /// Moves every captured symbol to startPos shifted down by magnitude ×
            /// bounceMaxDistance; for example, 0.5 × 20 places each symbol 10 units below its
            /// start.
            /// </summary>
            public void ApplyMovementProgress(float magnitude)
            {
                for (int i = 0; i < candidatePropertieses.Count; i++)
                {
                    CandidateProperties properties = candidatePropertieses[i];
                    properties.targetTransform.localPosition = properties.startPos + Vector3.down * (magnitude * bounceMaxDistance);
                }
            }

            public class CandidateProperties
            {
                public Transform targetTransform;
                public Vector3   startPos, targetPos;

                public CandidateProperties(Transform targetTransform, Vector3 startPos, Vector3 targetPos)
                {
                    this.targetTransform = targetTransform;
                    this.startPos = startPos;
                    this.targetPos = targetPos;
                }
            }
        }
    }
}
