/*
 * Plays a wild animation after the reels stop, on every result position that holds one of the
 * configured symbol ids. ExecuteResult scans the first result's symbol grid and stores the
 * matching positions. When the executor reaches Stopped, ExecuteStateChange fires "PresentWild" on
 * each stored symbol object and reports completion after presentDuration seconds. With no matches,
 * or for any other state, completion is reported at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom9200
{
    public class Room9200WildPresenter : ReelResultPresentExecutor
    {
        [SerializeField]
        private List<int> involvedSymbols;
        [SerializeField]
        private float presentDuration = 0.8f;

        /// <summary>
        /// Set by ExecuteResult and read both for presentation validity and when the Stopped state
        /// arrives.
        /// </summary>
        private bool shouldPresent;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)	{ }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata) {	}

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Only the first entry of resultData is inspected; the outer index becomes x and the
            // inner index y in the stored positions.
            var symbolIndexes = presentProperties.resultData[0].symbolIds;

            // Replaced on every result so that positions from an earlier spin are not replayed.
            involvedIndexes = new List<Vector2Int>();
            for (int i = 0; i < symbolIndexes.Length; i++)
            {
                for (int j = 0; j < symbolIndexes[i].Length; j++)
                {
                    if (IsInvoledSymbols(symbolIndexes[i][j]))
                        involvedIndexes.Add(new Vector2Int(i, j));
                }
            }
            shouldPresent = involvedIndexes.Count > 0;
        }

        protected override bool IsPresentationValid()	
        {
            return shouldPresent;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Stopped && shouldPresent)
            {
                for (int i = 0; i < involvedIndexes.Count; i++)
                {
                    reelController.GetSymbolObject(involvedIndexes[i].x, involvedIndexes[i].y).FireEvent("PresentWild");
                }
                // Completion for Stopped is deferred by the coroutine so the animation has
                // presentDuration seconds to play.
                StartCoroutine(ExecuteNotifyCompleted());
            }
            else
                StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
            
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // Restricts this presenter to the Stopped state.
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        private IEnumerator ExecuteNotifyCompleted()
        {
            yield return new WaitForSeconds(presentDuration);
            StateExecuteCompleted(ExecutorState.Stopped);
        }

        private List<Vector2Int> involvedIndexes = new List<Vector2Int>();

        private bool IsInvoledSymbols(int targetedSymbolId)
        {
            return involvedSymbols.Contains(targetedSymbolId);
        }
    }
}
