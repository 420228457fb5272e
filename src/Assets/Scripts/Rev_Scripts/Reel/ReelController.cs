/*
 * Coordinates the reels of a slot machine UI by connecting a set of reel objects, a spin executor,
 * a result presentation handler and per-reel symbol distribution settings, and passing spin,
 * result, skip and symbol-state requests on to them. Setup must run before spinning or showing
 * results, because it stores the symbol handler and index function that ShowReelResult relies on.
 * It also routes the executors' completion and state callbacks back through this controller.
 * SetupCallbacks stores the outward listeners, and any left unset are simply not invoked. The
 * nested ReelObjectsHandler owns the inspector-configured reels and sends each request to every
 * reel in turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelController : MonoBehaviour
    {
        [SerializeField]
        private ReelObjectsHandler reelObjectsHandler;
        [SerializeField]
        private ReelSpinExecutor spinExecutor;
        [SerializeField]
        private ReelResultPresentHandler resultPresentHandler;
        [SerializeField]
        private SymbolsDistributionHandler symbolsDistributionHandler;

        /// <summary>
        /// Resolves symbol ids to symbol references in ShowReelResult; it stays null until Setup
        /// assigns it.
        /// </summary>
        private SymbolHandler symbolsHandler;
        private System.Action onStartReelSpinCompletedCallback;
        private System.Action onResultExecutionCompletedCallback;
        private System.Action<ReelResultPresentExecutor.ExecutorState> onPresentExecutorStateUpdatedCallback;
        /// <summary>
        /// Maps a (reel, position) pair to the index stored in each pending foreground symbol;
        /// ShowReelResult invokes it once per result cell, so Setup must supply it.
        /// </summary>
        private System.Func<Vector2Int, Vector2Int> resultIndexAcquireFunction;
        /// <summary>
        /// Holds the most recent result: a one-element array after SetupReelsForegroundSymbols, or
        /// the full array passed to ShowReelResult.
        /// </summary>
        private ReelResultData.ReelData[] resultData;

        public ReelResultData.ReelData[] ResultData => resultData;

        /// <summary>
        /// Order matters here: the reel objects are built first, using the distribution stored
        /// under the default key, so that ReelObjects is filled before the presentation handler
        /// receives it. The spin executor then reports start completion to this controller and
        /// per-reel maturity straight to the reel handler.
        /// </summary>
        public void Setup(SymbolHandler symbolHandler , ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo , System.Func<int , ReelObjectSymbol> generateSymbolFunc , System.Action<ReelObjectSymbol> destroySymbolFunc , System.Func<Vector2Int , Vector2Int> resultIndexAcquireFunction)
        {
            symbolsHandler = symbolHandler;            
            this.resultIndexAcquireFunction = resultIndexAcquireFunction;
            reelObjectsHandler.SetupReelObjects(symbolHandler , symbolsDistributionHandler.GetReelPropertieses(symbolsDistributionHandler.DefaultKey) , generateSymbolFunc , destroySymbolFunc , resultPresentHandler.AppliedForegroundSymbolGenerated ,
                resultPresentHandler.BackgroundSymbolGenerated , resultPresentHandler.ReelForegroundSymbolApplied , resultPresentHandler.PreForegroundSymbolApplied);
            this.spinExecutor.Setup(OnReelStartSpinCompleted , reelObjectsHandler.OnReelSpinMatured);
            resultPresentHandler.Setup(this , reelObjectsHandler.ReelObjects , symbolCrucialInfo , OnResultExecutedCompleted , OnPresentExecutorStateChanged);
        }

        /// <summary>
        /// Each callback may be null, since every one is invoked with a null-conditional call.
        /// </summary>
        public void SetupCallbacks(System.Action onStartReelSpinCompletedCallback , System.Action onResultExecutionCompletedCallback , System.Action<ReelResultPresentExecutor.ExecutorState> onPresentExecutorStateUpdatedCallback)
        {
            this.onStartReelSpinCompletedCallback = onStartReelSpinCompletedCallback;
            this.onResultExecutionCompletedCallback = onResultExecutionCompletedCallback;
            this.onPresentExecutorStateUpdatedCallback = onPresentExecutorStateUpdatedCallback;
        }

        /// <summary>
        /// ResultData keeps the argument as passed, even when it is null. When the data is missing
        /// or has no reels, the reels fall back to their serialized default ids. The local data is
        /// then rebuilt from those defaults, so the post-login execution still receives a non-null
        /// result.
        /// </summary>
        public void SetupReelsForegroundSymbols(SymbolHandler symbolHandler , ReelResultData.ReelData data , bool initSetup = false)
        {
            resultData = new ReelResultData.ReelData[] { data };
            if (data != null && data.symbolIds.Length > 0)
            {
                reelObjectsHandler.SetupReelForegroundSymbols(symbolHandler , data.symbolIds);
            }
            else
            {
                reelObjectsHandler.SetupReelForegroundWithDefaultSymbols(symbolHandler);
                data = new ReelResultData.ReelData(reelObjectsHandler.GetDefaultIds() , null);
            }
            // Only an initial setup triggers the presentation handler's post-login execution;
            // later calls just lay out the symbols.
            if (initSetup)
            {
                //Preset execution
                this.resultPresentHandler.TriggerExecutorPostLoginExecution(data);
            }
        }

        /// <summary>
        /// The spin is started on every reel first, and all symbols, foreground and background, are
        /// then switched to StartSpin.
        /// </summary>
        public void SpinReels(ReelSpinExecutor.SpinVariant spinVariant)
        {      
            spinExecutor.SpinReel(spinVariant , reelObjectsHandler.ReelObjects);
            reelObjectsHandler.SetAllSymbolObjectsState(ReelSymbolState.StartSpin);            
        }

        /// <summary>
        /// Only datas[0] supplies symbol ids, so datas must hold at least one entry. For a 5x3
        /// result, targetReelProperties gets 5 entries of 3 symbols each. Reel 2, row 1 is queued
        /// with the reference for symbolIds[2][1] and resultIndexAcquireFunction((2,1)). The
        /// pending info is applied when each reel lands, while the presentation receives the full
        /// datas array.
        /// </summary>
        public void ShowReelResult(ReelResultData.ReelData[] datas , ReelResultPresentExecutor.PresentVariant variant , List<Vector2>[] hittedSymbolsLocationIndex , bool hasWin , ReelResultPresentExecutor.ExecutorState[] executionStateQueue , params object[] parameters)
        {
            resultData = datas;
            ReelResultPresentExecutor.ResultPresentProperties.ReelProperties[] targetReelProperties = new ReelResultPresentExecutor.ResultPresentProperties.ReelProperties[resultData[0].symbolIds.Length];
            List<Vector2> hittedLoc;
            //set symbol applied to reel when spinning
            for (int r = 0; r < resultData[0].symbolIds.Length; r++)
            {
                ReelObjectSymbol[] targetSymbol = new ReelObjectSymbol[resultData[0].symbolIds[r].Length];
                ReelObject.PendingForegroundGenerateSymbolProperties[] generateProp = new ReelObject.PendingForegroundGenerateSymbolProperties[resultData[0].symbolIds[r].Length];
                for (int s = 0; s < targetSymbol.Length; s++)
                {
                    ReelObjectSymbol symbol = symbolsHandler.GetSymbolReference(resultData[0].symbolIds[r][s]);
                    targetSymbol[s] = symbol;
                    generateProp[s] = new ReelObject.PendingForegroundGenerateSymbolProperties(symbol , resultIndexAcquireFunction.Invoke(new Vector2Int(r , s)));
                }
                targetReelProperties[r] = new ReelResultPresentExecutor.ResultPresentProperties.ReelProperties(targetSymbol);
                // A result with more reels than reel objects still builds presentation properties
                // for the extra reels, but no reel receives pending symbols for them.
                if (r < reelObjectsHandler.ReelObjects.Length)
                {                            
                    reelObjectsHandler.ReelObjects[r].UpdateForegroundSymbolPendingInfo(generateProp);
                }
            }
            // Only the first hit-location list is presented, and an empty array becomes an empty
            // list. The presentation is then started with the current spin speed and the given
            // executor state queue.
            if (hittedSymbolsLocationIndex.Length > 0)
            {
                hittedLoc = hittedSymbolsLocationIndex[0];
            }
            else
            {
                hittedLoc = new List<Vector2>();
            }
            //show win information when executing
            this.resultPresentHandler.StartPresentation(new ReelResultPresentExecutor.ResultPresentProperties(targetReelProperties , resultData , variant , hittedLoc , spinExecutor.GetSpinSpeed() , hasWin , parameters) , executionStateQueue);
        }

        /// <summary>
        /// Stops the spin execution first, then the presentation.
        /// </summary>
        public void SkipResultPresentation()
        {
            Debug.Log("ReelController -> SkipResultPresentExecution()");
            this.spinExecutor.SkipExecution();
            this.resultPresentHandler.SkipPresentation();
        }

        public bool GetIsPresentationSkippable()
        {
            return resultPresentHandler.PresentationSkipable();
        }

        public bool GetIsPresentationSkippable(ReelResultPresentExecutor.ExecutorState targetState)
        {
            return resultPresentHandler.PresentationSkipable(targetState);
        }

        public bool HasPresentationInvolved(ReelResultPresentExecutor.ExecutorState targetState)
        {
            return resultPresentHandler.PresentationInvolved(targetState);
        }

        public Vector3 GetForegroundSymbolPosition(int reelIndex , int posIndex)
        {
            return reelObjectsHandler.ReelObjects[reelIndex].GetSymbolPos(posIndex);
        }

        public int GetTotalReelsCounts()
        {
            return reelObjectsHandler.GetReelObjectsCount();
        }

        /// <summary>
        /// Reads the row count from the first reel only, and returns zero when no reels are
        /// configured.
        /// </summary>
        public int GetTotalRowCount()
        {
            if (reelObjectsHandler.ReelObjects.Length <= 0)
            {
                return 0;
            }
            return reelObjectsHandler.ReelObjects[0].MaxSymbolDisplay;
        }

        public int[][] GetSymbolIds()
        {
            return reelObjectsHandler.GetAllSymbolId();
        }

        public ReelObjectSymbol GetSymbolObject(int reelIndex , int posIndex)
        {
            return reelObjectsHandler.ReelObjects[reelIndex].GetSymbolObject(posIndex);
        }

        public List<ReelObjectSymbol> GetSymbolObjects()
        {
            return reelObjectsHandler.GetAllSymbolObjects();
        }

        public void SetBackgroundSymbolsState(ReelSymbolState symbolState , int specificCount)
        {
            reelObjectsHandler.SetBackgoundSymbolObjectsState(symbolState , specificCount);
        }

        /// <summary>
        /// Each location uses x as the reel index and y as the position on that reel, and the state
        /// is triggered with an empty string argument.
        /// </summary>
        public void SetForegroundSymbolState(Vector2Int[] locations , ReelSymbolState symbolState)
        {
            for (int t = 0; t < locations.Length; t++)
            {
                reelObjectsHandler.ReelObjects[locations[t].x].GetSymbolObject(locations[t].y).TriggerState(symbolState , "");
            }            
        }

        /// <summary>
        /// Every reel receives the same id list and decides for itself which of its symbols match.
        /// </summary>
        public void SetForegroundSymbolState(int[] symbolIds , ReelSymbolState symbolState)
        {
            for (int o = 0; o < reelObjectsHandler.ReelObjects.Length; o++)
            {
                reelObjectsHandler.ReelObjects[o].TriggerSymbolState(symbolIds , symbolState);
            }
        }

        public void SetForegroundSymbolState(ReelSymbolState symbolState)
        {
            reelObjectsHandler.SetForegroundSymbolObjectsState(symbolState);
        }

        /// <summary>
        /// Uses float division, so with zero reels this returns NaN rather than throwing.
        /// </summary>
        public float GetAverageSymbolHeight()
        {
            float h = 0f;
            for (int r = 0; r < reelObjectsHandler.ReelObjects.Length; r++)
            {
                h += reelObjectsHandler.ReelObjects[r].SymbolHeight;
            }
            return h / reelObjectsHandler.ReelObjects.Length;
        }

        public List<ReelResultPresentExecutor> GetIncompletedPresentExecutors()
        {
            return resultPresentHandler.GetIncompletedExecutors();
        }

        public void SetResultExecutorsToFinalForm()
        {
            resultPresentHandler.SetToFinalForm();
        }

        public Vector3 GetReelIndexPos(int reelIndex , int posIndex)
        {
            return reelObjectsHandler.ReelObjects[reelIndex].GetIndexGlobalPos(posIndex);
        }

        /// <summary>
        /// The reel owning the position handles the destruction; no bounds check is done here.
        /// </summary>
        public void DestroySymbolObject(int reelIndex , int symbolPosIndex)
        {
            reelObjectsHandler.ReelObjects[reelIndex].DestroySymbolObject(symbolPosIndex);
        }

        public void ActivateReelSymbols(int symbolId)
        {
            ActivateReelSymbols(new int[] { symbolId });
        }

        public void ActivateReelSymbols(int[] symbolIds)
        {
            reelObjectsHandler.ActivateForegroundSymbols(symbolIds);
        }

        public void ActivateReelSymbols(Vector2[] locationIndexes)
        {
            reelObjectsHandler.ActivateForegroundSymbols(locationIndexes);
        }

        public void SetAllForegroundSymbolsToIdle()
        {
            reelObjectsHandler.SetAllForegroundSymbolsToIdle();
        }

        /// <summary>
        /// A key that yields no properties leaves the current generator settings on every reel
        /// unchanged.
        /// </summary>
        public void SetReelSymbolDistributor(string key)
        {
            SymbolsDistributionHandler.ReelProperties[] reelProperties = symbolsDistributionHandler.GetReelPropertieses(key);
            if (reelProperties == null)
            {
                return;
            }
            reelObjectsHandler.SetReelSymbolGeneratorPropertieses(reelProperties);
        }

        public SymbolsDistributionHandler GetSymbolsDistributionHandler()
        {
            return symbolsDistributionHandler;
        }

        /// <summary>
        /// The reel handler is notified first, then the spin executor is forced to mature that same
        /// reel's execution.
        /// </summary>
        public void OnReelPreStop(ReelObject reelObject)
        {
            reelObjectsHandler.OnReelPreStop(reelObject);
            ForceMaturizeReelSpinExecutor(reelObject);
        }

        public void OnReelStopMatured(ReelObject reelObject)
        {
            reelObjectsHandler.OnReelStopMatured(reelObject);
        }

        public ReelObject[] GetReelObjects()
        {
            return reelObjectsHandler.ReelObjects;
        }

        public void RefreshGenerateBackgroundSymbol(int reelIndex)
        {
            this.reelObjectsHandler.ReelObjects[reelIndex].RefreshGenerateBackgroundSymbols();
        }

        /// <summary>
        /// The reel and position indexes are also passed together as a Vector2 location, in the
        /// same order.
        /// </summary>
        public void ReplaceForegroundSymbol(int id , int reelIndex , int posIndex)
        {
            GetReelObjects()[reelIndex].ReplaceForegroundSymbol(id , posIndex , new Vector2(reelIndex , posIndex));
        }

        private void ForceMaturizeReelSpinExecutor(ReelObject reelObject)
        {
            spinExecutor.ForceMaturizeReelExecution(reelObject);
        }

        private void OnReelStartSpinCompleted()
        {
            this.onStartReelSpinCompletedCallback?.Invoke();
        }

        /// <summary>
        /// Invoked by the presentation handler once every result presentation has finished.
        /// </summary>
        private void OnResultExecutedCompleted()
        {
            ExecuteResultPresentCompleted();
        }

        private void ExecuteResultPresentCompleted()
        {
            Debug.Log("ReelController -> All Result Presentation Completed.");
            this.onResultExecutionCompletedCallback?.Invoke();
        }

        /// <summary>
        /// The outward listener is told first, then every reel receives the same state.
        /// </summary>
        private void OnPresentExecutorStateChanged(ReelResultPresentExecutor.ExecutorState targetState)
        {
            this.onPresentExecutorStateUpdatedCallback?.Invoke(targetState);
            for (int p = 0; p < this.reelObjectsHandler.ReelObjects.Length; p++)
            {
                this.reelObjectsHandler.ReelObjects[p].OnReelPresentState(targetState);
            }
        }

        /// <summary>
        /// A serializable plain class configured in the inspector; its reel order defines the reel
        /// indexes used everywhere else.
        /// </summary>
        [System.Serializable]
        public class ReelObjectsHandler
        {
            [SerializeField]
            private ReelObjectProperties[] reelObjectPropertieses;

            private ReelObject[] reelObjects;

            /// <summary>
            /// Each reel gets its generator properties by index. Delegates are removed before being
            /// added, so calling Setup again does not subscribe the same handler twice. The
            /// reelObjects array is rebuilt from the serialized list on every call.
            /// </summary>
            public void SetupReelObjects(SymbolHandler symbolHandler , SymbolsDistributionHandler.ReelProperties[] reelSymbolGeneratorPropertieses , Func<int , ReelObjectSymbol> generateSymbolFunc , Action<ReelObjectSymbol> destroySymbolFunc , Action<ReelObjectSymbol> generateAppliedForegroundSymolCallback ,
                Action<ReelObjectSymbol> backgroundSymbolGeneratedCallback , Action<List<ReelObjectSymbol>> reelForegroundSymbolAppliedCallback , Action<ReelObject , ReelObject.PendingForegroundGenerateSymbolProperties[]> reelPreForegroundSymbolsApplyCallback)
            {
                reelObjects = new ReelObject[reelObjectPropertieses.Length];
                for (int i = 0; i < reelObjectPropertieses.Length; i++)
                {
                    SymbolsDistributionHandler.ReelProperties prop = PropertiesOfReel(reelSymbolGeneratorPropertieses , i);
                    reelObjectPropertieses[i].reelObject.SetupCallbacks(generateSymbolFunc , destroySymbolFunc , generateAppliedForegroundSymolCallback , backgroundSymbolGeneratedCallback);
                    reelObjectPropertieses[i].reelObject.Setup(i , reelObjectPropertieses[i].symbolGenerateCount , prop);
                    reelObjectPropertieses[i].reelObject.foregroundSymbolsAppliedCallback -= reelForegroundSymbolAppliedCallback;
                    reelObjectPropertieses[i].reelObject.foregroundSymbolsAppliedCallback += reelForegroundSymbolAppliedCallback;
                    reelObjectPropertieses[i].reelObject.preForegroundSymbolsApplyCallback -= reelPreForegroundSymbolsApplyCallback;
                    reelObjectPropertieses[i].reelObject.preForegroundSymbolsApplyCallback += reelPreForegroundSymbolsApplyCallback;
                    reelObjects[i] = reelObjectPropertieses[i].reelObject;
                }
            }

            /// <summary>
            /// When the distribution has fewer entries than there are reels, the extra reels get
            /// default-initialized properties. For example, with 3 entries and 5 reels, reels 3 and
            /// 4 receive DefaultSetup values.
            /// </summary>
            static SymbolsDistributionHandler.ReelProperties PropertiesOfReel(SymbolsDistributionHandler.ReelProperties[] reelSymbolGeneratorPropertieses , int i)
            {
                if (i < reelSymbolGeneratorPropertieses.Length)
                {
                    return reelSymbolGeneratorPropertieses[i];
                }
                SymbolsDistributionHandler.ReelProperties prop = new SymbolsDistributionHandler.ReelProperties();
                prop.DefaultSetup();
                return prop;
            }

            /// <summary>
            /// Built lazily from the serialized list if SetupReelObjects has not run yet; after
            /// that, the array from SetupReelObjects is returned.
            /// </summary>
            public ReelObject[] ReelObjects
            {
                get
                {
                    if (reelObjects != null)
                    {
                        return reelObjects;
                    }
                    reelObjects = new ReelObject[reelObjectPropertieses.Length];
                    for (int i = 0; i < reelObjectPropertieses.Length; i++)
                    {
                        reelObjects[i] = reelObjectPropertieses[i].reelObject;
                    }
                    return reelObjects;
                }
            }

            /// <summary>
            /// Applies the same per-index fallback as setup, so a shorter properties array never
            /// indexes past its end.
            /// </summary>
            public void SetReelSymbolGeneratorPropertieses(SymbolsDistributionHandler.ReelProperties[] reelSymbolGeneratorPropertieses)
            {
                for (int i = 0; i < reelObjectPropertieses.Length; i++)
                {
                    SymbolsDistributionHandler.ReelProperties prop = PropertiesOfReel(reelSymbolGeneratorPropertieses , i);
                    reelObjectPropertieses[i].reelObject.SetSymbolGenerateInfoGetter(prop);
                }
            }

            /// <summary>
            /// If the number of id rows differs from the reel count, every reel falls back to its
            /// defaults, and the short-circuit keeps symbolIds[r] from being read. Otherwise each
            /// reel checks its own row. For example, with 5 rows where row 2 holds 4 ids but that
            /// reel shows 3, only reel 2 uses its defaults.
            /// </summary>
            public void SetupReelForegroundSymbols(SymbolHandler symbolHandler , int[][] symbolIds)
            {
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    if (reelObjectPropertieses.Length != symbolIds.Length || reelObjectPropertieses[r].reelObject.MaxSymbolDisplay != symbolIds[r].Length)
                    {
                        reelObjectPropertieses[r].reelObject.SetupForegroundSymbol(reelObjectPropertieses[r].defaultSymbolIds);
                    }
                    else
                    {
                        reelObjectPropertieses[r].reelObject.SetupForegroundSymbol(symbolIds[r] );
                    }
                }
            }

            public void SetupReelForegroundWithDefaultSymbols(SymbolHandler symbolHandler)
            {
                //set to default
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    var prop = reelObjectPropertieses[r];
                    reelObjectPropertieses[r].reelObject.SetupForegroundSymbol(prop.defaultSymbolIds);
                }
            }

            /// <summary>
            /// The returned rows are the serialized default arrays themselves, not copies.
            /// </summary>
            public int[][] GetDefaultIds()
            {
                int[][] ids = new int[reelObjectPropertieses.Length][];
                for (int i = 0; i < ids.Length; i++)
                {
                    ids[i] = reelObjectPropertieses[i].defaultSymbolIds;
                }
                return ids;
            }

            /// <summary>
            /// Reads the id currently shown at each visible position, sized by each reel's
            /// MaxSymbolDisplay.
            /// </summary>
            public int[][] GetAllSymbolId()
            {
                int[][] result = new int[reelObjectPropertieses.Length][];
                for (int r = 0; r < result.Length; r++)
                {
                    result[r] = new int[reelObjectPropertieses[r].reelObject.MaxSymbolDisplay];
                    for (int s = 0; s < result[r].Length; s++)
                    {
                        result[r][s] = reelObjectPropertieses[r].reelObject.GetSymbolId(s);
                    }
                }
                return result;
            }

            /// <summary>
            /// Null entries are skipped, so the list can be shorter than reels times rows.
            /// </summary>
            public List<ReelObjectSymbol> GetAllSymbolObjects()
            {
                List<ReelObjectSymbol> result = new List<ReelObjectSymbol>();
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    List<ReelObjectSymbol> reelSymbols = reelObjectPropertieses[r].reelObject.GetForegroundSymbolObjects();
                    for (int s = 0; s < reelSymbols.Count; s++)
                    {
                        if (reelSymbols[s] != null)
                        {
                            result.Add(reelSymbols[s]);
                        }
                    }
                }
                return result;
            }

            public void ActivateForegroundSymbols(int symbolId)
            {
                ActivateForegroundSymbols(new int[] { symbolId });
            }

            /// <summary>
            /// Every reel is asked to activate matching symbols, with no early exit, and hasTarget
            /// records whether any reel had a match. Only when at least one reel matched are the
            /// non-matching symbols on all reels set dormant; otherwise the reels are left as they
            /// are.
            /// </summary>
            public void ActivateForegroundSymbols(int[] symbolIds)
            {
                bool hasTarget = false;
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    bool targetExist = reelObjectPropertieses[r].reelObject.ActivateForegroundSymbol(symbolIds);
                    if (!hasTarget)
                    {
                        hasTarget = targetExist;
                    }
                }

                if (!hasTarget)
                {
                    return;
                }
                
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    reelObjectPropertieses[r].reelObject.SetForegroundSymbolDormantExcept(symbolIds);                    
                }
            }

            /// <summary>
            /// Locations are grouped by truncating x to a reel index and y to a position, and
            /// duplicates are kept. This reads the reelObjects field directly, so it requires
            /// SetupReelObjects or the ReelObjects getter to have filled it. Reels with no listed
            /// location still receive an empty array.
            /// </summary>
            public void ActivateForegroundSymbols(Vector2[] locationIndexes)
            {
                Dictionary<int , List<int>> activateLocations = new Dictionary<int , List<int>>();
                for (int i = 0; i < locationIndexes.Length; i++)
                {
                    int reel = (int)locationIndexes[i].x;
                    if (!activateLocations.ContainsKey(reel))
                    {
                        activateLocations.Add(reel , new List<int>());
                    }
                    activateLocations[reel].Add((int)locationIndexes[i].y);
                }
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    if (activateLocations.ContainsKey(i))
                    {                        
                        reelObjects[i].ActivateForegroundSymbolByLocationIndex(activateLocations[i].ToArray());
                    }
                    else
                    {
                        reelObjects[i].ActivateForegroundSymbolByLocationIndex(new int[0]);
                    }
                }
            }

            public void SetAllForegroundSymbolsToIdle()
            {
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    reelObjectPropertieses[r].reelObject.TriggerSymbolState(ReelSymbolState.Idle);
                }
            }

            public void SetForegroundSymbolObjectsState(ReelSymbolState state)
            {
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    reelObjectPropertieses[r].reelObject.TriggerSymbolState(state);
                }
            }

            /// <summary>
            /// The default of -1 is passed unchanged to each reel's background state trigger.
            /// </summary>
            public void SetBackgoundSymbolObjectsState(ReelSymbolState state , int specificCount = -1)
            {
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    reelObjectPropertieses[r].reelObject.TriggerBackgroundSymbolState(state , specificCount);
                }
            }

            public void SetAllSymbolObjectsState(ReelSymbolState state)
            {
                for (int r = 0; r < reelObjectPropertieses.Length; r++)
                {
                    reelObjectPropertieses[r].reelObject.TriggerAllSymbolState(state);
                }
            }

            /// <summary>
            /// Counts the serialized entries, which matches ReelObjects after setup.
            /// </summary>
            public int GetReelObjectsCount()
            {
                return reelObjectPropertieses.Length;
            }

            public void OnReelSpinMatured(ReelObject targetReelObject)
            {
                targetReelObject.OnReelSpinExecutionMatured();
            }

            public void OnReelPreStop(ReelObject targetReelObject)
            {
                targetReelObject.OnReelPreStop();
            }

            public void OnReelStopMatured(ReelObject targetReelObject)
            {
                targetReelObject.OnReelStopMatured();
            }

            /// <summary>
            /// symbolGenerateCount is passed to each reel's Setup, and defaultSymbolIds is used
            /// whenever foreground data is missing or does not match the reel's size.
            /// </summary>
            [System.Serializable]
            public class ReelObjectProperties
            {
                public ReelObject reelObject;
                public int symbolGenerateCount;
                public int[] defaultSymbolIds;
            }
        }        
    }
}
