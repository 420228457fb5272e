/*
 * Places a sticky-wild overlay object on each requested reel, centred vertically over that reel's
 * foreground symbols, and passes symbol state changes on those reels to the overlay as event keys.
 * StickWild builds overlays through GenerateItem, which first replaces any overlay already on the
 * same reel. ClearItems fires the destroy key on every overlay and empties the list. The list is
 * created in ExecuteSetup, so setup has to run before StickWild or
 * OnAppliedForegroundSymbolGenerated. When a foreground symbol appears on a reel with an overlay,
 * a callback is registered that forwards each state by name and unregisters once the state is
 * Destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ManualVerticalStickyWildReelPresenter : ReelResultPresentExecutor
    {
        [SerializeField] private GenericUnityEventTriggerHandler prefab = default;

        [SerializeField] private EventKeys eventKeys = default;
        
        /// <summary>
        /// Holds at most one entry per reel index, because GenerateItem removes the earlier entry
        /// for that index before adding a new one.
        /// </summary>
        private List<GeneratedItem> generatedItems;

        /// <summary>
        /// If an index appears twice in the array, the first overlay gets the destroy key and only
        /// the second stays in the list.
        /// </summary>
        public void StickWild(int[] reelIndexes)
        {
            for (int i = 0; i < reelIndexes.Length; i++)
            {
                GenerateItem(reelIndexes[i]);
            }
        }

        public void ClearItems()
        {
            if (generatedItems == null) return;
            
            // Only fires the destroy key and drops the references; this method does not destroy
            // the GameObjects itself.
            for (int i = 0; i < generatedItems.Count; i++)
            {
                generatedItems[i].item.TriggerEventWithKey(eventKeys.onItemDestroyed);
            }
            
            generatedItems.Clear();
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            generatedItems = new List<GeneratedItem>();
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata) { }

        protected override void ExecuteResult(ResultPresentProperties presentProperties) { }

        protected override bool IsPresentationValid()
        {
            return false;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Reports the state change as complete right away, with no presentation work.
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip() { }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            // LocationIndex.x is read as the reel index, and symbols are only listened to on reels
            // that currently have an overlay.
            if (generatedItems.Count == 0) return;

            if (HasReelInvolved((int)targetSymbolObj.LocationIndex.x))
            {
                targetSymbolObj.RegisterCallback(OnListenedSymbolStateChanged);
            }
        }

        private void OnListenedSymbolStateChanged(ReelObjectSymbol symbol, ReelSymbolState state)
        {
            // The overlay is looked up when the state changes, not at registration, so after a
            // replacement the event goes to the newer overlay, or to none after ClearItems.
            GeneratedItem targetItem = GetGeneratedItem((int)symbol.LocationIndex.x);
            if (targetItem != null)
            {
                // The enum name is the key, so Destroyed fires "Destroyed", a different key from
                // the one in EventKeys.
                targetItem.item.TriggerEventWithKey(state.ToString());
            }

            if (state == ReelSymbolState.Destroyed)
            {
                symbol.UnRegisterCallback(OnListenedSymbolStateChanged);
            }
        }

        private void GenerateItem(int targetIndex)
        {
            PreGenerateClearItem(targetIndex);

            // With 4 rows, middleIndex is 2.0, so rows 1 and 2 are read and their y values are
            // averaged; with 3 rows it is 1.5, which floors to row 1.
            bool isRowCountEvenNumber = (reelController.GetTotalRowCount() % 2 == 0) ? true : false;
            Vector3 targetPosition = Vector3.zero;
            float middleIndex = reelController.GetTotalRowCount() / 2.0f;
            if (isRowCountEvenNumber)
            {
                Vector3 lowerMiddlePos = reelController.GetForegroundSymbolPosition(targetIndex, (int)(middleIndex - 1));
                Vector3 upperMiddlePos = reelController.GetForegroundSymbolPosition(targetIndex, (int)(middleIndex));
                // x and z come from the lower of the two middle rows.
                targetPosition = new Vector3(lowerMiddlePos.x, Mathf.Lerp(lowerMiddlePos.y, upperMiddlePos.y, 0.5f), lowerMiddlePos.z);
            }
            else
            {
                targetPosition = reelController.GetForegroundSymbolPosition(targetIndex, Mathf.FloorToInt(middleIndex));
            }

            GenericUnityEventTriggerHandler generatedObject = Instantiate(prefab).GetComponent<GenericUnityEventTriggerHandler>();
            // Scale and world position are set after parenting, so the overlay keeps a local scale
            // of one and sits at the computed spot under this transform.
            generatedObject.transform.SetParent(transform);
            generatedObject.transform.localScale = Vector3.one;
            generatedObject.transform.position = targetPosition;
            generatedObject.gameObject.SetActive(true);
            generatedObject.TriggerEventWithKey(eventKeys.onItemGenerated);

            generatedItems.Add(new GeneratedItem(targetIndex, generatedObject));
        }

        private void PreGenerateClearItem(int targetIndex)
        {
            // Stops at the first match, relying on there being at most one entry per reel.
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i].targetReelIndex == targetIndex)
                {
                    generatedItems[i].item.TriggerEventWithKey(eventKeys.onItemDestroyed);
                    generatedItems.RemoveAt(i);
                    return;
                }
            }
        }

        private bool HasReelInvolved(int targetReelIndex)
        {
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i].targetReelIndex == targetReelIndex)
                {
                    return true;
                }
            }
            return false;
        }

        private GeneratedItem GetGeneratedItem(int targetReelIndex)
        {
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i].targetReelIndex == targetReelIndex)
                {
                    return generatedItems[i];
                }
            }
            // Returns null when that reel has no overlay, and the state callback then skips the
            // event.
            return null;
        }

        [System.Serializable]
        public class EventKeys
        {
            /// <summary>
            /// These are default keys; because the class is serializable, a serialized instance can
            /// override them.
            /// </summary>
            public string onItemGenerated = "OnStickyWildGenerated";
            public string onItemDestroyed = "OnStickyWildDestroyed";
        }
        
        public class GeneratedItem
        {
            public int targetReelIndex = default;

            public GenericUnityEventTriggerHandler item = default;

            public GeneratedItem(int targetReelIndex, GenericUnityEventTriggerHandler item)
            {
                this.targetReelIndex = targetReelIndex;
                this.item = item;
            }
        }
    }
}
