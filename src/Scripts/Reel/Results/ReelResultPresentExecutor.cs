/*
 * Abstract base for result presenters attached to the reels. Setup stores the controller, the
 * reels and the completion callback, runs the subclass setup, then builds a progress flag for each
 * state the subclass reports from GetInvolvedStates. StartExecution clears those flags, stores the
 * result, builds the symbol id grid, lets the subclass process the result and caches its validity.
 * ChangeState hands a state to the subclass, which calls StateExecuteCompleted when it is done.
 * That call sets the flag, fires the callback and reports the event. Setup has to run before
 * StartExecution or the other progress queries, because they use the tracker that Setup creates.
 */
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public abstract class ReelResultPresentExecutor : MonoBehaviour
    {
        #region Properties

        public bool BlockSkip => blockSkip;
        protected ReelObject[] ReelObjects => reelObjects;
        protected ResultPresentProperties PresentProperties => resultPresentProperties;
        /// <summary>
        /// Holds the value cached by the last StartExecution.
        /// </summary>
        public bool PresentationValid => presentationValid;

        #endregion

        #region SerializeFields

        [SerializeField] protected bool blockSkip;

        /// <summary>
        /// Per-state overrides of blockSkip, read by TargetStateSkipBlocked.
        /// </summary>
        [SerializeField] private DetailBlockProperties[] detailBlockProperties;
        /// <summary>
        /// Optional; every report is null-checked, so an unset reporter simply drops events.
        /// </summary>
        [SerializeField] protected GenericUnityEventTriggerHandler stateReporter; 
        

        #endregion

        #region PrivateProperties

        private ReelObject[] reelObjects;
        private ResultPresentProperties resultPresentProperties;
        /// <summary>
        /// Keys come from GetInvolvedStates at Setup; a value turns true once StateExecuteCompleted
        /// runs for that state.
        /// </summary>
        private Dictionary<ExecutorState, bool> presentProgressTracker;

        #endregion

        #region ProtectedProperties

        private bool presentationValid;
        protected ReelController reelController;
        protected SymbolCrucialInfo[] symbolCrucialInfos;
        private System.Action<ExecutorState> executeCompletedCallback;
        /// <summary>
        /// Symbol ids as [reel][row], rebuilt on each StartExecution; TargetIdIsInvolved reads it,
        /// so it has no data before the first execution.
        /// </summary>
        protected int[][] symbolIds;
        #endregion

        #region PublicMethods

        public void Setup(ReelController reelController, ReelObject[] reelObjects,
            SymbolCrucialInfo[] symbolCrucialInfos, System.Action<ExecutorState> executeCompletedCallback)
        {
            this.reelController = reelController;
            this.reelObjects = reelObjects;
            this.symbolCrucialInfos = symbolCrucialInfos;
            this.executeCompletedCallback = executeCompletedCallback;
            // Runs before GetInvolvedStates so a subclass can build its state list during setup.
            ExecuteSetup(symbolCrucialInfos);
            presentProgressTracker = new Dictionary<ExecutorState, bool>();
            ExecutorState[] involveStates = GetInvolvedStates();
            for (int i = 0; i < involveStates.Length; i++)
            {
                // Dictionary.Add throws if GetInvolvedStates returns the same state twice.
                presentProgressTracker.Add(involveStates[i], false);
            }
        }

        public void PostLoginExecution(ReelResultData.ReelData resultData)
        {
            ExecutePostLoginExecution(resultData);
        }

        public void StartExecution(ResultPresentProperties presentProperties)
        {
            // The keys are copied into a list so the loop does not write to the dictionary while
            // enumerating it.
            List<ExecutorState> involveStates = new List<ExecutorState>(presentProgressTracker.Keys);
            for (int i = 0; i < involveStates.Count; i++)
            {
                presentProgressTracker[involveStates[i]] = false;
            }

            // Must be assigned before GetSymbolIds, which reads this field rather than its own
            // parameter.
            resultPresentProperties = presentProperties;
            symbolIds = GetSymbolIds(presentProperties);
            ExecuteResult(presentProperties);
            // Evaluated after ExecuteResult so validity can depend on what the subclass computed
            // there.
            presentationValid = IsPresentationValid();
            Debug.Log($"Executor: {this}, Result Present Valid: {presentationValid}");
        }

        public void SkipExecution()
        {
            ExecuteSkip();
        }

        /// <summary>
        /// Queries the subclass list each time instead of the tracker keys.
        /// </summary>
        public bool IsInvolvedState(ExecutorState state)
        {
            ExecutorState[] involvedStates = GetInvolvedStates();
            foreach (ExecutorState involvedState in involvedStates)
            {
                if (involvedState == state)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsStateCompleted(ExecutorState state)
        {
            // States that were never tracked count as not completed.
            return presentProgressTracker.ContainsKey(state) && presentProgressTracker[state];
        }

        /// <summary>
        /// Returns true only when every tracked state is flagged; with no tracked states it returns
        /// true at once.
        /// </summary>
        public bool IsResultPresentCompleted()
        {
            foreach (KeyValuePair<ExecutorState,bool> stateProgress in presentProgressTracker)
            {
                if (!stateProgress.Value)
                {
                    return false;
                }
            }

            return true;
        }

        public void ChangeState(ExecutorState targetState)
        {
            ExecuteStateChange(targetState);
            if (stateReporter != null)
            {
                // Reports the plain state name, such as "Stopping"; a subclass that completes
                // synchronously has already reported "StateExecuteCompleted:Stopping" by this
                // point.
                stateReporter.TriggerEvent(targetState.ToString());
            }
        }

        public bool TargetStateSkipBlocked(ExecutorState state)
        {
            // The first entry whose targetState matches decides; with no entry for the state, the
            // component-wide blockSkip applies.
            if (detailBlockProperties != null && detailBlockProperties.Length != 0)
            {
                for (int i = 0; i < detailBlockProperties.Length; i++)
                {
                    if (detailBlockProperties[i].targetState == state)
                    {
                        return detailBlockProperties[i].blockSkip;
                    }
                }
            }

            return blockSkip;
        }

        public void SetToFinalForm()
        {
            OnSetToFinalForm();
        }

        #endregion

        #region ProtectedMethods
        protected void StateExecuteCompleted(ExecutorState state)
        {
            Debug.Log($"Reel Executor -> Executor : {this} StateExecuteCompleted: {state}");
            // The indexer setter adds the state when it is missing, so completing an untracked
            // state adds it to the tracker from then on.
            presentProgressTracker[state] = true;
            if (executeCompletedCallback != null)
            {
                executeCompletedCallback(state);
            }
            ReportState($"StateExecuteCompleted:{state}");
        }

        protected void ReportState(string key)
        {
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }
        
        /// <summary>
        /// No-op hooks that the reel code calls as symbols are generated and applied; subclasses
        /// override the ones they need.
        /// </summary>
        public virtual void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            
        }

        public virtual void OnBackgroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            
        }

        public virtual void OnPreReelForegroundSymbolApply(ReelObject reelObject, ReelObject.PendingForegroundGenerateSymbolProperties[] pendingGenerateProperties)
        {
            
        }

        public virtual void OnReelForegroundSymbolApplied(List<ReelObjectSymbol> appliedSymbols)
        {
            
        }

        protected virtual void OnSetToFinalForm()
        {
        }
        /// <summary>
        /// Linear scan over the grid built by the last StartExecution.
        /// </summary>
        protected bool TargetIdIsInvolved(int id)
        {
            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int j = 0; j < symbolIds[i].Length; j++)
                {
                    if (symbolIds[i][j] == id)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected int[][] GetSymbolIds(ResultPresentProperties presentProperties)
        {
            // One inner array per reel entry, holding the Id of each symbol object on that reel in
            // order.
            int[][] ids = new int[resultPresentProperties.reelPropertieses.Length][];
            for (int i = 0; i < resultPresentProperties.reelPropertieses.Length; i++)
            {
                ids[i] = new int[resultPresentProperties.reelPropertieses[i].SymbolObjects.Length];
                for (int j = 0; j < resultPresentProperties.reelPropertieses[i].SymbolObjects.Length; j++)
                {
                    ids[i][j] = resultPresentProperties.reelPropertieses[i].SymbolObjects[j].Id;
                }
            }

            return ids;
        }

        #endregion

        #region AbstractMethods

        protected abstract void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos);
        protected abstract void ExecutePostLoginExecution(ReelResultData.ReelData resultdata);

        protected abstract void ExecuteResult(ResultPresentProperties presentProperties);
        protected abstract bool IsPresentationValid();
        protected abstract void ExecuteStateChange(ExecutorState targetState);
        protected abstract void ExecuteSkip();
        protected abstract ExecutorState[] GetInvolvedStates();

        #endregion

        #region DataModels
        /// <summary>
        /// Everything one result presentation needs: the raw result data, the symbol objects of
        /// each reel, the hit locations, and extra parameters passed as params.
        /// </summary>
        public class ResultPresentProperties
        {
            public PresentVariant variant;
            public ReelResultData.ReelData[] resultData;
            public ReelProperties[] reelPropertieses;
            public List<Vector2> hittedSymbolsLocationIndex;
            public object[] parameters;
            public float expectedSpinSpeed;
            public bool hasWin;
            public ResultPresentProperties(ReelProperties[] reelPropertieses, ReelResultData.ReelData[] resultData, PresentVariant variant, List<Vector2> hittedSymbolsLocationIndex,  float expectedSpinSpeed, bool hasWin, params object[] parameters)
            {
                this.reelPropertieses = reelPropertieses;
                this.resultData = resultData;
                this.hittedSymbolsLocationIndex = hittedSymbolsLocationIndex;
                this.variant = variant;
                this.expectedSpinSpeed = expectedSpinSpeed;
                this.parameters = parameters;
                this.hasWin = hasWin;
            }

            public class ReelProperties
            {
                private ReelObjectSymbol[] symbolObjects;

                public ReelObjectSymbol[] SymbolObjects => symbolObjects;

                public ReelProperties(ReelObjectSymbol[] symbolObjects)
                {
                    this.symbolObjects = symbolObjects;
                }
            }
        }

        /// <summary>
        /// Handed to ExecuteSetup; this base class only stores it for subclasses.
        /// </summary>
        public class SymbolCrucialInfo
        {
            public int[] symbolIds;
            public int minRequiredCount;
            public int[] activatedReelIndexes;
            public int maxRevealCountOnReel;
            public bool linked;

            public SymbolCrucialInfo(int[] symbolIds, int minRequiredCount, int[] activatedReelIndexes,
                int maxRevealCountOnReel, bool linked)
            {
                this.symbolIds = symbolIds;
                this.minRequiredCount = minRequiredCount;
                this.activatedReelIndexes = activatedReelIndexes;
                this.maxRevealCountOnReel = maxRevealCountOnReel;
                this.linked = linked;
            }
        }

        [System.Serializable]
        public class DetailBlockProperties
        {
            public ExecutorState targetState;
            public bool blockSkip;
        }

        public enum ExecutorState
        {
            Spinning, 
            Stopping,
            Stopped
        }

        public enum PresentVariant
        {
            Normal,
            FastMode
        }
        #endregion
    }
}
