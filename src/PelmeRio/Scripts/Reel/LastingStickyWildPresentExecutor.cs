/*
 * Keeps a sticky-wild overlay object on each reel cell whose result symbol id is bound to a
 * configured prefab, and retires overlays whose cell no longer holds such an id. The base executor
 * drives it: ExecuteSetup creates the tracking lists, ExecuteResult drops the previous symbol
 * callbacks and can peek at pending changes, and ExecuteStateChange forwards every reel state to
 * the overlays and, in ReelStopped mode, refreshes them when the reel stops. Callbacks registered
 * on generated foreground symbols relay each symbol's state to the overlay at the same location.
 * When a refresh changes anything, the Stopped state stays open until NotifyPresentationCompleted
 * is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class LastingStickyWildPresentExecutor : ReelResultPresentExecutor
    {
        /// <summary>
        /// Searched in array order; the first entry whose trigger ids contain a cell's symbol id
        /// supplies that cell's overlay, so order matters when ids overlap.
        /// </summary>
        [SerializeField] private PrefabProperties[] prefabPropertieses = default;

        [SerializeField] private TriggerConditionIdentifier triggerConditionIdentifier = default;

        /// <summary>
        /// A new overlay's z position is the number of overlays already tracked times this factor,
        /// so each overlay gets its own depth; with a factor of 0.5 the third overlay gets z = 1.
        /// </summary>
        [SerializeField] private float accumulateZOffsetFactor = default;

        /// <summary>
        /// In ReelStopped mode, completes the Stopped state at once when a refresh adds and removes
        /// nothing; when false, even an unchanged refresh waits for NotifyPresentationCompleted.
        /// </summary>
        [SerializeField] private bool completedWhenNoChange = true;

        /// <summary>
        /// When true, ExecuteResult reports pending removals and additions without touching any
        /// overlay.
        /// </summary>
        [SerializeField] private bool peekAndReportUponReceiveResult = default;
        
        /// <summary>
        /// One tracker per live overlay; its Count sets the next overlay's z offset, and it is
        /// walked backwards wherever entries are removed.
        /// </summary>
        private List<GeneratedWildProperties> generatedWildPropertieses;

        /// <summary>
        /// Kept so the next ExecuteResult can unregister every callback added since the last one.
        /// </summary>
        private List<ReelObjectSymbol> listenedSymbolObject;

        /// <summary>
        /// Written by RefreshStickyWildExistance and read right after it in ExecuteStateChange.
        /// </summary>
        private bool lastRefreshmentHasChanges = false;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            listenedSymbolObject = new List<ReelObjectSymbol>();
            generatedWildPropertieses = new List<GeneratedWildProperties>();
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata) { }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Unregisters the previous result's symbols so stale symbols stop driving overlay
            // state.
            ClearListenedSymbols();

            if (peekAndReportUponReceiveResult)
            {
                PeekStickyWildExistance();
            }
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Every state change, in either mode, sends each overlay its reel-state event key
            // before any refresh happens.
            NotifyAllGeneratedWildsWithReelPresentState(targetState);

            if (triggerConditionIdentifier == TriggerConditionIdentifier.ReelStopped && targetState == ExecutorState.Stopped)
            {
                RefreshStickyWildExistance();

                // With changes, the Stopped state is left incomplete here;
                // NotifyPresentationCompleted finishes it once the overlays have played.
                if (lastRefreshmentHasChanges)
                {
                    ReportState("ReelStopped:StartPresent");
                }
                else
                {
                    ReportState("ReelStopped:NoChanges");

                    if (completedWhenNoChange)
                    {
                        StateExecuteCompleted(targetState);
                    }
                }
            }
            else
            {
                // Manual mode, and any state other than Stopped, completes at once.
                StateExecuteCompleted(targetState);
            }
        }

        protected override void ExecuteSkip() { }

        /// <summary>
        /// ReelStopped mode joins only the Stopped state; Manual mode joins Spinning, Stopping and
        /// Stopped, completing each immediately.
        /// </summary>
        protected override ExecutorState[] GetInvolvedStates()
        {
            if (triggerConditionIdentifier == TriggerConditionIdentifier.ReelStopped)
            {
                return new ExecutorState[] { ExecutorState.Stopped };
            }
            else
            {
                return new ExecutorState[] { ExecutorState.Spinning, ExecutorState.Stopping, ExecutorState.Stopped };
            }
        }

        protected override bool IsPresentationValid()
        {
            if (triggerConditionIdentifier == TriggerConditionIdentifier.ReelStopped)
            {
                return true;
            }
            return false;
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            // Lets this symbol's state changes reach the overlay tracked at its result index.
            RegisterSymbolStateHandler(targetSymbolObj);
        }

        /// <summary>
        /// Syncs overlays to the current symbol grid in two passes: first removes each overlay
        /// whose cell id is no longer bound to its own prefab, then creates one on every cell whose
        /// id maps to a prefab and has no overlay yet. lastRefreshmentHasChanges ends true if
        /// either pass did anything.
        /// </summary>
        public void RefreshStickyWildExistance()
        {
            lastRefreshmentHasChanges = false;

            int[][] symbolIdList = null;
            // The grid is taken from the presented result's first entry when one exists, else from
            // what the reel controller shows; the first index pairs with locationIndex.x, the
            // second with locationIndex.y.
            if (PresentProperties != null)
            {
                symbolIdList = PresentProperties.resultData[0].symbolIds;
            }
            else
            {
                symbolIdList = reelController.GetSymbolIds();
            }

            // Walking backwards keeps indices valid when DestroyGeneratedStickyWild removes the
            // current entry.
            for (int i = generatedWildPropertieses.Count - 1; i >= 0; i--)
            {
                GeneratedWildProperties tracker = generatedWildPropertieses[i];
                // The check uses the tracker's own prefab, so a cell that switches to an id bound
                // only to another prefab loses its overlay here and gains a new one in the second
                // pass.
                if (!tracker.prefabProperties.IsBindedId(symbolIdList[
                    (int)tracker.locationIndex.x][
                    (int)tracker.locationIndex.y]))
                {
                    DestroyGeneratedStickyWild(tracker);
                    lastRefreshmentHasChanges = true;
                }
            }
            
            for (int i = 0; i < symbolIdList.Length; i++)
            {
                for (int j = 0; j < symbolIdList[i].Length; j++)
                {
                    PrefabProperties prefabProperties = GetPrefabProperties(symbolIdList[i][j]);
                    // IsLocationExisted stops a cell that kept its overlay from getting a second
                    // one.
                    if (prefabProperties != null && !IsLocationExisted(new Vector2(i, j)))
                    {
                        // After generation the reel symbol also receives OnStickyWildLinked,
                        // following the StickyWildGenerated event fired inside
                        // GenerateNewStickyWild.
                        GenerateNewStickyWild(prefabProperties, new Vector2(i, j));
                        (reelController.GetSymbolObject(i, j)).FireEvent("OnStickyWildLinked");
                        lastRefreshmentHasChanges = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sends each overlay its destroy event key and empties the tracker list, walking backwards
        /// for the same index reason as the refresh.
        /// </summary>
        public void ClearGeneratedStickyWilds()
        {
            for (int i = generatedWildPropertieses.Count - 1; i >= 0; i--)
            {
                DestroyGeneratedStickyWild(generatedWildPropertieses[i]);
            }
        }

        /// <summary>
        /// Ends a Stopped state held open after a refresh with changes; does nothing in Manual
        /// mode.
        /// </summary>
        public void NotifyPresentationCompleted()
        {
            if (triggerConditionIdentifier == TriggerConditionIdentifier.ReelStopped)
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }

        /// <summary>
        /// Runs the same two checks as RefreshStickyWildExistance without changing anything,
        /// reporting one state when some overlay would be removed and another when some cell would
        /// gain one.
        /// </summary>
        private void PeekStickyWildExistance()
        {
            int[][] symbolIdList = null;
            if (PresentProperties != null)
            {
                symbolIdList = PresentProperties.resultData[0].symbolIds;
            }
            else
            {
                symbolIdList = reelController.GetSymbolIds();
            }

            bool hasPrepareChange = false;

            for (int i = generatedWildPropertieses.Count - 1; i >= 0; i--)
            {
                GeneratedWildProperties tracker = generatedWildPropertieses[i];
                if (!tracker.prefabProperties.IsBindedId(symbolIdList[
                    (int)tracker.locationIndex.x][
                    (int)tracker.locationIndex.y]))
                {
                    hasPrepareChange = true;
                    break;
                }
            }
            if (hasPrepareChange)
            {
                ReportState("PeekStickyWildExistance:Destroy");
            }


            // Reset so the Generate report depends only on the second scan.
            hasPrepareChange = false;
            for (int i = 0; i < symbolIdList.Length; i++)
            {
                for (int j = 0; j < symbolIdList[i].Length; j++)
                {
                    PrefabProperties prefabProperties = GetPrefabProperties(symbolIdList[i][j]);
                    if (prefabProperties != null && !IsLocationExisted(new Vector2(i, j)))
                    {
                        hasPrepareChange = true;
                        break;
                    }
                }
            }
            if (hasPrepareChange)
            {
                ReportState("PeekStickyWildExistance:Generate");
            }
        }

        private void GenerateNewStickyWild(PrefabProperties prefabProperties, Vector2 locationIndex)
        {
            // The prefab must carry a GenericUnityEventTriggerHandler; that component is both the
            // tracked handle and the target of every overlay event.
            GenericUnityEventTriggerHandler generatedWild = Instantiate(prefabProperties.prefab).GetComponent<GenericUnityEventTriggerHandler>();
            generatedWild.gameObject.SetActive(true);
            generatedWild.transform.SetParent(transform);
            generatedWild.transform.localScale = Vector3.one;
            Vector3 targetPosition = reelController.GetReelIndexPos((int)locationIndex.x, (int)locationIndex.y);
            // Count is read before the tracker is added, so the first overlay sits at z 0.
            generatedWild.transform.position = new Vector3(targetPosition.x, targetPosition.y, generatedWildPropertieses.Count * accumulateZOffsetFactor);
            generatedWildPropertieses.Add(new GeneratedWildProperties(generatedWild, prefabProperties, locationIndex));

            // Fired after the tracker is registered, so the overlay is already tracked when it
            // reacts.
            generatedWild.TriggerEvent(prefabProperties.onGenerateEventKey);
            reelController.GetSymbolObject((int)locationIndex.x, (int)locationIndex.y).FireEvent("StickyWildGenerated");
        }

        private void DestroyGeneratedStickyWild(GeneratedWildProperties targetProperties)
        {
            // Matches by reference and handles only the first match: the overlay is sent its
            // destroy event key, then the entry is dropped from tracking.
            for (int i = 0; i < generatedWildPropertieses.Count; i++)
            {
                if (generatedWildPropertieses[i] == targetProperties)
                {
                    targetProperties.itemReference.TriggerEvent(targetProperties.prefabProperties.destroyEventKey);
                    generatedWildPropertieses.RemoveAt(i);
                    break;
                }
            }
        }

        private void ClearListenedSymbols()
        {
            for (int i = 0; i < listenedSymbolObject.Count; i++)
            {
                // Unregistering before the list is replaced keeps old symbols from calling
                // HandleSymbolState again.
                listenedSymbolObject[i].UnRegisterCallback(HandleSymbolState);
            }
            listenedSymbolObject = new List<ReelObjectSymbol>();
        }

        private void RegisterSymbolStateHandler(ReelObjectSymbol objectSymbol)
        {
            objectSymbol.RegisterCallback(HandleSymbolState);
            listenedSymbolObject.Add(objectSymbol);
        }

        private void HandleSymbolState(ReelObjectSymbol symbolObject, ReelSymbolState symbolState)
        {
            // The symbol's ResultIndex is compared with tracker locations, so the symbol's grid
            // index must use the same coordinates as the overlays.
            UpdateGeneratedStickyWildState(symbolObject.ResultIndex, symbolState);
        }

        /// <summary>
        /// Every tracker at the location gets the event key bound to the state, or its prefab's
        /// default symbol-state key when none is bound.
        /// </summary>
        private void UpdateGeneratedStickyWildState(Vector2 locationIndex, ReelSymbolState targetState)
        {
            for (int i = 0; i < generatedWildPropertieses.Count; i++)
            {
                if (generatedWildPropertieses[i].locationIndex == locationIndex)
                {
                    generatedWildPropertieses[i].itemReference.TriggerEvent(generatedWildPropertieses[i].prefabProperties.GetSymbolStateBindedEventKey(targetState));
                }
            }
        }

        /// <summary>
        /// Exact Vector2 equality is enough because locations are built from integer loop indices.
        /// </summary>
        private bool IsLocationExisted(Vector2 locationIndex)
        {
            for (int i = 0; i < generatedWildPropertieses.Count; i++)
            {
                if (generatedWildPropertieses[i].locationIndex == locationIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no prefab binds the id, which callers read as no overlay for that
        /// cell.
        /// </summary>
        private PrefabProperties GetPrefabProperties(int targetId)
        {
            for (int i = 0; i < prefabPropertieses.Length; i++)
            {
                if (prefabPropertieses[i].IsBindedId(targetId))
                {
                    return prefabPropertieses[i];
                }
            }
            return null;
        }

        private void NotifyAllGeneratedWildsWithReelPresentState(ExecutorState targetedState)
        {
            for (int i = 0; i < generatedWildPropertieses.Count; i++)
            {
                generatedWildPropertieses[i].itemReference.TriggerEvent(generatedWildPropertieses[i].prefabProperties.GetReelStateBindedEventKey(targetedState));
            }
        }

        /// <summary>
        /// Manual leaves refreshing to outside calls of the public methods; ReelStopped refreshes
        /// on its own when the reel reaches Stopped.
        /// </summary>
        public enum TriggerConditionIdentifier
        {
            Manual = 0,
            ReelStopped = 1
        }

        [System.Serializable]
        public class PrefabProperties
        {
            public int[] triggerIds = default;

            public string onGenerateEventKey = "OnStickyWildGenerated";

            public GenericUnityEventTriggerHandler prefab = default;

            public SymbolStateBindKey[] symbolStateBindKeys = default;

            public string destroyEventKey = "DestroyStickyWild";

            public string defaultSymbolStateKey = "DefaultSymbolState";

            public ReelPresentStateBindKey[] reelPresentStateBindKeys = default;

            public string defaultReelPresentStateKey = "DefaultReelState";

            /// <summary>
            /// The first binding for the state wins; unbound states fall back to
            /// defaultSymbolStateKey.
            /// </summary>
            public string GetSymbolStateBindedEventKey(ReelSymbolState targetedState)
            {
                for (int i = 0; i < symbolStateBindKeys.Length; i++)
                {
                    if (symbolStateBindKeys[i].symbolState == targetedState)
                    {
                        return symbolStateBindKeys[i].eventKey;
                    }
                }
                return defaultSymbolStateKey;
            }

            /// <summary>
            /// The first binding for the state wins; unbound states fall back to
            /// defaultReelPresentStateKey.
            /// </summary>
            public string GetReelStateBindedEventKey(ExecutorState targetedState)
            {
                for (int i = 0; i < reelPresentStateBindKeys.Length; i++)
                {
                    if (reelPresentStateBindKeys[i].reelState == targetedState)
                    {
                        return reelPresentStateBindKeys[i].eventKey;
                    }
                }
                return defaultReelPresentStateKey;
            }

            public bool IsBindedId(int targetSymbolId)
            {
                for (int i = 0; i < triggerIds.Length; i++)
                {
                    if (targetSymbolId == triggerIds[i])
                    {
                        return true;
                    }
                }
                return false;
            }

            [System.Serializable]
            public class SymbolStateBindKey
            {
                public ReelSymbolState symbolState = default;

                public string eventKey = default;

                public SymbolStateBindKey(ReelSymbolState symbolState, string eventKey)
                {
                    this.symbolState = symbolState;
                    this.eventKey = eventKey;
                }
            }

            [System.Serializable]
            public class ReelPresentStateBindKey
            {
                public ExecutorState reelState = default;

                public string eventKey = default;

                public ReelPresentStateBindKey(ExecutorState reelState, string eventKey)
                {
                    this.reelState = reelState;
                    this.eventKey = eventKey;
                }
            }
        }

        /// <summary>
        /// Links a spawned overlay to the prefab settings that created it and its grid cell, whose
        /// float coordinates are cast back to int for grid lookups.
        /// </summary>
        public class GeneratedWildProperties
        {
            public GenericUnityEventTriggerHandler itemReference = default;

            public PrefabProperties prefabProperties = default;

            public Vector2 locationIndex = default;

            public GeneratedWildProperties(GenericUnityEventTriggerHandler itemReference, 
                PrefabProperties prefabProperties, Vector2 locationIndex)
            {
                this.itemReference = itemReference;
                this.prefabProperties = prefabProperties;
                this.locationIndex = locationIndex;
            }
        }
    }
}
