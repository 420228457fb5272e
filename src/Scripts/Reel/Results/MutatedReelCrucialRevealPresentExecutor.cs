/*
 * Flags result positions for a special reveal when configured target symbols land across enough of
 * their listed reels. On each result it resets every per-symbol tracker, un-mutates the result
 * data through the mutator, and walks the symbol id grid reel by reel, row by row. A position is
 * kept when the hits counted so far plus the involved reels from this one onward could still reach
 * the required count. When a foreground symbol with a kept result index is generated, a one-shot
 * callback turns its OnReveal state into RevealOnCrucialReel. The executor takes part only in the
 * Stopping state and always reports its presentation as not valid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class MutatedReelCrucialRevealPresentExecutor : ReelResultPresentExecutor
    {
        #region Properties

        [SerializeField] private ReelResultDataMutator mutator;
        [SerializeField] private SymbolProperties[] symbolProperties;
        
        /// <summary>
        /// Filled in ExecuteSetup, which the base Setup calls before it reads GetInvolvedStates, so
        /// the state list exists when the progress tracker is built.
        /// </summary>
        private ExecutorState[] involvedStates;

        /// <summary>
        /// Cleared and refilled by every ExecuteResult; positions are stored as (reel, row).
        /// </summary>
        private List<Vector2> resultIndexesToBeHit;
        #endregion

        #region OverrideImplementations

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            involvedStates = new ExecutorState[] {ExecutorState.Stopping};
            resultIndexesToBeHit = new List<Vector2>();
            for (int i = 0; i < symbolProperties.Length; i++)
            {
                // Allocates each tracker's status array, which ResetTracker and
                // TargetSymbolHitChecking need.
                symbolProperties[i].Setup();
            }
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            resultIndexesToBeHit.Clear();
            for (int i = 0; i < symbolProperties.Length; i++)
            {
                symbolProperties[i].ResetTracker();
            }
            // Symbol ids are read from the un-mutated data, so the hit check sees the symbols
            // before mutation rather than the ones shown on screen.
            int[][] unMutatedSymbolIds =
                mutator.UnMutateReelData(new ReelResultData(presentProperties.resultData)).GetReelData(0,0).symbolIds;
            //Let's check which symbol id does this result needs
            
            for (int i = 0; i < unMutatedSymbolIds.Length; i++)
            {
                for (int j = 0; j < unMutatedSymbolIds[i].Length; j++)
                {
                    
                    // Ids with no configured SymbolProperties are ignored.
                    SymbolProperties symbolProperty = GetSymbolProperties(unMutatedSymbolIds[i][j]);
                    if (symbolProperty != null)
                    {
                        Vector2 resultIndex = new Vector2(i, j);
                        // Hits are recorded in reel order, so a position's result depends only on
                        // the same symbol's hits on earlier positions of this result.
                        if (symbolProperty.TargetSymbolHitChecking(resultIndex))
                        {
                            resultIndexesToBeHit.Add(resultIndex);
                        }
                    }
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return false;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return involvedStates;
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            // Skips the lookup when the current result flagged no positions.
            if (resultIndexesToBeHit.Count == 0) return;
            if (resultIndexesToBeHit.Contains(targetSymbolObj.ResultIndex))
            {
                targetSymbolObj.RegisterCallback(OnTargetSymbolStateChanged);
            }
        }

        /// <summary>
        /// Ignores every state except OnReveal; after that one swap the callback unregisters
        /// itself, so each flagged symbol is switched at most once.
        /// </summary>
        private void OnTargetSymbolStateChanged(ReelObjectSymbol targetSymbol, ReelSymbolState targetState)
        {
            if (targetState == ReelSymbolState.OnReveal)
            {
                targetSymbol.TriggerState(ReelSymbolState.RevealOnCrucialReel, "");
                targetSymbol.UnRegisterCallback(OnTargetSymbolStateChanged);
                return;
            }
        }
        #endregion
        
        /// <summary>
        /// Returns the first entry whose targetId matches, or null when none does.
        /// </summary>
        private SymbolProperties GetSymbolProperties(int targetSymbolId)
        {
            for (int i = 0; i < symbolProperties.Length; i++)
            {
                if (symbolProperties[i].targetId == targetSymbolId)
                {
                    return symbolProperties[i];
                }
            }

            return null;
        }
        
        [System.Serializable]
        public class SymbolProperties
        {
            public int targetId;
            public int[] involvedReel;
            public int countRequiredToTrigger;

            /// <summary>
            /// One flag per entry of involvedReel, in the same order: 1 once that reel has had a
            /// hit in this result, 0 otherwise.
            /// </summary>
            private int[] reelHittedStatus;

            public void Setup()
            {
                reelHittedStatus = new int[involvedReel.Length];
                ResetTracker();
            }

            public void ResetTracker()
            {
                for (int i = 0; i < involvedReel.Length; i++)
                {
                    reelHittedStatus[i] = 0;
                }
            }

            /// <summary>
            /// Counts hits from earlier calls before marking this reel, then asks whether those
            /// hits plus this reel and the involved reels after it can reach
            /// countRequiredToTrigger. With involvedReel {0,1,2,3,4} and a requirement of 3, a
            /// first hit on reel 2 gives 0 + (5 - 2) = 3, so true; a first hit on reel 3 gives 0 +
            /// 2 = 2, so false.
            /// </summary>
            public bool TargetSymbolHitChecking(Vector2 resultIndex)
            {
                int currentAchieveCount = 0;
                int currentReelHittedStatusIndex = GetNormalizedHittedStatusIndex((int) resultIndex.x);
                for (int i = 0; i < reelHittedStatus.Length; i++)
                {
                    if (reelHittedStatus[i] == 1)
                    {
                        currentAchieveCount++;
                    }
                }
                // A reel outside involvedReel is never marked and never flagged.
                if (currentReelHittedStatusIndex == -1) return false;
                reelHittedStatus[currentReelHittedStatusIndex] = 1;
                return (currentAchieveCount + (involvedReel.Length - currentReelHittedStatusIndex)) >= countRequiredToTrigger;
            }

            public int GetNormalizedHittedStatusIndex(int reelIndex)
            {
                for (int i = 0; i < involvedReel.Length; i++)
                {
                    if (involvedReel[i] == reelIndex)
                    {
                        return i;
                    }
                }

                //Never ever should reach here
                return -1;
            }
        }
    }
}
