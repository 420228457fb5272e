using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class Room6900MysteryWildPresenter : CustomResultPresentCandidate
    {
        [SerializeField] private ReelController reelController;
        [SerializeField] private SlotMachineController slotController;
        [SerializeField] private Room6900MultiplierIndicator multiplierIndicator;
        
        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;
        [SerializeField] private List<SubFeatureReactionProperties> subFeatureReactionPropertieses;
        
        [SerializeField] private Vector2Int[] surroundedLocationIndexes;
        [SerializeField] private SelectableEventReactor pickItemPrefab;
        [SerializeField] private GenericUnityEventTriggerHandler scatterRepresentPrefab;
        
        [SerializeField] private Transform itemHolder;
        [SerializeField] private float postClickCompleteDuration;

        [SerializeField] private Sprite mysteryWildSprite;
        [SerializeField] private List<ItemProperties> allItemProperties;
        [SerializeField] private List<FreeSpinCountItemProperties> freeSpinCountItemPropertieses;
        [SerializeField] private List<int> baseSpinAvailableItemIds;
        [SerializeField] private List<int> freeSpinAvailableItemIds;
        [SerializeField] private float selectionObjectSpawnInterval;

        private ReelObject[] reelObjects;
        private bool presentationValid = false;
        private Vector2Int triggeredLocation;
        
        private List<PickOneSymbol> generatedItems;

        private bool pickTriggered;
        private PickOneSymbol selectedItem;
        private Vector2Int selectedLocation;

        private GenericUnityEventTriggerHandler scatterRepresentObject;
        private bool isFreeSpin = false;

        private int targetSymbolId = 2; // Trigger
        private int triggerSubFeatureData = 1; // Free Game
        
        public void NotifyEnterFreeSpin()
        {
            isFreeSpin = true;
        }

        public void NotifyEnterBaseSpin()
        {
            isFreeSpin = false;
        }
        
        private void Awake()
        {
            generatedItems = new List<PickOneSymbol>();

            if (reelController == null)
            {
                reelController = FindObjectOfType<ReelController>();
            }

            if (slotController == null)
            {
                slotController = FindObjectOfType<SlotMachineController>();
            }

            reelObjects = reelController.GetReelObjects();
        }

        /// <summary>
        /// During the second pass, the state from the first pass is reused without scanning again.
        /// </summary>
        protected override void ExecutePrePresentation()
        {
            if (pickTriggered)
            {
                presentationValid = true;
                return;
            }
            
            presentationValid = false;
            
            SlotDataController.SubFeatureData subFeatureData = slotController.SlotDataHandler.GetSubFeatureDataClone;
            // The current or the previous sub-feature type must match. A value of -1 turns the
            // check off.
            if (triggerSubFeatureData != -1 && subFeatureData.featureType != triggerSubFeatureData && subFeatureData.lastFeatureType != triggerSubFeatureData)
            {
                return;
            }
            
            // Only the first result set is scanned.
            int[][] symbolIds = reelController.ResultData[0].symbolIds;
            for (int reelIndex = 0; reelIndex < symbolIds.Length; reelIndex++)
            {
                for (int posIndex = 0; posIndex < symbolIds[reelIndex].Length; posIndex++)
                {
                    if (symbolIds[reelIndex][posIndex] == targetSymbolId)
                    {
                        presentationValid = true;
                        triggeredLocation = new Vector2Int(reelIndex, posIndex);
                        // The break exits only the position loop, so later reels still scan. With
                        // matches on reels 1 and 3, reel 3's first match is the one kept.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The first call spawns the objects and returns. The completion comes later, from the
        /// click coroutine. The second call does the reveal and clears pickTriggered for the next
        /// trigger.
        /// </summary>
        protected override void ExecutePresentation()
        {
            if (!pickTriggered)
            {
                GenerateRepresentObject(triggeredLocation);
                StartCoroutine(GenerateSelectionObjects(TrimGenerateLocationIndexes(triggeredLocation)));
                pickTriggered = true;
                return;
            }
            
            // Matched on the current featureType only. When no entry matches, this is null and
            // DoRevealResult does nothing.
            SubFeatureReactionProperties reactionProperties = subFeatureReactionPropertieses.Find(x => x.subFeatureData == slotController.SlotDataHandler.GetSubFeatureDataClone.featureType);
            
            RefreshSymbols();
            DoRevealResult(reactionProperties);
            pickTriggered = false;
        }

        protected override bool IsPresentationAvailable()
        {
            return presentationValid;
        }
        
        /// <summary>
        /// Adds each offset to the origin and keeps only cells on the reels. For example, origin
        /// (0,1) with offsets (-1,0), (1,0), (0,-1) and (0,1) on reels with 3 rows keeps (1,1),
        /// (0,0) and (0,2).
        /// </summary>
        private List<Vector2Int> TrimGenerateLocationIndexes(Vector2Int originPoint)
        {
            List<Vector2Int> locationIndexes = new List<Vector2Int>();
            ReelObject[] reelObjects = reelController.GetReelObjects();

            for (int i = 0; i < surroundedLocationIndexes.Length; i++)
            {
                Vector2Int targetLocationIndex = originPoint + surroundedLocationIndexes[i];
                if (targetLocationIndex.x < 0 || targetLocationIndex.x >= reelObjects.Length) continue;
                if (targetLocationIndex.y < 0 || targetLocationIndex.y >= reelObjects[targetLocationIndex.x].MaxSymbolDisplay) continue;
                
                locationIndexes.Add(targetLocationIndex);
            }
            
            return locationIndexes;
        }

        private void GenerateRepresentObject(Vector2Int locationIndex)
        {
            ClearGeneratedObjects();
            
            // With no holder assigned, objects are parented under this component.
            var holderTransform = itemHolder == null ? transform : itemHolder;
            scatterRepresentObject = Instantiate(scatterRepresentPrefab, holderTransform).GetComponent<GenericUnityEventTriggerHandler>();
            scatterRepresentObject.transform.position = reelObjects[locationIndex.x].GetIndexGlobalPos(locationIndex.y);
            scatterRepresentObject.TriggerEvent("Mystery:Activate");
        }
        
        /// <summary>
        /// Items appear one at a time and are created unclickable. All of them become clickable
        /// only after the last one plus a fixed 0.9 second wait, so no pick can happen during
        /// spawning.
        /// </summary>
        private IEnumerator GenerateSelectionObjects(List<Vector2Int> locationIndexes)
        {
            ClearGeneratedObjects();
            
            var holderTransform = itemHolder == null ? transform : itemHolder;
            for (int i = 0; i < locationIndexes.Count; i++)
            {
                Vector2Int targetLocationIndex = locationIndexes[i];

                var item = Instantiate(pickItemPrefab, holderTransform).GetComponent<PickOneSymbol>();
                item.Setup(targetLocationIndex, OnItemClicked);
                item.transform.position = reelObjects[targetLocationIndex.x].GetIndexGlobalPos(targetLocationIndex.y);
                // The list order is the order of the offsets, and the reveal coroutines index by
                // that order.
                generatedItems.Add(item);
                
                item.TriggerEvent("Generated");
                item.SetSelectable(false);
                
                yield return new WaitForSeconds(selectionObjectSpawnInterval);
            }
            
            yield return new WaitForSeconds(0.9f);
            
            stateReporter.TriggerEventWithKey("GenerateSelectionObjectsCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                generatedItems[i].SetSelectable(true);
            }
        }

        private void ClearGeneratedObjects()
        {
            for (int objIndex = 0; objIndex < generatedItems.Count; objIndex++)
            {
                Destroy(generatedItems[objIndex].gameObject);
            }

            generatedItems = new List<PickOneSymbol>();
        }

        /// <summary>
        /// Every item is locked first, so only one pick is possible. The selected and unselected
        /// items then each get their own event.
        /// </summary>
        private void OnItemClicked(PickOneSymbol targetItem, Vector2Int targetLocationIndex)
        {
            stateReporter.TriggerEventWithKey("OnItemClicked");
            selectedItem = targetItem;
            selectedLocation = targetLocationIndex;
            
            for (int i = 0; i < generatedItems.Count; i++)
            {
                generatedItems[i].SetSelectable(false);
                if (generatedItems[i] == selectedItem)
                {
                    generatedItems[i].TriggerEvent("OnItemClicked:Selected");
                }
                else
                {
                    generatedItems[i].TriggerEvent("OnItemClicked:NotSelected");
                }
            }
            
            scatterRepresentObject.TriggerEvent("Mystery:OnItemClicked");
            // The first pass completes after postClickCompleteDuration, which lets the click
            // reactions play.
            StartCoroutine(SetTriggerCompleteCoroutine());
        }

        private IEnumerator SetTriggerCompleteCoroutine()
        {
            yield return new WaitForSeconds(postClickCompleteDuration);
            NotifyPresentationCompleted();
        }

        private void RefreshSymbols()
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                // Applies the foreground symbols that are waiting on every reel before the reveal
                // replaces some of them.
                reelObjects[i].ApplyPendingForegroundSymbolUpdate(false);
            }
        }

        private void DoRevealResult(SubFeatureReactionProperties reactionProperties)
        {
            if (reactionProperties == null)
            {
                return;
            }
            
            stateReporter.TriggerEventWithKey("DoRevealResult");
            scatterRepresentObject.TriggerEvent("Mystery:Reveal");
            if (reactionProperties.reactionType == RevealResultType.AllMysteryWild)
            {
                StartCoroutine(AllMysteryWildPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:AllMysteryWild");
            }
            else if (reactionProperties.reactionType == RevealResultType.TriggerFreeSpin)
            {
                // In the free spin layout the count is the spins added. Otherwise it is the total
                // awarded.
                int freeSpinCount = 0;
                if (slotController.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
                {
                    freeSpinCount = slotController.SlotDataHandler.GetFreeSpinDataClone.addFreeSpins;
                }
                else
                {
                    freeSpinCount = slotController.SlotDataHandler.GetFreeSpinDataClone.freeSpinTotalCount;
                }

                StartCoroutine(FreeSpinWildPresentationCoroutine(freeSpinCount));
                stateReporter.TriggerEventWithKey($"DoRevealResult:TriggerFreeSpinX{freeSpinCount}");
            }
            else if (reactionProperties.reactionType == RevealResultType.UpMultiplier)
            {
                StartCoroutine(UpMultiplierPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:UpMultiplier");
            }
        }
        
        private void SetRevealResultComplete()
        {
            stateReporter.TriggerEventWithKey("SetRevealResultComplete");
            DestroyRepresentObject();
            ClearGeneratedObjects();
            NotifyPresentationCompleted();
        }

        private void DestroyRepresentObject()
        {
            scatterRepresentObject.TriggerEventWithKey("OnDestroy");
            if (scatterRepresentObject != null)
            {
                Destroy(scatterRepresentObject.gameObject);
            }
        }
        
        private IEnumerator FreeSpinWildPresentationCoroutine(int freeSpinCount)
        {
            // Looks up the symbol for the awarded count. When no entry matches, the first entry is
            // used.
            FreeSpinCountItemProperties freeSpinCountItemProperties = freeSpinCountItemPropertieses.Find((x) => x.freeSpinCount == freeSpinCount);
            int replaceSymbolId = freeSpinCountItemPropertieses[0].symbolId;
            if (freeSpinCountItemProperties != null)
                replaceSymbolId = freeSpinCountItemProperties.symbolId;
            
            reelController.GetReelObjects()[selectedLocation.x].ReplaceForegroundSymbol(replaceSymbolId, selectedLocation.y);
            var symbol = reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y);
            symbol.FireEvent("RevealSelected");
            
            // The array has one entry per item, indexed by item position. The selected item's
            // entry is skipped and not used.
            ItemProperties[] itemProperties = GetRandomItemProperties(generatedItems.Count);
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] == selectedItem) continue;
                
                var targetItemProperties = itemProperties[i];
                var locationIndex = generatedItems[i].LocationIndex;
                
                reelController.GetReelObjects()[locationIndex.x].ReplaceForegroundSymbol(targetItemProperties.symbolId, locationIndex.y);
            }
            
            // The 2.5 s and 1 s waits set the timing between the selected reveal, the unselected
            // reveal and the final loop.
            yield return new WaitForSeconds(2.5f);
            
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");
                
                if (item == selectedItem) continue;
                var locationIndex = generatedItems[i].LocationIndex;
                reelController.GetSymbolObject(locationIndex.x, locationIndex.y).FireEvent("RevealUnSelected");
            }
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            
            yield return new WaitForSeconds(1f);
            
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("MysteryScatter:Loop");
            
            SetRevealResultComplete();
        }
        
        private IEnumerator AllMysteryWildPresentationCoroutine()
        {
            var symbol = reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y);
            symbol.FireEvent("RevealSelected");

            yield return new WaitForSeconds(2.5f);

            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");
                
                if (item == selectedItem) continue;
                var locationIndex = item.LocationIndex;
                reelController.GetSymbolObject(locationIndex.x, locationIndex.y).FireEvent("RevealUnSelected");
            }

            yield return new WaitForSeconds(1f);
            
            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                var locationIndex = item.LocationIndex;
                reelController.GetSymbolObject(locationIndex.x, locationIndex.y).FireEvent("SwitchToActual");
            }
            
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("Hide");
            scatterRepresentObject.TriggerEventWithKey("Mystery:FlipWild");
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            
            yield return new WaitForSeconds(1f);
            
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("UnHide");
            SetRevealResultComplete();
        }
        
        private IEnumerator UpMultiplierPresentationCoroutine()
        {
            int replaceSymbolId = 7005; // 倍數
            // The fixed replacement id goes on the picked cell. The other cells get random items,
            // as in the free spin branch.
            reelController.GetReelObjects()[selectedLocation.x].ReplaceForegroundSymbol(replaceSymbolId, selectedLocation.y);
            var symbol = reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y);
            symbol.FireEvent("RevealSelected");
            
            ItemProperties[] itemProperties = GetRandomItemProperties(generatedItems.Count);
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] == selectedItem) continue;
                
                var targetItemProperties = itemProperties[i];
                var locationIndex = generatedItems[i].LocationIndex;
                
                reelController.GetReelObjects()[locationIndex.x].ReplaceForegroundSymbol(targetItemProperties.symbolId, locationIndex.y);
            }
            
            yield return new WaitForSeconds(2.5f);
            
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");

                if (item == selectedItem) continue;
                var locationIndex = item.LocationIndex;
                reelController.GetSymbolObject(locationIndex.x, locationIndex.y).FireEvent("RevealUnSelected");
            }
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            
            yield return new WaitForSeconds(1f);
            
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("MysteryScatter:Loop");
            SetRevealResultComplete();
            // Runs after the completion notice, so the indicator refreshes once the pass has
            // ended.
            multiplierIndicator.RefreshFreeSpinMultiplier();
        }
        
        /// <summary>
        /// Filters the full item list to the ids for the current mode, fills count slots by cycling
        /// through the matches, and then shuffles. For example, matches [A,B] with count 5 give
        /// A,B,A,B,A before the shuffle.
        /// </summary>
        private ItemProperties[] GetRandomItemProperties(int count)
        {
            var availableItemProperties = new List<ItemProperties>();
            var definedSymbolIds = isFreeSpin ? freeSpinAvailableItemIds : baseSpinAvailableItemIds;

            for (int i = 0; i < allItemProperties.Count; i++)
            {
                if (definedSymbolIds.Contains(allItemProperties[i].symbolId))
                {
                    availableItemProperties.Add(allItemProperties[i]);
                }
            }

            var targetItemProperties = new List<ItemProperties>();
            int availableItemPropertiesFetchIndex = 0;
            for (int i = 0; i < count; i++)
            {
                targetItemProperties.Add(availableItemProperties[availableItemPropertiesFetchIndex]);
                availableItemPropertiesFetchIndex++;
                if (availableItemPropertiesFetchIndex >= availableItemProperties.Count)
                {
                    availableItemPropertiesFetchIndex = 0;
                }
            }
            
            targetItemProperties.Shuffle();
            return targetItemProperties.ToArray();
        }

        /// <summary>
        /// Returns the first entry whose sprite is the same reference, or null when none is.
        /// </summary>
        private ItemProperties GetItemProperties(Sprite targetSprite)
        {
            for (int i = 0; i < allItemProperties.Count; i++)
            {
                if (allItemProperties[i].sprite == targetSprite)
                {
                    return allItemProperties[i];
                }
            }

            return null;
        }
        
        public enum RevealResultType
        {
            AllMysteryWild,
            TriggerFreeSpin,
            UpMultiplier
        }
        
        [System.Serializable]
        public class SubFeatureReactionProperties
        {
            public int subFeatureData;
            public RevealResultType reactionType;
        }
        
        [System.Serializable]
        public class FreeSpinCountSprite
        {
            public int freeSpinCount;
            public Sprite sprite;
        }
        
        [System.Serializable]
        public class ItemProperties
        {
            public int symbolId;
            public Sprite sprite;
        }
        
        [System.Serializable]
        public class FreeSpinCountItemProperties
        {
            public int freeSpinCount;
            public int symbolId;
        }
    }
}
