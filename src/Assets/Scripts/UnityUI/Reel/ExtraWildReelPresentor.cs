/*
 * Collects every symbol in the result whose id is listed in triggerIds and presents them in the
 * Stopping state. It calls PrePresentExtraWild first, waits prePresentDelay, then calls
 * PresentExtraWild and reports the state complete. A skip during the wait jumps straight to the
 * final presentation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// A reel result presenter for rooms that bring extra wilds onto the reels: when the result holds any of the
    /// extra wild symbols, it hands their ids, world positions and (reel, row) indexes to the room's presentation
    /// while the reels stop, first PrePresentExtraWild, then after the pre-present delay PresentExtraWild.
    /// </summary>
    public abstract class ExtraWildReelPresentor : ReelResultPresentExecutor
    {
        public class ExtraWildReelPresentProperties
        {
            public int id;
            public Vector3 destination;
            /// <summary>
            /// x is the reel index and y is the symbol's index within that reel.
            /// </summary>
            public Vector2 locationIndex;

            public ExtraWildReelPresentProperties(int id, Vector3 destination, Vector2 locationIndex)
            {
                this.id = id;
                this.destination = destination;
                this.locationIndex = locationIndex;
            }
        }

        [SerializeField] private int[] triggerIds;
        [SerializeField] private float prePresentDelay;

        /// <summary>
        /// The list is rebuilt on setup and on each result, so earlier spins never leak into it.
        /// </summary>
        private List<ExtraWildReelPresentProperties> presentPropertieses = new List<ExtraWildReelPresentProperties>();
        /// <summary>
        /// This is held only while a delay is pending; ExecuteSkip acts only when it is set.
        /// </summary>
        private Coroutine presentCoroutine;
        private string triggerKey;

        public string TriggerKey => triggerKey;
        protected int[] TriggerIds => triggerIds;

        public void SetPrePresentDelay(float delay)
        {
            prePresentDelay = delay;
        }

        public void UpdateTriggerKey(string key)
        {
            triggerKey = key;
            OnTriggerKeyUpdated(key);
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            presentPropertieses = new List<ExtraWildReelPresentProperties>();
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            presentPropertieses = new List<ExtraWildReelPresentProperties>();
            for (int i = 0; i < presentProperties.reelPropertieses.Length; i++)
            {
                ReelObjectSymbol[] symbolObjects = presentProperties.reelPropertieses[i].SymbolObjects;
                for (int j = 0; j < symbolObjects.Length; j++)
                {
                    // With no triggerIds, no symbol matches and the presentation is not valid.
                    if (triggerIds != null && System.Array.IndexOf(triggerIds, symbolObjects[j].Id) >= 0)
                    {
                        presentPropertieses.Add(new ExtraWildReelPresentProperties(symbolObjects[j].Id, symbolObjects[j].transform.position, new Vector2(i, j)));
                    }
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return presentPropertieses.Count > 0;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Any other state, or a result with no trigger symbols, completes immediately.
            if (targetState == ExecutorState.Stopping && PresentationValid)
            {
                Coroutine coroutine = StartCoroutine(PresentCoroutine(targetState));
                // With no delay the coroutine ends inside StartCoroutine and has already cleared
                // presentCoroutine; storing the handle then would make a later skip present the
                // wilds a second time.
                if (prePresentDelay > 0)
                {
                    presentCoroutine = coroutine;
                }
                return;
            }

            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
            // PrePresentExtraWild has already run, so a skip only delivers the final presentation
            // and completes Stopping.
            if (presentCoroutine != null)
            {
                StopCoroutine(presentCoroutine);
                presentCoroutine = null;
                PresentExtraWild(presentPropertieses);
                StateExecuteCompleted(ExecutorState.Stopping);
            }
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopping };
        }

        protected virtual void OnTriggerKeyUpdated(string key)
        {
        }

        protected abstract void PrePresentExtraWild(List<ExtraWildReelPresentProperties> presentPropertieses);

        protected abstract void PresentExtraWild(List<ExtraWildReelPresentProperties> presentPropertieses);

        private IEnumerator PresentCoroutine(ExecutorState targetState)
        {
            PrePresentExtraWild(presentPropertieses);
            if (prePresentDelay > 0)
            {
                yield return new WaitForSeconds(prePresentDelay);
            }

            // The handle is cleared before presenting so that a skip arriving afterwards does
            // nothing.
            presentCoroutine = null;
            PresentExtraWild(presentPropertieses);
            StateExecuteCompleted(targetState);
        }
    }
}
