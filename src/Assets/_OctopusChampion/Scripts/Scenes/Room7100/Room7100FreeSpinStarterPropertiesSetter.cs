/*
 * Sets up the free-spin starter pop-out from the current slot state. It reads free-spin state when
 * a free-spin total exists, otherwise pre-free-spin state, and resolves it into reel set count,
 * row count and a wild reel activation queue. It then shows the reel set count, enables only the
 * reel object whose row count matches, and toggles that reel's wild objects from the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100FreeSpinStarterPropertiesSetter : PropertiesSetter
    {
        [SerializeField] private Text reelSetCountText;
        [SerializeField] private ReelObjectReference[] reelObjectReferences;
        
        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            // The first parameter must be the SlotDataController; the cast fails for any other
            // type.
            var slotDataController = (SlotDataController) parameter[0];
            var data = new Room7100PreFreeSpinGame.Data();

            Dictionary<string, string> dictionaryData;
            // A nonzero free-spin total means a free-spin session already exists, so its state
            // wins over the pre-free-spin state.
            if (slotDataController.GetFreeSpinDataClone.freeSpinTotalCount != 0)
            {
                dictionaryData = slotDataController.GetFreeSpinDataClone.freeSpinStateData;
            }
            else
            {
                dictionaryData = slotDataController.GetPreFreeSpinDataClone.preFreeSpinStateData;
            }
            
            data.Resolve(dictionaryData);

            reelSetCountText.text = data.reelSetCount.ToString();

            // Every reel object is hidden first so that only the one matching the resolved row
            // count stays visible.
            DeactiveAllObjectReference();
            
            var reference = GetReelObjectReference(data.totalRow);
            reference.reelObject.SetActive(true);

            // Queue entry i drives wildreelObjects[i], so the matched reference needs at least as
            // many wild objects as the queue has entries.
            for (var i = 0; i < data.wildReelActivationQueue.Length; i++)
            {
                // Only the value 1 shows a wild; any other value hides it, so {0,1,0} shows just
                // the second wild.
                if (data.wildReelActivationQueue[i] == 1)
                {
                    reference.wildreelObjects[i].SetActive(true);
                }
                else
                {
                    reference.wildreelObjects[i].SetActive(false);
                }
            }
        }
        private void DeactiveAllObjectReference()
        {
            for (var i = 0; i < reelObjectReferences.Length; i++)
            {
                reelObjectReferences[i].reelObject.SetActive(false);
            }
        }
        /// <summary>
        /// Returns the first entry whose rowCount equals the given count, or null if none matches.
        /// </summary>
        private ReelObjectReference GetReelObjectReference(int rowCount)
        {
            for (var i = 0; i < reelObjectReferences.Length; i++)
            {
                if (reelObjectReferences[i].rowCount == rowCount)
                {
                    return reelObjectReferences[i];
                }
            }

            return null;
        }

        [System.Serializable]
        public class ReelObjectReference
        {
            public int rowCount;
            public GameObject reelObject;
            public GameObject[] wildreelObjects;
        }
    }
}
