/*
 * Stops a row of reels one at a time, in the order given by a configurable sequence, while a
 * climax handler decides which reels get a longer, highlighted wait before they stop.
 * ExecuteResult prepares a reveal coroutine and evaluates climaxes, and a Stopping state change
 * later starts that coroutine, which steps through the sequence by delay, pre-stop and stop
 * request. The stop executor reports each reel's matured and finished stops back here, and those
 * reports raise symbol reveal states. Skip and final-form paths stop the coroutine, end any
 * climax, and finish only the reels from executedReelCount onward.
 */
using System.Collections;

using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelByReelReelResultPresentor : ReelResultPresentExecutor
    {
        /// <summary>
        /// Exposes the serialized climax handler so other components can query climax state such as
        /// DoingClimax or ClimaxReelIndex.
        /// </summary>
        public ClimaxHandler ReelClimaxHandler { get { return climaxHandler; } }
        
        #region SerializeFields

        [SerializeField] private ReelStopExecutor reelStopExecutor;
        /// <summary>
        /// Each entry indexes ReelObjects, and the array must hold at least as many entries as the
        /// controller has reels, because the reveal and skip loops index it up to that count.
        /// </summary>
        [SerializeField] private int[] reelRevealSequence = {1, 2, 3, 4, 5};

        [SerializeField] private float delayBetweenReelResultReveal = 1f;
        [SerializeField] private float delayBetweenReelResultRevealWhileFast = 0.3f;
        /// <summary>
        /// Zero makes a skip request every remaining reel at once; a positive value replays the
        /// reveal coroutine with this spacing instead.
        /// </summary>
        [SerializeField] private float delayBetweenReelResultRevealWhileSkip;
        [SerializeField] private bool skipStopPresentationWhileSkip;
        /// <summary>
        /// Zero removes the Spinning state from the involved states and lets Spinning complete
        /// immediately.
        /// </summary>
        [SerializeField] private float extraSpinDuration;
        [SerializeField] private ClimaxHandler climaxHandler;

        [SerializeField] private SymbolRevealIdentifier symbolRevealIdentifier = SymbolRevealIdentifier.OnReelStopFinished;

        #endregion

        #region PrivateProperties

        private ResultPresentProperties presentProperties;
        /// <summary>
        /// Count of reels already sent to the stop executor; the skip paths start from it so
        /// earlier reels are not stopped twice.
        /// </summary>
        private int executedReelCount;
        private int reelCount;

        /// <summary>
        /// Kept as an IEnumerator rather than a Coroutine so ExecuteResult can build it early and
        /// ExecuteStateChange can start it later.
        /// </summary>
        private IEnumerator executingCoroutine;
        private Coroutine extraSpinTimeCoroutine;

        #endregion
        
        #region OverrideImplementations

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            climaxHandler.Setup(reelRevealSequence, symbolCrucialInfos);
            // The first callback marks both states complete; the other two relay each reel's
            // matured and finished stop events.
            reelStopExecutor.Setup(() =>
            {
                //Wait until all reels stop
                StateExecuteCompleted(ExecutorState.Spinning);
                StateExecuteCompleted(ExecutorState.Stopping);
            }, OnReelStopMatured, OnReelStopFinished);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }
        
        protected override bool IsPresentationValid()
        {
            return true;
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            executedReelCount = 0;
            this.presentProperties = presentProperties;
            climaxHandler.ResetHandler();
            reelCount = reelController.GetTotalReelsCounts();
            // Built here but not started; it runs only when the executor is moved to the Stopping
            // state.
            executingCoroutine = RevealResult(reelCount,
                presentProperties.variant == PresentVariant.FastMode ? delayBetweenReelResultRevealWhileFast : delayBetweenReelResultReveal, false);
            reelStopExecutor.PreStopSetup(reelCount, presentProperties.expectedSpinSpeed);
            // Evaluation must run after the first ResetHandler, since that reset refreshes the
            // determiner's evaluation state.
            climaxHandler.EvaluateClimaxes(symbolIds);
            climaxHandler.ResetHandler();
            // Climax is re-enabled for the new result after a previous skip turned it off.
            climaxHandler.tempDisableClimax = false;
        }

        /// <summary>
        /// Must be called after ExecuteResult for the current result, because ResetHandler inside
        /// ExecuteResult clears the ignore list.
        /// </summary>
        public void SetClimaxReelIndexToIgnore(int[] IndexesNum)
        {
            if (climaxHandler == null) return;
            climaxHandler.SetReelIndexToIgnore(IndexesNum != null ? IndexesNum : null);
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Stopping)
            {
                StartCoroutine(executingCoroutine);
            }
            else if (targetState == ExecutorState.Spinning)
            {
                // Fast mode never waits for the extra spin time, even when a duration is
                // configured.
                if (extraSpinDuration == 0 ||
                    presentProperties.variant == PresentVariant.FastMode)
                {
                    StateExecuteCompleted(ExecutorState.Spinning);
                }
                else
                {
                    extraSpinTimeCoroutine = StartCoroutine(PendingForExtraSpinTime());
                }
            }
        }

        protected override void ExecuteSkip()
        {
            if (extraSpinTimeCoroutine != null)
            {
                StopCoroutine(extraSpinTimeCoroutine);
            }

            if (executingCoroutine != null)
            {
                StopCoroutine(executingCoroutine);
            }
            // Climax visuals end first and climax is disabled so neither the skip coroutine nor
            // PostSpinHandler starts or ends a climax afterwards.
            climaxHandler.StopAllClimax(ReelObjects);
            climaxHandler.tempDisableClimax = true;
            
            if (skipStopPresentationWhileSkip)
            {
                reelStopExecutor.CancelPresentation();
                
                // Each remaining reel goes through pre-stop, matured stop, hard snap to its final
                // form and the finished callback without any stop animation.
                for (int i = executedReelCount; i < reelCount; i++)
                {
                    ReelObject targetReelObject = ReelObjects[reelRevealSequence[i]];
                    reelController.OnReelPreStop(targetReelObject);
                    reelController.OnReelStopMatured(targetReelObject);
                    targetReelObject.HardSetToFinalPresentForm();
                    OnReelStopFinished(targetReelObject);
                }
                // Both states are completed here because the stop executor's presentation was
                // cancelled.
                StateExecuteCompleted(ExecutorState.Spinning);
                StateExecuteCompleted(ExecutorState.Stopping);
            }
            else
            {
                if (delayBetweenReelResultRevealWhileSkip == 0)
                {
                    for (int i = executedReelCount; i < reelCount; i++)
                    {
                        ReelObject targetReelObject = ReelObjects[reelRevealSequence[i]];
                        reelController.OnReelPreStop(targetReelObject);
                        // Both the skipping and fast flags are set so the stop executor handles
                        // these reels in its quickest way.
                        reelStopExecutor.HandleReelStop(targetReelObject, true, true);
                    }
                }
                else
                {
                    // The new coroutine resumes from executedReelCount, so only reels not yet
                    // stopped are revealed.
                    executingCoroutine = RevealResult(reelCount, delayBetweenReelResultRevealWhileSkip, true);
                    StartCoroutine(executingCoroutine);
                }
            }

            reelStopExecutor.OnSkip();
        }

        protected override void OnSetToFinalForm()
        {
            base.OnSetToFinalForm();
            
            if (executingCoroutine != null)
            {
                StopCoroutine(executingCoroutine);
            }
            
            reelStopExecutor.CancelPresentation();
            climaxHandler.StopAllClimax(ReelObjects);
            // Only Stopping is completed here.
            StateExecuteCompleted(ExecutorState.Stopping);
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // Spinning takes part only when an extra spin duration is set, which matches
            // ExecuteStateChange completing it immediately in the other case.
            return extraSpinDuration == 0
                ? new[] {ExecutorState.Stopping}
                : new[] {ExecutorState.Spinning, ExecutorState.Stopping};
        }

        #endregion
        
        private IEnumerator PendingForExtraSpinTime()
        {
            yield return new WaitForSeconds(extraSpinDuration);
            StateExecuteCompleted(ExecutorState.Spinning);
        }
        
        private IEnumerator RevealResult(int totalReelCount, float delay, bool skiping)
        { 
            // Sums delays too short to outlast the current frame, so several tiny waits can be
            // skipped instead of each costing at least one frame.
            float offFrameRateDelayAccumulator = 0;
            while (executedReelCount < totalReelCount)
            {
                ReelObject targetReelObject = ReelObjects[reelRevealSequence[executedReelCount]];

                // HandleReelSpin advances the delay variant index before ClimaxDelayReelDuration
                // is read below, so the variant matching this climax reel is used.
                climaxHandler.HandleReelSpin(targetReelObject,
                    climaxHandler.IsReelExecutionClimax(executedReelCount));

                bool isCurrentReelClimax = climaxHandler.IsReelExecutionClimax(executedReelCount);
                // The bound check keeps the last reel from reading a climax entry past the
                // sequence.
                bool nextReelIsClimax = executedReelCount < totalReelCount - 1 &&
                                        climaxHandler.IsReelExecutionClimax(executedReelCount + 1);

                // A climax reel waits the climax delay instead of the normal delay, but only while
                // climax is enabled and not disabled by a skip.
                float waitDuration = (climaxHandler.UseClimax && climaxHandler.tempDisableClimax == false && isCurrentReelClimax)
                    ? climaxHandler.ClimaxDelayReelDuration
                    : delay;
                // we want to delay to let symbol on reel reveal and trigger state. but we also want to avoid potential coroutine blocking the script
                if(waitDuration != 0 && offFrameRateDelayAccumulator + waitDuration < Time.deltaTime)
                {
                    offFrameRateDelayAccumulator += waitDuration;
                    waitDuration = 0;
                }
                else
                {
                    offFrameRateDelayAccumulator = 0;
                }

                if (waitDuration != 0)
                {
                    yield return new WaitForSeconds(waitDuration);
                }

                reelController.OnReelPreStop(targetReelObject);
                reelStopExecutor.HandleReelStop(targetReelObject, skiping,
                    presentProperties.variant == PresentVariant.FastMode);
                // Incremented before any following yield, so a skip that interrupts the coroutine
                // does not stop this reel again.
                executedReelCount++;

                // Before a climax reel starts, the current reel's stop presentation is allowed to
                // finish completely.
                if (climaxHandler.tempDisableClimax == false && nextReelIsClimax)
                {
                    yield return new WaitForSeconds(reelStopExecutor.DurationUntilCurrentPresentationStop());
                }

                // Ends a climax started on this reel once its stop has been requested and any wait
                // above has passed.
                climaxHandler.PostSpinHandler(targetReelObject);
            }
        }

        /// <summary>
        /// Forwards the matured stop to the controller first; symbols are notified here only when
        /// the reveal identifier selects the matured moment.
        /// </summary>
        private void OnReelStopMatured(ReelObject reelObject)
        {
            reelController.OnReelStopMatured(reelObject);
            if (symbolRevealIdentifier == SymbolRevealIdentifier.OnReelStopMatured)
            {
                NotifySymbolsRevealed(reelObject);
            }
        }

        private void OnReelStopFinished(ReelObject reelObject)
        {
            if (symbolRevealIdentifier == SymbolRevealIdentifier.OnReelStopFinished)
            {
                NotifySymbolsRevealed(reelObject);
            }
        }

        private void NotifySymbolsRevealed(ReelObject reelObject)
        {
            reelObject.TriggerSymbolState(ReelSymbolState.OnReveal);
            // Symbols that could trigger a climax at this reel's execution position also get the
            // crucial reveal state.
            reelObject.TriggerSymbolState(climaxHandler.GetClimaxableSymbolIds(GetReelBelongedExecutionIndex(reelObject)),
                ReelSymbolState.RevealOnCrucialReel);
        }

        /// <summary>
        /// Maps a reel back to its position in the reveal sequence by linear search; an unknown
        /// reel logs an error and falls back to position 0.
        /// </summary>
        private int GetReelBelongedExecutionIndex(ReelObject targetReelObject)
        {
            for (int i = 0; i < reelRevealSequence.Length; i++)
            {
                if (targetReelObject.ReelIndex == reelRevealSequence[i])
                {
                    return i;
                }
            }

            Debug.LogError("BelongedExecutionIndex unable to acquire!");
            return 0;
        }

        #region ClimaxHandler

        /// <summary>
        /// Stores climax settings and the per-result evaluation, and tracks whether a climax is
        /// currently running and on which reel.
        /// </summary>
        [System.Serializable]
        public class ClimaxHandler
        {
            public bool UseClimax => useClimax;
            /// <summary>
            /// With delayVariants, successive climax reels use successive entries: for {0.5, 1, 2}
            /// the first three climax reels wait 0.5, 1 and 2 seconds, and any later ones keep 2.
            /// </summary>
            public float ClimaxDelayReelDuration => variantDelay ? delayVariants[variantIndex] : climaxDelayReelDuration;
            public bool DoingClimax => doingClimax;
            public int ClimaxReelIndex => climaxReelIndex;

            #region SerializeFields

            [SerializeField] private bool useClimax;
            [SerializeField] private ClimaxDetermininer climaxDeterminer;
            [SerializeField] private float climaxDelayReelDuration;
            [TooltipAttribute("if this array has value, module will read this as climax delay")]
            [SerializeField] private float[] delayVariants;
            /// <summary>
            /// Set by a skip so the reveal coroutine stops starting and ending climaxes;
            /// ExecuteResult clears it for the next result.
            /// </summary>
            [HideInInspector]public bool tempDisableClimax = false;

            
            /// <summary>
            /// Compared against the index passed to IsReelExecutionClimax, which is a position in
            /// the reveal sequence; null or empty means nothing is ignored.
            /// </summary>
            private int[] m_ReelIndexesToSkip = null;
            #endregion

            #region PrivateProperties

            private bool variantDelay;
            private int variantIndex;
            private bool doingClimax;
            private int climaxReelIndex;
            private ClimaxDetermininer.ReelClimaxInfos[] evaluatedClimaxInfos;
            #endregion
            
            public void Setup(int[] reelIndexShowSequence, SymbolCrucialInfo[] conditions)
            {
                tempDisableClimax = false;
                ClimaxDetermininer.IdTriggerCondition[] triggerConditions =
                    new ClimaxDetermininer.IdTriggerCondition[conditions.Length];
                // Each crucial symbol entry becomes one trigger condition with the same symbol
                // ids, minimum count, active reels, per-reel reveal cap and linked flag.
                for (int i = 0; i < conditions.Length; i++)
                {
                    triggerConditions[i] = new ClimaxDetermininer.IdTriggerCondition(
                        conditions[i].symbolIds,
                        conditions[i].minRequiredCount,
                        conditions[i].activatedReelIndexes, 
                        conditions[i].maxRevealCountOnReel, 
                        conditions[i].linked);
                }

                climaxDeterminer.Setup(triggerConditions, reelIndexShowSequence);
                // -1 means no climax reel has been handled yet, so the first HandleReelSpin moves
                // to entry 0.
                variantIndex = -1;
                variantDelay = delayVariants != null && delayVariants.Length != 0;
            }

            public void ResetHandler()
            {
                m_ReelIndexesToSkip = null;
                climaxDeterminer.RefreshEvaluation();
                variantIndex = -1;
            }

            public void SetReelIndexToIgnore(int[] Indexes)
            {
                m_ReelIndexesToSkip = Indexes;
            }
            
            public void HandleReelSpin(ReelObject reelObject, bool isClimax)
            {
                if (!useClimax || tempDisableClimax || !isClimax)
                {
                    return;
                }

                // The index is advanced here rather than in the delay getter, so reading
                // ClimaxDelayReelDuration several times does not skip a variant.
                if (variantDelay)
                {
                    variantIndex++;
                    // Clamps so the last variant repeats for any further climax reels instead of
                    // indexing past the array.
                    if (variantIndex > delayVariants.Length - 1)
                    {
                        variantIndex = delayVariants.Length - 1;
                    }
                }

                reelObject.TriggerExternalEvent("ClimaxStart");
                climaxReelIndex = reelObject.ReelIndex;
                doingClimax = true;
            }

            public void EvaluateClimaxes(int[][] ids)
            {
                evaluatedClimaxInfos = climaxDeterminer.EvaluateAll(ids);
            }

            /// <summary>
            /// Returns true unless the given index appears in the ignore list, so an empty or null
            /// list lets every reel keep its evaluated climax result.
            /// </summary>
            public bool ValidateEvaluateClimax(int ReelIndex)
            {
                bool Result = true;
                if (m_ReelIndexesToSkip == null || m_ReelIndexesToSkip.Length == 0)
                {
                    return Result;
                }
                foreach (int Index in m_ReelIndexesToSkip)
                {
                    if (Index == ReelIndex)
                    {
                        Result = false;
                        break;
                    }
                }

                return Result;
            }

            public bool IsReelExecutionClimax(int executionIndex)
            {
                // Ignored positions are reported as non-climax even when the evaluation marks them
                // as climax.
                if (!ValidateEvaluateClimax(executionIndex))
                    return false;
                return evaluatedClimaxInfos[executionIndex].isClimax;
            }

            public void PostSpinHandler(ReelObject reelObject)
            {
                // doingClimax is true only between a HandleReelSpin that started a climax and this
                // call, so a ClimaxEnd is sent only after a matching ClimaxStart.
                if (!useClimax || tempDisableClimax || !doingClimax)
                {
                    return;
                }
                
                doingClimax = false;
                reelObject.TriggerExternalEvent("ClimaxEnd");
            }

            public void StopAllClimax(ReelObject[] reelObjects)
            {
                if (!useClimax || !doingClimax)
                {
                    return;
                }

                // Every reel receives ClimaxEnd because this path does not know which reel is in
                // climax.
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    reelObjects[i].TriggerExternalEvent("ClimaxEnd");
                }
                doingClimax = false;
            }

            /// <summary>
            /// Indexed by position in the reveal sequence, which is why NotifySymbolsRevealed looks
            /// that position up first.
            /// </summary>
            public int[] GetClimaxableSymbolIds(int reelExecuteIndex)
            {
                return evaluatedClimaxInfos[reelExecuteIndex].possibleTriggerIds;
            }
        }

        /// <summary>
        /// Selects whether symbol reveal states are raised when a reel's stop matures or when its
        /// stop presentation finishes.
        /// </summary>
        public enum SymbolRevealIdentifier
        {
            OnReelStopMatured,
            OnReelStopFinished
        }
        #endregion
    }
}
