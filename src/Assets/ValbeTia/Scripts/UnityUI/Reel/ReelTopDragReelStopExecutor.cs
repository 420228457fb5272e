/*
 * Stops each requested reel by easing all its symbols, over durationUntilFullStop, from their
 * current positions to the spot where the first foreground symbol sits exactly at slot index 0's
 * y. The curve output is used as an unclamped lerp factor, so it can overshoot the target.
 * ExecuteReelStop records at most one candidate per reel. Update advances the candidates, and as
 * each one completes it snaps it to its target, stops its spin, raises onReelStopFinished and
 * counts it. Once the count reaches reelCount, allReelsStopFinished is raised. ExecuteSetup must
 * have created the list before any stop request, and ExecutePreStopSetup raises the flag Update
 * waits for.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelTopDragReelStopExecutor : ReelStopExecutor
    {
        [SerializeField]
        private AnimationCurve      curve;

        [SerializeField]
        private float               durationUntilFullStop;

        private List<ReelStopCandidateProperties> executingCandidates;

        /// <summary>
        /// Gate for Update; it is cleared both when all reels finish and on cancellation.
        /// </summary>
        private bool stoping;

        private void Update()
        {
            if (stoping)
            {
                // Walks backwards because finished candidates are removed during the loop.
                for (int i = executingCandidates.Count - 1; i >= 0; i--)
                {
                    ReelStopCandidateProperties properties = executingCandidates[i];

                    if (properties.durationCounter < durationUntilFullStop)
                    {
                        // Sampled before the counter advances, so the first frame evaluates the
                        // curve at 0 and the last eased frame at a value below 1.
                        float magnitude = properties.durationCounter / durationUntilFullStop;
                        properties.durationCounter += Time.deltaTime;

                        properties.ApplyMovementProgress(curve.Evaluate(magnitude));
                    }
                    else
                    {
                        // Forcing progress 1 lands every symbol exactly on targetPos, whatever the
                        // curve's final value.
                        properties.ApplyMovementProgress(1f);
                        properties.reelObject.StopSpin();
                        properties.reelObject.SetForegroundActivation(true);

                        onReelStopFinished.Invoke(properties.reelObject);

                        executingCandidates.RemoveAt(i);
                        stopFinishedCount++;
                    }
                }

                // Uses the inherited counters; reaching reelCount ends processing and raises the
                // all-stopped event once.
                if (stopFinishedCount >= reelCount)
                {
                    stoping = false;
                    allReelsStopFinished.Invoke();
                }
            }
        }

        protected override void ExecuteSetup()
        {
            executingCandidates = new List<ReelStopCandidateProperties>();
        }

        protected override void ExecutePreStopSetup()
        {
            // Unlike the bottom-bounce executor, this one keeps the candidate list as it is.
            stoping = true;
        }

        protected override void ExecuteCancelPresentation()
        {
            // Clearing the flag halts Update; each pending reel is snapped and reported through
            // onReelStopFinished, but stopFinishedCount is not advanced and allReelsStopFinished
            // is not raised.
            stoping = false;

            for (int i = executingCandidates.Count - 1; i >= 0; i--)
            {
                ReelStopCandidateProperties properties = executingCandidates[i];
                properties.reelObject.HardSetToFinalPresentForm();

                onReelStopFinished.Invoke(properties.reelObject);

                executingCandidates.RemoveAt(i);
            }
        }

        protected override void ExecuteReelStop(ReelObject reelObject, bool skiping, float expectedSpinSpeed, ReelStopVariant variant)
        {
            // The skip flag, expected speed and variant are ignored; the duplicate check keeps one
            // reel from being finished and counted twice.
            if (!IsExecutingCandidate(reelObject))
            {
                executingCandidates.Add(new ReelStopCandidateProperties(reelObject));
            }
        }

        public override float DurationUntilCurrentPresentationStop()
        {
            return durationUntilFullStop;
        }

        /// <summary>
        /// A linear scan comparing ReelObject references.
        /// </summary>
        public bool IsExecutingCandidate(ReelObject reelObject)
        {
            for (int i = 0; i < executingCandidates.Count; i++)
            {
                if (executingCandidates[i].reelObject == reelObject)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Storing needed properties for the reelObject to reach stop spinning position (the one that have i &lt; 0 children)
        /// </summary>
        public class ReelStopCandidateProperties
        {
            public ReelObject                 reelObject;
            public float                      durationCounter;
            public List<CandidateProperties>  candidatePropertieses;

            public ReelStopCandidateProperties(ReelObject reelObject)
            {
                // The pending symbol update is applied before the symbols are read, so the offset
                // is computed from the symbols that will stay on screen.
                reelObject.ApplyPendingForegroundSymbolUpdate(true);

                this.reelObject = reelObject;

                List<ReelObjectSymbol> foregroundSymbols = reelObject.GetForegroundSymbolObjects();
                List<ReelObjectSymbol> inFrameSymbols = reelObject.GetInFrameSymbols();

                this.candidatePropertieses = new List<CandidateProperties>();

                float idealPos = reelObject.GetSlotIndexPos(0).y;

                // One offset shared by every symbol keeps their spacing; for example, with slot 0
                // at y = 0 and the first symbol at y = 37, every symbol gets a target 37 units
                // lower.
                float magnitudePos = idealPos - foregroundSymbols[0].transform.localPosition.y;
                for (int i = 0; i < foregroundSymbols.Count; i++)
                {
                    ReelObjectSymbol foreToHandle = foregroundSymbols[i];
                    candidatePropertieses.Add(
                        new CandidateProperties(
                            foreToHandle.transform,
                            foreToHandle.transform.localPosition,
                            foreToHandle.transform.localPosition + new Vector3(0f, magnitudePos, 0f)));
                }

                // In-frame symbols get the same offset, so they move together with the foreground
                // ones.
                for (int i = 0; i < inFrameSymbols.Count; i++)
                {
                    ReelObjectSymbol inframeToHandle = inFrameSymbols[i];
                    candidatePropertieses.Add(
                        new CandidateProperties(
                            inframeToHandle.transform,
                            inframeToHandle.transform.localPosition,
                            inframeToHandle.transform.localPosition + new Vector3(0f, magnitudePos, 0f)));
                }

                for (int i = 0; i < candidatePropertieses.Count; i++)
                {
                    candidatePropertieses[i].startPos = candidatePropertieses[i].targetTransform.localPosition;
                }

                this.durationCounter = 0f;

                // Zeroed after the targets are captured, so from here on only
                // ApplyMovementProgress moves the symbols.
                reelObject.spinSpeed = 0f;
                reelObject.SetSymbolCullingActivation(false);
            }

            public void ApplyMovementProgress(float progress)
            {
                for (int i = 0; i < candidatePropertieses.Count; i++)
                {
                    CandidateProperties properties = candidatePropertieses[i];
                    // LerpUnclamped lets curve values outside 0..1 overshoot; with an offset of
                    // −37, a value of 1.1 puts a symbol 3.7 units beyond its target.
                    properties.targetTransform.localPosition = Vector3.LerpUnclamped(properties.startPos, properties.targetPos, progress);
                }
            }

            public class CandidateProperties
            {
                public Transform targetTransform;
                public Vector3 startPos, targetPos;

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
