/*
 * Drives the reel side of a slot-machine spin. ReelFlowHandler owns the symbol handler, the symbol
 * object pool and an optional result mutator, and passes each request through the nested
 * ReelControllerHandler to every ReelController. Setup must run before SetupCallbacks, because the
 * callbacks are wired onto controllers that Setup has found and configured. A spin runs
 * RequestSpinReels, then the ready-to-present callback after minSpinDuration, then ShowReelResult;
 * per-controller completions are counted until all have reported, then an optional extra wait runs
 * before the completion callback. Results are kept both raw and mutated, and caller locations are
 * mapped between the two spaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelFlowHandler : MonoBehaviour
    {
        [System.Serializable]
        public class ReelControllerHandler
        {
            public ReelController[] reelControllers;

            private System.Action onStartReelSpinCompletedCallback;
            private System.Action onResultExecutionCompletedCallback;

            /// <summary>
            /// Shared by both completion paths: spin-start completions and result-execution
            /// completions each reset it to zero when their request is sent.
            /// </summary>
            private int requestCompletedCount;
            /// <summary>
            /// Number of completions expected for the current presentation; set to the controller
            /// count in ShowReelResult.
            /// </summary>
            private int presentationRequestedCount;

            private SymbolHandler symbolHandler;
            private ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo;
            private System.Func<int, ReelObjectSymbol> generateSymbolFunc;
            private System.Action<ReelObjectSymbol> destroySymbolFunc;
            /// <summary>
            /// Maps a location in controller (mutated) space back to result space; handed to every
            /// controller in Setup.
            /// </summary>
            private System.Func<Vector2Int, Vector2Int> GetSymbolResultIndex;

            /// <summary>
            /// Only swaps the array; callers must run setup and callback wiring again, as
            /// ReelFlowHandler.ReplaceReelControllers does.
            /// </summary>
            public void ReplaceReelControllers(ReelController[] reelControllers)
            {
                this.reelControllers = reelControllers;
            }

            public void ConstructReelControllers()
            {
                // Falls back to a single controller found in the scene when none were assigned.
                if (reelControllers == null)
                {
                    reelControllers = new ReelController[1];
                    reelControllers[0] = FindObjectOfType<ReelController>();
                }
            }

            public void Setup(SymbolHandler symbolHandler, ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo, System.Func<int, ReelObjectSymbol> generateSymbolFunc, System.Action<ReelObjectSymbol> destroySymbolFunc, System.Func<Vector2Int, Vector2Int> GetSymbolResultIndex)
            {
                this.symbolHandler = symbolHandler;
                this.symbolCrucialInfo = symbolCrucialInfo;
                this.generateSymbolFunc = generateSymbolFunc;
                this.destroySymbolFunc = destroySymbolFunc;
                this.GetSymbolResultIndex = GetSymbolResultIndex;

                // Only slot 0 is filled from the scene; with an assigned array of several entries,
                // a null entry after the first reaches the Setup call below as null.
                if (reelControllers == null)
                {
                    reelControllers = new ReelController[1];
                }

                if (reelControllers[0] == null)
                {
                    reelControllers[0] = FindObjectOfType<ReelController>();
                }

                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].Setup(symbolHandler, symbolCrucialInfo, generateSymbolFunc, destroySymbolFunc, GetSymbolResultIndex);
                }
            }

            /// <summary>
            /// Sets up only the listed controller indexes with the stored dependencies, so Setup
            /// must have run first to store them; controllers not listed keep whatever setup they
            /// already had.
            /// </summary>
            public void SetupReelControllers(int[] specificIndexes)
            {
                for (int i = 0; i < specificIndexes.Length; i++)
                {
                    reelControllers[specificIndexes[i]].Setup(symbolHandler, symbolCrucialInfo, generateSymbolFunc, destroySymbolFunc, GetSymbolResultIndex);
                }
            }

            public void SetupCallbacks(System.Action onStartReelSpinCompletedCallback, System.Action onResultExecutionCompletedCallback, System.Action<ReelResultPresentExecutor.ExecutorState> onPresentExecutorStateUpdatedCallback)
            {
                this.onResultExecutionCompletedCallback = onResultExecutionCompletedCallback;
                this.onStartReelSpinCompletedCallback = onStartReelSpinCompletedCallback;

                // Every controller reports to the handler's private counters rather than straight
                // to the outer callbacks, so the outer callbacks fire once per request instead of
                // once per controller.
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].SetupCallbacks(OnSingleReelCompletedStartReelSpin, OnSingleReelControllerCompletedResultExecution, onPresentExecutorStateUpdatedCallback);
                }
            }

            /// <summary>
            /// Each controller gets state 0 of the reel set whose index equals its array position,
            /// for example controller 1 gets GetReelData(1, 0); with specific indexes, only those
            /// controllers are refreshed.
            /// </summary>
            public void SetupReelsForegroundSymbols(SymbolHandler symbolHandler, ReelResultData reelResult, bool initSetup = false, int[] speficIndex = null)
            {
                if (speficIndex != null)
                {
                    for (int i = 0; i < speficIndex.Length; i++)
                    {
                        reelControllers[speficIndex[i]].SetupReelsForegroundSymbols(symbolHandler, reelResult.GetReelData(speficIndex[i], 0), initSetup);
                    }
                }
                else
                {
                    for (int i = 0; i < reelControllers.Length; i++)
                    {
                        reelControllers[i].SetupReelsForegroundSymbols(symbolHandler, reelResult.GetReelData(i, 0), initSetup);
                    }
                }
            }

            public void SpinReels(ReelSpinExecutor.SpinVariant spinVariant)
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].SpinReels(spinVariant);
                }

                // The counter is reset after the spin requests are sent;
                // OnSingleReelCompletedStartReelSpin then counts up to the controller count.
                this.requestCompletedCount = 0;
            }

            public void ShowReelResult(ReelResultData reelResult, ReelResultPresentExecutor.PresentVariant variant, List<Vector2>[] hittedSymbolsLocationIndex, bool hasWin, ReelResultPresentExecutor.ExecutorState[] executionStateQueue, params object[] parameters)
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    // Each controller receives every data entry of its own reel set, in all
                    // states, so it can present them in sequence.
                    reelControllers[i].ShowReelResult(reelResult.GetReelDatas(i), variant, hittedSymbolsLocationIndex, hasWin, executionStateQueue, parameters);
                }

                this.requestCompletedCount = 0;
                // With 3 controllers the result callback fires on the third completion; with no
                // controllers nothing is requested and the callback is never reached.
                presentationRequestedCount = reelControllers.Length;
            }

            /// <summary>
            /// True only when every controller can skip; an empty controller array gives true.
            /// </summary>
            public bool GetIsPresentationSkippable()
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    if (!reelControllers[i].GetIsPresentationSkippable())
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Controllers not involved in the target state are ignored, so only the ones
            /// presenting that state can block the skip.
            /// </summary>
            public bool GetIsPresentationSkippable(ReelResultPresentExecutor.ExecutorState targetState)
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    if (reelControllers[i].HasPresentationInvolved(targetState) && !reelControllers[i].GetIsPresentationSkippable(targetState))
                    {
                        return false;
                    }
                }

                return true;
            }

            public void SkipResultPresentation()
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].SkipResultPresentation();
                }
            }

            public void SetForegroundSymbolState(ReelSymbolState symbolState)
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].SetForegroundSymbolState(symbolState);
                }
            }

            public void SetForegroundSymbolState(int[] symbolIds, ReelSymbolState symbolState)
            {
                for (int i = 0; i < reelControllers.Length; i++)
                {
                    reelControllers[i].SetForegroundSymbolState(symbolIds, symbolState);
                }
            }

            /// <summary>
            /// This and the following members address one controller by reel set index, which is
            /// its array position, and expect locations already in controller space.
            /// </summary>
            public void SetForegroundSymbolState(int reelSetIndex, Vector2Int[] locations, ReelSymbolState symbolState)
            {
                reelControllers[reelSetIndex].SetForegroundSymbolState(locations, symbolState);
            }

            public void SetBackgroundSymbolsState(int reelSetIndex, ReelSymbolState symbolState, int specificCount)
            {
                reelControllers[reelSetIndex].SetBackgroundSymbolsState(symbolState, specificCount);
            }

            public Vector3 GetForegroundSymbolPosition(int reelSetIndex, int reelIndex, int posIndex)
            {
                return reelControllers[reelSetIndex].GetForegroundSymbolPosition(reelIndex, posIndex);
            }

            public int[][] GetSymbolIds(int reelSetIndex)
            {
                return reelControllers[reelSetIndex].GetSymbolIds();
            }

            public ReelObjectSymbol GetSymbolObject(int reelSetIndex, int reelIndex, int posIndex)
            {
                return reelControllers[reelSetIndex].GetSymbolObject(reelIndex, posIndex);
            }

            public List<ReelObjectSymbol> GetSymbolObjects(int reelSetIndex)
            {
                return reelControllers[reelSetIndex].GetSymbolObjects();
            }

            /// <summary>
            /// One entry per controller, in array order; ReelFlowHandler may un-mutate these before
            /// reporting them.
            /// </summary>
            public int[] GetTotalReelsCounts()
            {
                int[] counts = new int[reelControllers.Length];
                for(int i = 0; i < counts.Length; i++)
                {
                    counts[i] = reelControllers[i].GetTotalReelsCounts();
                }

                return counts;
            }

            private void OnSingleReelCompletedStartReelSpin()
            {
                requestCompletedCount++;

                // Uses >= so extra completions after the threshold call the callback again rather
                // than being ignored.
                if (requestCompletedCount >= reelControllers.Length)
                {
                    onStartReelSpinCompletedCallback.Invoke();
                }
            }

            private void OnSingleReelControllerCompletedResultExecution()
            {
                requestCompletedCount++;

                // Compares against presentationRequestedCount, set by ShowReelResult, rather than
                // the controller array length.
                if (requestCompletedCount >= presentationRequestedCount)
                {
                    onResultExecutionCompletedCallback.Invoke();
                }
            }
        }

        [SerializeField]
        private ReelControllerHandler reelControllerHandler;
        [SerializeField]
        private SymbolHandler symbolHandler;
        [SerializeField]
        private SymbolObjectPool objectPool;

        /// <summary>
        /// Optional; when assigned, results, locations and reel counts are converted between result
        /// space and controller space, and when null both spaces are identical.
        /// </summary>
        [SerializeField]
        private ReelResultDataMutator reelResultMutator;

        private System.Action onReadyToPresentResultCallback;
        private System.Action onResultExecutionCompletedCallback;

        private System.Action<ReelObjectSymbol, ReelSymbolState> onSymbolsStateTriggeredCallback;
        private System.Action<int[]> onTotalReelsCountUpdatedCallback;

        private System.Action onStartReelSpinCompletedCallback;
        private System.Action<ReelResultPresentExecutor.ExecutorState> onPresentExecutorStateUpdatedCallback;

        /// <summary>
        /// Seconds the reels spin before the ready-to-present callback fires.
        /// </summary>
        private float minSpinDuration;
        /// <summary>
        /// Raw result as given by the caller; the symbol id queries and connected-symbol search
        /// read this one.
        /// </summary>
        private ReelResultData reelResult;
        /// <summary>
        /// Result in controller space; this is what controllers receive. It is the same object as
        /// reelResult when no mutator is assigned.
        /// </summary>
        private ReelResultData mutatedReelResult;

        /// <summary>
        /// Extra seconds to wait after all controllers finish presenting; zero means complete
        /// immediately. RequestSpinReels clears it, so it has to be set again for each spin.
        /// </summary>
        private float flexiblePostPresentDuration;

        private ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo;

        public ReelResultData ReelResult
        {
            get
            {
                return reelResult;
            }
        }

        public ReelResultData MutatedReelResult
        {
            get
            {
                return mutatedReelResult;
            }
        }

        /// <summary>
        /// Ensures a handler exists and lets it look up a scene controller if none were assigned;
        /// Setup does the same lookup on its own.
        /// </summary>
        public void ConstructReelControllers()
        {
            if (reelControllerHandler == null)
            {
                reelControllerHandler = new ReelControllerHandler();
            }

            reelControllerHandler.ConstructReelControllers();
        }

        /// <summary>
        /// Creates the symbol handler and pool when they are not serialized, then passes the pool's
        /// acquire and dispose methods to the controllers, so symbol objects are taken from and
        /// returned to this pool.
        /// </summary>
        public void Setup(ReelObjectSymbol[] reelObjectSymbols, ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo, float minSpinDuration)
        {
            this.minSpinDuration = minSpinDuration;
            this.symbolCrucialInfo = symbolCrucialInfo;

            if (symbolHandler == null)
            {
                symbolHandler = new SymbolHandler();
            }

            symbolHandler.Setup(reelObjectSymbols);

            if (objectPool == null)
            {
                objectPool = new SymbolObjectPool();
            }

            // OnPoolObjectInstantiated is passed so that each symbol object the pool creates
            // reports its state changes through this handler.
            objectPool.Setup(transform, reelObjectSymbols, OnPoolObjectInstantiated);

            if (reelControllerHandler == null)
            {
                reelControllerHandler = new ReelControllerHandler();
            }

            SetupReelControllers();
        }

        /// <summary>
        /// Stores the outer callbacks, then rewires the controllers; the result-completion callback
        /// is routed through OnResultExecutedCompleted so the post-presentation wait and the
        /// PrePresent reset apply.
        /// </summary>
        public void SetupCallbacks(System.Action onStartReelSpinCompletedCallback, System.Action onReadyToPresentResultCallback, System.Action onResultExecutionCompletedCallback, System.Action<ReelObjectSymbol, ReelSymbolState> onSymbolsStateTriggeredCallback, System.Action<ReelResultPresentExecutor.ExecutorState> onPresentExecutorStateUpdatedCallback, System.Action<int[]> onTotalReelsCountUpdatedCallback)
        {
            this.onReadyToPresentResultCallback = onReadyToPresentResultCallback;
            this.onResultExecutionCompletedCallback = onResultExecutionCompletedCallback;
            this.onSymbolsStateTriggeredCallback = onSymbolsStateTriggeredCallback;
            this.onStartReelSpinCompletedCallback = onStartReelSpinCompletedCallback;
            this.onPresentExecutorStateUpdatedCallback = onPresentExecutorStateUpdatedCallback;
            this.onTotalReelsCountUpdatedCallback = onTotalReelsCountUpdatedCallback;

            SetupReelControllersCallBacks();
        }

        private void SetupReelControllers()
        {
            reelControllerHandler.Setup(symbolHandler, symbolCrucialInfo, objectPool.AcquireSymbolObject, objectPool.DisposeSymbolObject, GetSymbolResultIndex);
        }

        private void SetupReelControllersCallBacks()
        {
            reelControllerHandler.SetupCallbacks(onStartReelSpinCompletedCallback, OnResultExecutedCompleted, onPresentExecutorStateUpdatedCallback);
        }

        /// <summary>
        /// Reruns dependency setup, either for the listed indexes or for all controllers, then
        /// rewires callbacks on all controllers and reports the new reel counts. The count callback
        /// is invoked without a null check, so SetupCallbacks is expected to have supplied it.
        /// </summary>
        public void ReplaceReelControllers(ReelController[] reelControllers, int[] specificIndexes = null)
        {
            reelControllerHandler.ReplaceReelControllers(reelControllers);
            
            if (specificIndexes != null)
            {
                reelControllerHandler.SetupReelControllers(specificIndexes);
            }
            else
            {
                SetupReelControllers();
            }

            SetupReelControllersCallBacks();
            onTotalReelsCountUpdatedCallback(GetTotalReelsCounts());
        }

        /// <summary>
        /// Stores and mutates the result first, so controllers are laid out from the mutated grid;
        /// with callResultCompleteCallback the normal completion path runs, including any
        /// post-presentation wait.
        /// </summary>
        public void SetupReelsForegroundSymbols(ReelResultData reelResult, bool callResultCompleteCallback = false, bool initSetup = false, int[] specificReelIndex = null)
        {
            ApplyReelResult(reelResult);
            reelControllerHandler.SetupReelsForegroundSymbols(symbolHandler, mutatedReelResult, initSetup, specificReelIndex);

            if (callResultCompleteCallback)
            {
                OnResultExecutedCompleted();
            }
        }

        /// <summary>
        /// Replays the last stored raw result, mutating it again, for example after controllers
        /// were replaced.
        /// </summary>
        public void RefreshSetupForegroundSymbols(bool callInitSetup = true, int[] specificReelIndex = null)
        {
            SetupReelsForegroundSymbols(reelResult, false, callInitSetup, specificReelIndex);
        }

        public void RequestSpinReels(ReelSpinExecutor.SpinVariant spinVariant)
        {
            flexiblePostPresentDuration = 0;

            reelControllerHandler.SpinReels(spinVariant);

            // The ready callback depends only on minSpinDuration, not on the controllers reporting
            // that their spin has started.
            StartCoroutine(WaitUntilReadyToPresentResult());
        }

        public void ShowReelResult(ReelResultData reelResult, ReelResultPresentExecutor.PresentVariant variant, List<Vector2>[] hittedSymbolsLocationIndex, bool hasWin, ReelResultPresentExecutor.ExecutorState[] executionStateQueue, params object[] parameters)
        {
            ApplyReelResult(reelResult);
            reelControllerHandler.ShowReelResult(mutatedReelResult, variant, hittedSymbolsLocationIndex, hasWin, executionStateQueue, parameters);
        }

        /// <summary>
        /// The next two methods pass straight to the handler; see its all-must-agree rule.
        /// </summary>
        public bool IsPresentationSkipable()
        {
            return reelControllerHandler.GetIsPresentationSkippable();
        }

        public bool IsPresentationSkipable(ReelResultPresentExecutor.ExecutorState targetState)
        {
            return reelControllerHandler.GetIsPresentationSkippable(targetState);
        }

        public void SkipResultPresentExecution()
        {
            reelControllerHandler.SkipResultPresentation();
        }

        public void SetForegroundSymbolsState(ReelSymbolState symbolState)
        {
            reelControllerHandler.SetForegroundSymbolState(symbolState);
        }

        public void SetForegroundSymbolsState(int[] symbolIds, ReelSymbolState symbolState)
        {
            reelControllerHandler.SetForegroundSymbolState(symbolIds, symbolState);
        }

        /// <summary>
        /// Wraps a single id in an array so it uses the same per-id path as the overload above.
        /// </summary>
        public void SetForegroundSymbolsState(int symbolId, ReelSymbolState symbolState)
        {
            reelControllerHandler.SetForegroundSymbolState(new int[] { symbolId }, symbolState);
        }

        /// <summary>
        /// Without a reel set index, the locations are applied to reel set 0.
        /// </summary>
        public void SetForegroundSymbolsState(Vector2Int[] locations, ReelSymbolState symbolState)
        {
            SetForegroundSymbolsState(0, locations, symbolState);
        }

        /// <summary>
        /// Locations are given in result space and each is mapped to controller space before use; a
        /// null array is ignored.
        /// </summary>
        public void SetForegroundSymbolsState(int reelSetIndex, Vector2Int[] locations, ReelSymbolState symbolState)
        {
            if (locations == null)
                return;

            Vector2Int[] mutatedVecs = new Vector2Int[locations.Length];

            for (int i = 0; i < mutatedVecs.Length; i++)
            {
                mutatedVecs[i] = GetSymbolActualPositionIndex(locations[i].x, locations[i].y);
            }

            reelControllerHandler.SetForegroundSymbolState(reelSetIndex, mutatedVecs, symbolState);
        }

        public void SetBackgroundSymbolsState(int reelSetIndex, ReelSymbolState symbolState, int specificCount)
        {
            reelControllerHandler.SetBackgroundSymbolsState(reelSetIndex, symbolState, specificCount);
        }

        public int[][] GetSymbolIds(int reelSetIndex)
        {
            return reelControllerHandler.GetSymbolIds(reelSetIndex);
        }

        /// <summary>
        /// The single-argument GetReelData call binds to the overload that indexes the data array
        /// by position, because C# prefers the candidate that needs no default arguments, so the
        /// argument here acts as an array position. The same applies to the other single-argument
        /// calls below.
        /// </summary>
        public int[][] GetResultSymbolIds(int reelSetIndex)
        {
            return reelResult.GetReelData(reelSetIndex).symbolIds;
        }

        /// <summary>
        /// Returns the highest-state entry of the reel set, that is the final grid after all state
        /// changes.
        /// </summary>
        public int[][] GetResultSymbolIdsWithLastState(int reelSetIndex)
        {
            return reelResult.GetLastStateReelData(reelSetIndex).symbolIds;
        }

        public ReelObjectSymbol GetSymbolObject(int reelSetIndex, int reelIndex, int posIndex)
        {
            Vector2Int loc = GetSymbolActualPositionIndex(reelIndex, posIndex);

            return reelControllerHandler.GetSymbolObject(reelSetIndex, loc.x, loc.y);
        }

        public List<ReelObjectSymbol> GetSymbolObjects(int reelSetIndex)
        {
            return reelControllerHandler.GetSymbolObjects(reelSetIndex);
        }

        /// <summary>
        /// Searches the first entry of the raw result.
        /// </summary>
        public Vector2Int[] GetConnectedSymbolLocationIndexes(int[] ids, bool toRight = true)
        {
            return GetConnectedSymbolLocationIndexes(0, ids, toRight);
        }

        /// <summary>
        /// Walks reels in order and collects every position whose id is in ids, stopping at the
        /// first reel with no match. Example: ids {3}, reels [[3,1],[2,3],[1,1]] give (0,0) and
        /// (1,1), and the third reel ends the search. Returns null when the entry does not exist,
        /// and an empty array when the first reel has no match.
        /// </summary>
        public Vector2Int[] GetConnectedSymbolLocationIndexes(int targetResultIndex, int[] ids, bool toRight = true)
        {
            List<Vector2Int> locs = new List<Vector2Int>();
            ReelResultData.ReelData data = reelResult.GetReelData(targetResultIndex);

            if (data == null)
                return null;

            for (int i = 0; i < data.symbolIds.Length; i++)
            {
                bool idFounded = false;

                for (int j = 0; j < data.symbolIds[i].Length; j++)
                {
                    if (IntContained(ids, data.symbolIds[i][j]))
                    {
                        idFounded = true;
                        locs.Add(new Vector2Int(i, j));
                    }
                }

                if (!idFounded)
                {
                    break;
                }
            }

            return locs.ToArray();
        }

        /// <summary>
        /// Checks the raw result grid, not the mutated one, so the indexes are in result space;
        /// out-of-range indexes throw.
        /// </summary>
        public bool IsTargetedSymbolIsSymbolType(int targetedSymbolId, int reelSetIndex, int reelIndex, int symbolPosIndex)
        {
            int[][] targetedSymbolIds = reelResult.GetReelData(reelSetIndex).symbolIds;
            return targetedSymbolIds[reelIndex][symbolPosIndex] == targetedSymbolId;
        }

        /// <summary>
        /// Converts the result-space location to controller space before asking the controller for
        /// the symbol's world position.
        /// </summary>
        public Vector3 GetSymbolPosition(int reelSetIndex, int reelIndex, int posIndex)
        {
            Vector2Int loc = GetSymbolActualPositionIndex(reelIndex, posIndex);

            return reelControllerHandler.GetForegroundSymbolPosition(reelSetIndex, loc.x, loc.y);
        }

        /// <summary>
        /// Has to be called after RequestSpinReels, which clears the value, and before the
        /// controllers finish presenting, because the delay is chosen at that moment.
        /// </summary>
        public void AmmendPostPresentationDuration(float duration)
        {
            this.flexiblePostPresentDuration = duration;
        }

        /// <summary>
        /// Controller counts are in mutated space; the mutator converts them back so callers see
        /// counts that match the result data.
        /// </summary>
        public int[] GetTotalReelsCounts()
        {
            int[] baseReelCounts = reelControllerHandler.GetTotalReelsCounts();

            if (reelResultMutator == null)
            {
                return baseReelCounts;
            }

            return reelResultMutator.UnMutateReelCounts(baseReelCounts);
        }

        /// <summary>
        /// Collects the incomplete presentation executors of every controller into one list.
        /// </summary>
        public List<ReelResultPresentExecutor> GetIncompletedExecutors()
        {
            List<ReelResultPresentExecutor> incompletedExecutors = new List<ReelResultPresentExecutor>();

            for(int i = 0; i < reelControllerHandler.reelControllers.Length; i++)
            {
                incompletedExecutors.AddRange(reelControllerHandler.reelControllers[i].GetIncompletedPresentExecutors());
            }

            return incompletedExecutors;
        }

        public void SetResultExecutorsToFinalForm()
        {
            for (int i = 0; i < reelControllerHandler.reelControllers.Length; i++)
            {
                reelControllerHandler.reelControllers[i].SetResultExecutorsToFinalForm();
            }
        }

        /// <summary>
        /// Result space to controller space; the identity when no mutator is assigned.
        /// </summary>
        private Vector2Int GetSymbolActualPositionIndex(int reelIndex, int posIndex)
        {
            if (reelResultMutator != null)
            {
                return reelResultMutator.MutateLocationIndex(new Vector2Int(reelIndex, posIndex));
            }
            else
            {
                return new Vector2Int(reelIndex, posIndex);
            }
        }

        /// <summary>
        /// Controller space back to result space; the inverse direction of
        /// GetSymbolActualPositionIndex.
        /// </summary>
        private Vector2Int GetSymbolResultIndex(Vector2Int mutatedIndex)
        {
            if (reelResultMutator != null)
            {
                return reelResultMutator.UnMutateLocationIndex(mutatedIndex);
            }
            else
            {
                return mutatedIndex;
            }
        }

        /// <summary>
        /// Every result entering the flow goes through here so reelResult and mutatedReelResult
        /// always belong to the same result.
        /// </summary>
        public void ApplyReelResult(ReelResultData data)
        {
            this.reelResult = data;

            if (reelResultMutator != null)
            {
                this.mutatedReelResult = reelResultMutator.MutateReelData(data);
            }
            else
            {
                this.mutatedReelResult = this.reelResult;
            }
        }

        private IEnumerator WaitUntilReadyToPresentResult()
        {
            yield return new WaitForSeconds(minSpinDuration);

            OnReadyToPresentResult();
        }

        private void OnReadyToPresentResult()
        {
            if (onReadyToPresentResultCallback != null)
            {
                onReadyToPresentResultCallback();
            }
        }

        /// <summary>
        /// Any pending delayed completion is cancelled first, so repeated completions within the
        /// wait produce one completion, timed from the latest one.
        /// </summary>
        private void OnResultExecutedCompleted()
        {
            if (flexiblePostPresentDuration != 0)
            {
                Debug.Log("ReelFlowHandler -> Reel present completed, waiting for custom duration.");

                // Invoke and CancelInvoke find the method by its name string, so renaming
                // ExecuteResultPresentCompleted would make these calls stop reaching it.
                CancelInvoke("ExecuteResultPresentCompleted");
                Invoke("ExecuteResultPresentCompleted", flexiblePostPresentDuration);

                return;
            }

            ExecuteResultPresentCompleted();
        }

        private void ExecuteResultPresentCompleted()
        {
            Debug.Log("ReelController -> All Result Presentation Completed.");

            // Resets every foreground symbol to PrePresent before notifying the caller.
            reelControllerHandler.SetForegroundSymbolState(ReelSymbolState.PrePresent);

            if (onResultExecutionCompletedCallback != null)
            {
                onResultExecutionCompletedCallback();
            }
        }

        private void OnPoolObjectInstantiated(ReelObjectSymbol symbolObject)
        {
            symbolObject.RegisterCallback(OnSymbolStateTriggered);
        }

        private void OnSymbolStateTriggered(ReelObjectSymbol symbolObject, ReelSymbolState state)
        {
            if (onSymbolsStateTriggeredCallback != null)
            {
                onSymbolsStateTriggeredCallback(symbolObject, state);
            }
        }

        /// <summary>
        /// Linear search; an empty array gives false.
        /// </summary>
        private bool IntContained(int[] array, int targetVal)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == targetVal)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Holds one or more symbol grids, each tagged with a reel set index and a state index.
    /// </summary>
    public class ReelResultData
    {
        // the sub feature of a spin as the server numbers it (MultiplierIndicator tests pick even as 1)
        public enum SubFeatureType { PickEven = 1 }

        public class ReelData
        {
            /// <summary>
            /// ReelController Id to distinguish multiple reel sets.
            /// </summary>
            public int reelSetIndex;
            /// <summary>
            /// State of the reels (idleState, winState, ... etc)
            /// </summary>
            public int stateIndex;

            /// <summary>
            /// Indexed as [reel][position], as the connected-symbol search and the symbol-type
            /// check read it.
            /// </summary>
            public int[][] symbolIds;
            public int[][] hitStatus;

            /// <summary>
            /// Leaves reelSetIndex and stateIndex at 0, so GetReelData(0, 0) finds this entry.
            /// </summary>
            public ReelData(int[][] symbolIds, int[][] hitStatus)
            {
                this.symbolIds = symbolIds;
                this.hitStatus = hitStatus;
            }

            public ReelData(int reelSetIndex, int stateIndex, int[][] symbolIds, int[][] hitStatus)
            {
                this.reelSetIndex = reelSetIndex;
                this.stateIndex = stateIndex;
                this.symbolIds = symbolIds;
                this.hitStatus = hitStatus;
            }
        }

        ReelData[] reelDatas;

        public ReelResultData(int[][] symbolIds, int[][] hitStatus)
        {
            // A single grid becomes entry 0 with reel set 0 and state 0.
            this.reelDatas = new ReelData[] { new ReelData(symbolIds, hitStatus) };
        }

        public ReelResultData(ReelData[] reelDatas)
        {
            this.reelDatas = reelDatas;
        }

        /// <summary>
        /// Returns the first entry matching both indexes, or null. With only one argument the
        /// dataIndex overload is called instead, so both arguments must be given to reach this
        /// lookup.
        /// </summary>
        public ReelData GetReelData(int reelSetIndex = 0, int stateIndex = 0)
        {
            for (int i = 0; i < reelDatas.Length; i++)
            {
                if (reelDatas[i].reelSetIndex == reelSetIndex && reelDatas[i].stateIndex == stateIndex)
                {
                    return reelDatas[i];
                }
            }

            return null;
        }

        // Comparing stateIndex to get the correct final result
        public ReelData GetLastStateReelData(int reelSetIndex = 0)
        {
            // Starting both at -1 means an entry with state 0 is picked over nothing, and an entry
            // with a negative state is never picked.
            int targetDataIndex = -1;
            int currentHighestStateIndex = -1;

            for (int i = 0; i < reelDatas.Length; i++)
            {
                if (reelDatas[i].reelSetIndex == reelSetIndex)
                {
                    // Strictly greater, so when two entries share the highest state the earlier
                    // one wins. Example: states 0, 2, 2 pick the second entry.
                    if (reelDatas[i].stateIndex > currentHighestStateIndex)
                    {
                        currentHighestStateIndex = reelDatas[i].stateIndex;
                        targetDataIndex = i;
                    }
                }
            }

            if (targetDataIndex != -1)
            {
                return reelDatas[targetDataIndex];
            }
            else
            {
                Debug.LogError("Unable to get corresponded data for reel set index " + reelSetIndex);
            }

            return null;
        }

        /// <summary>
        /// Filters by reel set only, keeping array order; with the default -1 the result is an
        /// empty array.
        /// </summary>
        public ReelData[] GetReelDatas(int reelSetIndex = -1, int stateIndex = -1)
        {
            List<ReelData> datas = new List<ReelData>();

            if (reelSetIndex != -1)
            {
                for (int i = 0; i < reelDatas.Length; i++)
                {
                    if (reelDatas[i].reelSetIndex == reelSetIndex)
                    {
                        datas.Add(reelDatas[i]);
                    }
                }
            }

            return datas.ToArray();
        }

        /// <summary>
        /// Indexes the array by position and gives null past the end; a negative index throws.
        /// </summary>
        public ReelData GetReelData(int dataIndex)
        {
            if (dataIndex >= reelDatas.Length)
                return null;

            return reelDatas[dataIndex];
        }

        /// <summary>
        /// Highest reel set index plus one, so indexes {0, 2} give 3 and an empty array gives 0.
        /// </summary>
        public int GetTotalReelSetCount()
        {
            int count = 0;

            for (int i = 0; i < reelDatas.Length; i++)
            {
                if (reelDatas[i].reelSetIndex >= count)
                {
                    count = reelDatas[i].reelSetIndex + 1;
                }
            }

            return count;
        }

        public int GetTotalDataCount()
        {
            return reelDatas.Length;
        }
    }
}
