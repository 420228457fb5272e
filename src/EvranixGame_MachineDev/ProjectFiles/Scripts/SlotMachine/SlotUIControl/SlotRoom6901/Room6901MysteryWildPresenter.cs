/*
 * Runs a two-pass pick-and-reveal presentation for mystery symbols on the reel grid. On the first
 * pass, ExecutePrePresentation finds a result cell holding the target symbol while the configured
 * sub-feature is active. ExecutePresentation then places a marker object there and spawns pickable
 * items on the surrounding cells, and a click ends that pass after postClickCompleteDuration.
 * pickTriggered makes the next pre-presentation valid unconditionally. The second pass applies
 * pending reel updates and runs one of three reveal coroutines, chosen by the current feature
 * type. Each reveal coroutine ends with SetRevealResultComplete, which destroys the marker and
 * items and reports completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;
using SymbolObject = ValbeTia.SlotMachine.UnityUI.Reel.ReelObjectSymbol;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901
{
    public class Room6901MysteryWildPresenter : CustomResultPresentCandidate
    {
        /// <summary>
        /// Symbol id searched for in the first result set to start the pick phase.
        /// </summary>
        private int targetSymbolId = 2;

        /// <summary>
        /// Feature type that must be the current or last sub-feature for a trigger; -1 turns this
        /// gate off.
        /// </summary>
        private int triggerSubFeatureData = 1;

        [SerializeField]
        private ValbeTia.SlotMachine.UnityUI.Reel.ReelController reelController;

        [SerializeField]
        private SlotMachineController slotController;

        [SerializeField]
        private Room6901MultiplierIndicator multiplierIndicator;

        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;

        /// <summary>
        /// Maps a sub-feature type to the reveal played on the second pass; the first entry
        /// matching the current featureType is used.
        /// </summary>
        [SerializeField]
        private List<SubFeatureReactionProperties> subFeatureReactionPropertieses;

        [SerializeField]
        private Vector2Int[] surroundedLocationIndexes; // start from up on the origin point and go by clock-wise.

        [SerializeField]
        private SelectableEventReactor pickItemPrefab;

        [SerializeField]
        private GenericUnityEventTriggerHandler scatterRepresentPrefab;

        [SerializeField]
        private Transform itemHolder;

        [SerializeField]
        private float postClickCompleteDuration;

        [SerializeField]
        private Sprite mysteryWildSprite;

        /// <summary>
        /// Pool for filling unselected cells during reveals, filtered per mode by the two id lists
        /// below.
        /// </summary>
        [SerializeField]
        private List<ItemProperties> allItemProperties;

        /// <summary>
        /// Chooses the symbol placed on the picked cell by free spin count. The first entry is the
        /// fallback, so the list must not be empty when a free spin reveal runs.
        /// </summary>
        [SerializeField]
        private List<FreeSpinCountItemProperties> freeSpinCountItemPropertieses;

        [SerializeField]
        private List<int> baseSpinAvailableItemIds;

        [SerializeField]
        private List<int> freeSpinAvailableItemIds;

        [SerializeField]
        private float selectionObjectSpawnInterval;

        /// <summary>
        /// Passed to every reel when pending foreground updates are applied before a reveal.
        /// </summary>
        [SerializeField]
        private List<int> replacePreventionIds;

        private ReelObject[] reelObjects;
        private bool presentationValid;
        private Vector2Int triggeredLocation;
        private List<PickOneSymbol> generatedItems;
        /// <summary>
        /// Phase flag: false means the next presentation is the pick phase, true means it is the
        /// reveal phase.
        /// </summary>
        private bool pickTriggered;
        private PickOneSymbol selectedItem;
        private Vector2Int selectedLocation;
        private GenericUnityEventTriggerHandler scatterRepresentObject;
        /// <summary>
        /// Set through NotifyEnterFreeSpin and NotifyEnterBaseSpin; selects which item id list
        /// GetRandomItemProperties draws from.
        /// </summary>
        private bool isFreeSpin;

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

            // Inspector references fall back to the first matching object in the scene.
            // reelObjects is cached below, so the reel set must already exist at Awake.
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

        protected override void ExecutePrePresentation()
        {
            // During the reveal pass the presentation is always valid, whatever the new result
            // holds.
            if (pickTriggered)
            {
                presentationValid = true;
                return;
            }

            presentationValid = false;

            SlotDataController.SubFeatureData subFeatureData = slotController.SlotDataHandler.GetSubFeatureDataClone;

            // Example: with triggerSubFeatureData 1, a result whose featureType is 3 and
            // lastFeatureType 0 is skipped, while featureType 0 with lastFeatureType 1 goes on to
            // the scan.
            if (triggerSubFeatureData != -1 && subFeatureData.featureType != triggerSubFeatureData &&
                subFeatureData.lastFeatureType != triggerSubFeatureData)
            {
                return;
            }

            // Only the first result set is scanned; index i is the reel and j the row.
            int[][] resultSymbolIds = reelController.ResultData[0].symbolIds;

            for (int i = 0; i < resultSymbolIds.Length; i++)
            {
                for (int j = 0; j < resultSymbolIds[i].Length; j++)
                {
                    if (resultSymbolIds[i][j] != targetSymbolId)
                    {
                        continue;
                    }

                    presentationValid = true;

                    triggeredLocation = new Vector2Int(i, j);

                    // The break leaves only the row loop. When several reels hold the symbol, the
                    // last of them sets triggeredLocation, at its first matching row.
                    break;
                }
            }
        }

        protected override void ExecutePresentation()
        {
            if (!pickTriggered)
            {
                // Both calls clear earlier pick items first, so no items from a previous round
                // stay on screen.
                GenerateRepresentObject(triggeredLocation);
                StartCoroutine(GenerateSelectionObjects(TrimGenerateLocationIndexes(triggeredLocation)));

                // The pick pass does not finish here; it ends when an item is clicked and
                // SetTriggerCompleteCoroutine reports completion.
                pickTriggered = true;
            }
            else
            {
                // The reaction is looked up with the sub-feature data current at reveal time. No
                // match gives null, and DoRevealResult then does nothing.
                SubFeatureReactionProperties reactionProperties = subFeatureReactionPropertieses.Find(x =>
                    x.subFeatureData == slotController.SlotDataHandler.GetSubFeatureDataClone.featureType);

                // Pending symbol updates are applied before any reveal so the reveal coroutines
                // act on the updated reel symbols.
                RefreshSymbols();

                DoRevealResult(reactionProperties);

                pickTriggered = false;
            }
        }

        protected override bool IsPresentationAvailable()
        {
            return presentationValid;
        }

        /// <summary>
        /// Adds each configured offset to the origin and drops cells outside the reel count or the
        /// reel's MaxSymbolDisplay rows. With origin (0,1), offset (-1,0) gives x = -1 and is
        /// dropped, while (0,-1) gives (0,0) and is kept.
        /// </summary>
        private List<Vector2Int> TrimGenerateLocationIndexes(Vector2Int originPoint)
        {
            List<Vector2Int> result = new List<Vector2Int>();

            ReelObject[] displayObjects = reelController.GetReelObjects();

            for (int i = 0; i < surroundedLocationIndexes.Length; i++)
            {
                Vector2Int newLocation = originPoint + surroundedLocationIndexes[i];

                if (newLocation.x < 0 || newLocation.x >= displayObjects.Length ||
                    newLocation.y < 0 || newLocation.y >= displayObjects[newLocation.x].MaxSymbolDisplay)
                {
                    continue;
                }

                result.Add(newLocation);
            }

            return result;
        }

        private void GenerateRepresentObject(Vector2Int locationIndex)
        {
            ClearGeneratedObjects();

            // Without an itemHolder, objects are parented to this component's own transform.
            Transform holderTransform = itemHolder == null ? transform : itemHolder;

            GameObject generatedObject = Instantiate(scatterRepresentPrefab, holderTransform).gameObject;
            scatterRepresentObject = generatedObject.GetComponent<GenericUnityEventTriggerHandler>();

            // The marker is placed at the world position of the triggered cell.
            generatedObject.transform.position = reelObjects[locationIndex.x].GetIndexGlobalPos(locationIndex.y);

            scatterRepresentObject.TriggerEvent("Mystery:Activate");
        }

        /// <summary>
        /// Spawns one disabled item per cell, waiting selectionObjectSpawnInterval between them.
        /// After a further 0.9 seconds it reports completion and enables every item at once, so
        /// items become clickable together.
        /// </summary>
        private IEnumerator<WaitForSeconds> GenerateSelectionObjects(List<Vector2Int> locationIndexes)
        {
            ClearGeneratedObjects();

            Transform holderTransform = itemHolder == null ? transform : itemHolder;

            for (int i = 0; i < locationIndexes.Count; i++)
            {
                Vector2Int generatedLocationIndex = locationIndexes[i];

                GameObject generateObject = Instantiate(pickItemPrefab, holderTransform).gameObject;
                PickOneSymbol generatedItem = generateObject.GetComponent<PickOneSymbol>();
                // The item calls OnItemClicked with its own cell index when clicked.
                generatedItem.Setup(generatedLocationIndex, OnItemClicked);

                generateObject.transform.position = reelObjects[generatedLocationIndex.x].GetIndexGlobalPos(generatedLocationIndex.y);
                generatedItems.Add(generatedItem);

                generatedItem.TriggerEvent("Generated");

                generatedItem.SetSelectable(false);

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
            for (int i = 0; i < generatedItems.Count; i++)
            {
                Destroy(generatedItems[i].gameObject);
            }

            // A new list replaces the old one, so destroyed items are not reached again by index.
            generatedItems = new List<PickOneSymbol>();
        }

        /// <summary>
        /// Records the choice, disables every item and plays the selected or not-selected state on
        /// each; the pick pass then ends after postClickCompleteDuration.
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

            StartCoroutine(SetTriggerCompleteCoroutine());
        }

        private IEnumerator<WaitForSeconds> SetTriggerCompleteCoroutine()
        {
            yield return new WaitForSeconds(postClickCompleteDuration);

            NotifyPresentationCompleted();
        }

        private void RefreshSymbols()
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ApplyPendingForegroundSymbolUpdate(false, replacePreventionIds);
            }
        }

        private void DoRevealResult(SubFeatureReactionProperties reactionProperties)
        {
            // With no matching reaction, no event is fired and no reveal coroutine starts.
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
                // In the free spin layout the added spins are used, otherwise the total. With a
                // count of 10 the reported key is DoRevealResult:TriggerFreeSpinX10.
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

                stateReporter.TriggerEventWithKey("DoRevealResult:TriggerFreeSpinX" + freeSpinCount);
            }
            else if (reactionProperties.reactionType == RevealResultType.UpMultiplier)
            {
                StartCoroutine(UpMultiplierPresentationCoroutine());

                stateReporter.TriggerEventWithKey("DoRevealResult:UpMultiplier");
            }
        }

        /// <summary>
        /// Final step of each reveal coroutine: removes the marker and all pick items, then ends
        /// the reveal pass.
        /// </summary>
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

        /// <summary>
        /// Shows the free spin symbol on the picked cell and filler symbols on the others, then
        /// hides the items and leaves the triggered cell looping.
        /// </summary>
        private IEnumerator<WaitForSeconds> FreeSpinWildPresentationCoroutine(int freeSpinCount)
        {
            FreeSpinCountItemProperties countItemProperties = freeSpinCountItemPropertieses.Find(x =>
                x.freeSpinCount == freeSpinCount);

            // Falls back to the first entry's symbol when no entry matches the free spin count.
            int targetSymbolId = freeSpinCountItemPropertieses[0].symbolId;

            if (countItemProperties != null)
            {
                targetSymbolId = countItemProperties.symbolId;
            }

            reelController.GetReelObjects()[selectedLocation.x]
                .ReplaceForegroundSymbol(targetSymbolId, selectedLocation.y);

            SymbolObject selectedSymbol = reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y);
            selectedSymbol.FireEvent("RevealSelected");

            // One property is drawn per item and indexed by the item's position, so the entry at
            // the selected item's index is skipped rather than reused.
            ItemProperties[] pickedProperties = GetRandomItemProperties(generatedItems.Count);

            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] == selectedItem)
                {
                    continue;
                }

                ItemProperties properties = pickedProperties[i];
                Vector2Int indexToReplace = generatedItems[i].LocationIndex;

                reelController.GetReelObjects()[indexToReplace.x].ReplaceForegroundSymbol(properties.symbolId, indexToReplace.y);
            }

            yield return new WaitForSeconds(2.5f);

            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");

            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");

                if (item != selectedItem)
                {
                    SymbolObject tmpSelectSymbol = reelController.GetSymbolObject(item.LocationIndex.x, item.LocationIndex.y);

                    tmpSelectSymbol.FireEvent("RevealUnSelected");
                }
            }

            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");

            yield return new WaitForSeconds(1f);

            SymbolObject triggeredSymbol = reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y);
            triggeredSymbol.FireEvent("MysteryScatter:Loop");
            // Copies the marker animation's iteration start time to the triggered symbol's
            // animation so both loop in step.
            triggeredSymbol.GetComponentInChildren<Sprite2DAnimation>().IterationStartTime =
                scatterRepresentObject.GetComponentInChildren<UIImageAnimation>().IterationStartTime;

            SetRevealResultComplete();
        }

        /// <summary>
        /// Reveals the picked cell as it stands on the reel without replacing any symbol. It then
        /// switches every item cell, the picked one included, to its actual symbol and flips the
        /// marker.
        /// </summary>
        private IEnumerator<WaitForSeconds> AllMysteryWildPresentationCoroutine()
        {
            SymbolObject selectSymbol = reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y);

            selectSymbol.FireEvent("RevealSelected");

            yield return new WaitForSeconds(2.5f);

            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");

            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");

                if (item != selectedItem)
                {
                    SymbolObject each = reelController.GetSymbolObject(item.LocationIndex.x, item.LocationIndex.y);

                    each.FireEvent("RevealUnSelected");
                }
            }

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];

                SymbolObject eachSymbol = reelController.GetSymbolObject(item.LocationIndex.x, item.LocationIndex.y);

                eachSymbol.FireEvent("SwitchToActual");
            }

            // The triggered cell's symbol is hidden while the marker flips and shown again one
            // second later.
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("Hide");

            scatterRepresentObject.TriggerEventWithKey("Mystery:FlipWild");
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");

            yield return new WaitForSeconds(1f);

            SymbolObject triggeredSymbol = reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y);

            triggeredSymbol.FireEvent("UnHide");

            SetRevealResultComplete();
        }

        private IEnumerator<WaitForSeconds> UpMultiplierPresentationCoroutine()
        {
            // Fixed symbol id placed on the picked cell for this reveal.
            int upMultiplierSymbolId = 7005;

            reelController.GetReelObjects()[selectedLocation.x].ReplaceForegroundSymbol(upMultiplierSymbolId, selectedLocation.y);
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y).FireEvent("RevealSelected");

            ItemProperties[] pickedProperties = GetRandomItemProperties(generatedItems.Count);

            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] == selectedItem)
                {
                    continue;
                }

                ItemProperties properties = pickedProperties[i];
                Vector2Int indexToReplace = generatedItems[i].LocationIndex;

                reelController.GetReelObjects()[indexToReplace.x].ReplaceForegroundSymbol(properties.symbolId, indexToReplace.y);
            }

            yield return new WaitForSeconds(2.5f);

            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");

            for (int i = 0; i < generatedItems.Count; i++)
            {
                PickOneSymbol item = generatedItems[i];
                item.TriggerEvent("Hide");

                if (item != selectedItem)
                {
                    SymbolObject tmpSelectSymbol = reelController.GetSymbolObject(item.LocationIndex.x, item.LocationIndex.y);

                    tmpSelectSymbol.FireEvent("RevealUnSelected");
                }
            }

            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");

            yield return new WaitForSeconds(1f);

            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y).FireEvent("MysteryScatter:Loop");

            SetRevealResultComplete();

            // The multiplier text is refreshed after completion has been reported.
            multiplierIndicator.RefreshFreeSpinMultiplier();
        }

        /// <summary>
        /// Keeps the entries whose symbolId is in the current mode's id list, fills count slots by
        /// cycling through them, then shuffles. With available [A, B] and count 5, the list is A,
        /// B, A, B, A before shuffling. When count is above zero, at least one entry must be
        /// available or indexing fails.
        /// </summary>
        private ItemProperties[] GetRandomItemProperties(int count)
        {
            List<ItemProperties> availableProperties = new List<ItemProperties>();
            List<int> itemIds = isFreeSpin ? freeSpinAvailableItemIds : baseSpinAvailableItemIds;

            for (int i = 0; i < allItemProperties.Count; i++)
            {
                if (itemIds.Contains(allItemProperties[i].symbolId))
                {
                    availableProperties.Add(allItemProperties[i]);
                }
            }

            List<ItemProperties> tmpList = new List<ItemProperties>();
            int propertyIndex = 0;

            for (int i = 0; i < count; i++)
            {
                tmpList.Add(availableProperties[propertyIndex]);
                propertyIndex++;

                if (propertyIndex >= availableProperties.Count)
                {
                    propertyIndex = 0;
                }
            }

            CommonFunction.Shuffle(tmpList);

            return tmpList.ToArray();
        }

        /// <summary>
        /// Returns the first entry whose sprite matches, or null when none does.
        /// </summary>
        private ItemProperties GetItemProperties(Sprite targetSprite)
        {
            for (int i = 0; i < allItemProperties.Count; i++)
            {
                if (allItemProperties[i].sprite != targetSprite)
                {
                    continue;
                }

                return allItemProperties[i];
            }

            return null;
        }

        /// <summary>
        /// Links a sub-feature type to the reveal played for it.
        /// </summary>
        [Serializable]
        public class SubFeatureReactionProperties
        {
            public int subFeatureData;
            public RevealResultType reactionType;
        }

        public enum RevealResultType
        {
            AllMysteryWild,
            TriggerFreeSpin,
            UpMultiplier
        }

        [Serializable]
        public class FreeSpinCountSprite
        {
            public int freeSpinCount;
            public Sprite sprite;
        }

        [Serializable]
        public class ItemProperties
        {
            public int symbolId;
            public Sprite sprite;
        }

        [Serializable]
        public class FreeSpinCountItemProperties
        {
            public int freeSpinCount;
            public int symbolId;
        }
    }
}
