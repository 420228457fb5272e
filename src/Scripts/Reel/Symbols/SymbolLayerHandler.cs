/*
 * Orders a reel's symbol objects for drawing by three levels of priority: highlight state first,
 * then a per-id priority set in the inspector, then the symbol's position in the list it arrived
 * in. Awake hooks the chosen reel callbacks to SetSymbols or SetAndListenSymbols, which rebuild
 * the tracker dictionary keyed by symbol and reorder at once. Highlight callbacks from registered
 * symbols only flip the highlight level and schedule a single reorder at the end of the frame. A
 * reorder groups trackers by descending value, layer by layer, and applies the result either as
 * sibling indices or as local z positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    public class SymbolLayerHandler : MonoBehaviour {
        public enum ApplySituationType {
            ForeGroundActivated,
            ForegroundDeactivated,
            ForegroundSymbolsApplied,
            BackgroundSymbolsUpdated,
            ReelPresentStateUpdated
        }

        public enum GeneralArrangement {
            TopPriority,
            BottomPriority
        }

        public enum PostArrangementExecutionMethod {
            SetSiblingIndex,
            SetPosZ,
        }

        /// <summary>
        /// Holds one symbol's value for each layer. Highlight starts at 0 and is switched between 0
        /// and 1 by SymbolHighlightStatusHandler.
        /// </summary>
        public class SymbolPriorityTracker {
            public ReelObjectSymbol symbolObject;
            public Dictionary<PriorityIdentifyLayer, int> priorityDictionary;

            public SymbolPriorityTracker(ReelObjectSymbol symbolObject, int symbolLayer, int generalArrangement) {
                this.symbolObject = symbolObject;
                priorityDictionary = new Dictionary<PriorityIdentifyLayer, int>();
                priorityDictionary.Add(PriorityIdentifyLayer.Highlight, 0);
                priorityDictionary.Add(PriorityIdentifyLayer.Symbol, symbolLayer);
                priorityDictionary.Add(PriorityIdentifyLayer.GeneralArrangement, generalArrangement);
            }
        }

        /// <summary>
        /// Declaration order is the tie-break order, because Recursive reaches the next layer by
        /// adding one to the enum value.
        /// </summary>
        public enum PriorityIdentifyLayer {
            Highlight,
            Symbol,
            GeneralArrangement,
        }

        /// <summary>
        /// Maps a symbol id to its Symbol layer value. Ids not listed get 0, and a larger priority
        /// puts the symbol ahead of lower ones.
        /// </summary>
        [System.Serializable]
        public class SymbolPriorityProperties {
            public int id;
            public int priority;
        }

        [SerializeField] private ReelObject reelObject;
        [SerializeField]
        private ApplySituationType[] appliedSituations = new ApplySituationType[]
            {ApplySituationType.ForeGroundActivated ,ApplySituationType.ForegroundDeactivated,
                ApplySituationType.ForegroundSymbolsApplied , ApplySituationType.BackgroundSymbolsUpdated , ApplySituationType.ReelPresentStateUpdated}; 
        [SerializeField] private GeneralArrangement generalArrangement;
        [SerializeField] private SymbolPriorityProperties[] symbolPriorityPropertieses; 
        [SerializeField] private PostArrangementExecutionMethod postArrangementExecutionMethod; 
        [SerializeField] private bool syncBackgroundSymbolWithForeground;
        /// <summary>
        /// Keyed by symbol object, so a symbol listed twice in one list passed to SetSymbols makes
        /// Add throw.
        /// </summary>
        private Dictionary<ReelObjectSymbol, SymbolPriorityTracker> symbolsPriorityTracker;
        private Dictionary<int,int> symbolPriorityDictionary;
        /// <summary>
        /// Non-null while an end-of-frame reorder is pending.
        /// </summary>
        private Coroutine postSymbolStateReArrangeCR;

        private void Awake() {
            if (reelObject == null) {
                reelObject = GetComponent<ReelObject>();
            }
            // Each entry adds one subscription, so listing a situation twice subscribes the
            // handler twice.
            for (int i = 0; i < appliedSituations.Length; i++) {
                switch (appliedSituations[i]) {
                    case ApplySituationType.ForeGroundActivated:
                        reelObject.foregroundActivatedCallback += SetAndListenSymbols;
                        break;
                    case ApplySituationType.ForegroundDeactivated:
                        reelObject.foregroundDeactivatedCallback += SetSymbols;
                        break;
                    case ApplySituationType.ForegroundSymbolsApplied:
                        reelObject.foregroundSymbolsAppliedCallback += SetAndListenSymbols;
                        break;
                    case ApplySituationType.BackgroundSymbolsUpdated:
                        reelObject.backgorundSymbolsUpdatedCallback += SetSymbols;
                        break;
                    case ApplySituationType.ReelPresentStateUpdated:
                        reelObject.reelStateUpdatedCallback += OnReelPresentStateUpdated;
                        break;
                }
            }
            symbolsPriorityTracker = new Dictionary<ReelObjectSymbol, SymbolPriorityTracker>();
            symbolPriorityDictionary = new Dictionary<int, int>();
            // Two entries with the same id make Add throw an ArgumentException.
            for (int i = 0; i < symbolPriorityPropertieses.Length; i++) {
                symbolPriorityDictionary.Add(symbolPriorityPropertieses[i].id, symbolPriorityPropertieses[i].priority);
            }
        }

        public void SetAndListenSymbols(List<ReelObjectSymbol> symbolList) {
            var trackingList = new List<ReelObjectSymbol>(symbolList);
            if (syncBackgroundSymbolWithForeground) {
                trackingList = reelObject.GetBackgroundSymbolObjects();
            }
            // SetSymbols unregisters the handler from the previously tracked symbols, so
            // registering must come after it. Otherwise symbols present in both the old and new
            // list would lose their callback.
            SetSymbols(trackingList);
            for (int i = 0; i < trackingList.Count; i++) {
                trackingList[i].RegisterCallback(SymbolHighlightStatusHandler);
            }
        }

        public void ReArrangeForegroundSymbols() {
            SetSymbols(reelObject.GetForegroundSymbolObjects());
        }

        /// <summary>
        /// Tracks and orders the given symbols but registers no highlight callback, so symbols set
        /// only through here are not reordered on highlight changes.
        /// </summary>
        public void SetSymbols(List<ReelObjectSymbol> symbolList) {
            foreach (var record in symbolsPriorityTracker) {
                record.Key.UnRegisterCallback(SymbolHighlightStatusHandler);
            }
            symbolsPriorityTracker = new Dictionary<ReelObjectSymbol, SymbolPriorityTracker>();
            int loopStartIndex;
            int loopUpdateCount;
            // With three symbols, TopPriority gives values 0,1,2, so the last symbol wins this
            // layer. BottomPriority gives 2,1,0, so the first one wins.
            if (generalArrangement == GeneralArrangement.TopPriority) {
                loopStartIndex = 0;
                loopUpdateCount = 1;
            } else {
                loopStartIndex = symbolList.Count - 1;
                loopUpdateCount = -1;
            }
            for (int i = 0; i < symbolList.Count; i++) {
                var symbol = symbolList[i];
                // A skipped null still uses up its index, so the remaining values stay distinct
                // and ties cannot reach past the last layer.
                if (symbol == null) { continue; }
                symbolsPriorityTracker.Add(symbol, new SymbolPriorityTracker(symbol
                    , GetSymbolPriorityLayer(symbol.Id), (loopStartIndex + (i * loopUpdateCount))));
            }
            ReArrange();
        }

        public void OnReelPresentStateUpdated(ReelResultPresentExecutor.ExecutorState state, List<ReelObjectSymbol> symbols) {
            if (state == ReelResultPresentExecutor.ExecutorState.Stopped) {
                SetSymbols(symbols);
            }
        }

        /// <summary>
        /// Assumes the symbol is tracked; the dictionary indexer throws for an unknown symbol.
        /// </summary>
        private void SymbolHighlightStatusHandler(ReelObjectSymbol symbol, ReelSymbolState state) {
            if (symbol.IsHighProfileState()) {
                symbolsPriorityTracker[symbol].priorityDictionary[PriorityIdentifyLayer.Highlight] = 1;
            } else {
                symbolsPriorityTracker[symbol].priorityDictionary[PriorityIdentifyLayer.Highlight] = 0;
            }
            // Several highlight changes in one frame share one coroutine, so ReArrange runs once
            // after all of them.
            if (postSymbolStateReArrangeCR == null) {
                postSymbolStateReArrangeCR = StartCoroutine(ExecutePostSymbolStateReArrange());
            }
        }

        private IEnumerator ExecutePostSymbolStateReArrange() {
            yield return new WaitForEndOfFrame();
            ReArrange();
            postSymbolStateReArrangeCR = null;
        }

        private void ReArrange() {
            // Passes a copy because ArrangeSymbolsOnSpecificLayer empties the list it is given.
            var arrangedList = Recursive(new List<SymbolPriorityTracker>(symbolsPriorityTracker.Values), PriorityIdentifyLayer.Highlight);
            if (postArrangementExecutionMethod == PostArrangementExecutionMethod.SetSiblingIndex) {
                ExecuteSetSiblingIndex(arrangedList);
            } else if (postArrangementExecutionMethod == PostArrangementExecutionMethod.SetPosZ) {
                ExecuteSetPosZ(arrangedList);
            }
        }

        /// <summary>
        /// Returns trackers highest priority first. A group of one is placed directly, and a tie is
        /// split by the next layer.
        /// </summary>
        private List<SymbolPriorityTracker> Recursive(List<SymbolPriorityTracker> trackers
            , PriorityIdentifyLayer startingLayer) {
            var arrangedList = new List<SymbolPriorityTracker>();
            var layerArrangedList = ArrangeSymbolsOnSpecificLayer(trackers, startingLayer);
            for (int i = 0; i < layerArrangedList.Count; i++) {
                if(layerArrangedList[i].Count == 1) {
                    arrangedList.Add(layerArrangedList[i][0]);
                }else {
                    arrangedList.AddRange(Recursive(layerArrangedList[i], (startingLayer+1)));                    
                }
            }
            return arrangedList;
        }

        private List<List<SymbolPriorityTracker>> ArrangeSymbolsOnSpecificLayer(List<SymbolPriorityTracker> trackers
            , PriorityIdentifyLayer targetLayer) {
            var arrangedList = new List<List<SymbolPriorityTracker>>();
            // Each pass takes out every tracker tied at the current maximum, giving groups in
            // descending order. For example, Highlight values a=0, b=1, c=0 give [[b],[a,c]].
            while (trackers.Count != 0) {
                int highestValue = int.MinValue;
                List<SymbolPriorityTracker> arrangeSet = new List<SymbolPriorityTracker>();
                for (int i = 0; i < trackers.Count; i++) {
                    var target = trackers[i];
                    if(target.priorityDictionary[targetLayer] > highestValue) {
                        highestValue = target.priorityDictionary[targetLayer];
                        arrangeSet.Clear();
                        arrangeSet.Add(target);
                    } else if (target.priorityDictionary[targetLayer] == highestValue) {
                        arrangeSet.Add(target);
                    }
                    // else do nothing
                }
                for (int j = 0; j < arrangeSet.Count; j++) {
                    trackers.Remove(arrangeSet[j]);
                }
                arrangedList.Add(arrangeSet);
            }
            return arrangedList;
        }

        private int GetSymbolPriorityLayer(int symbolId) {
            if (symbolPriorityDictionary.ContainsKey(symbolId)) {
                return symbolPriorityDictionary[symbolId];
            }
            // Ids with no configured priority share the default 0, so they fall back to the later
            // layers.
            return 0;
        }

        private void ExecuteSetSiblingIndex(List<SymbolPriorityTracker> arrangedList) {
            for (int i = 0; i < arrangedList.Count; i++) {
                // The first tracker gets the last index and so is drawn after its siblings in
                // Unity UI. With three trackers, the indices are 2, 1, 0.
                arrangedList[i].symbolObject.transform.SetSiblingIndex(arrangedList.Count - 1 - i);
            }
        }

        private void ExecuteSetPosZ(List<SymbolPriorityTracker> arrangedList) {
            for (int i = 0; i < arrangedList.Count; i++) {
                var symbol = arrangedList[i].symbolObject;
                // Keeps x and y and sets z to the rank, so the first tracker gets z 0, the next z
                // 1, and so on.
                symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x
                    , symbol.transform.localPosition.y, i);
            }
        }
    }
}
