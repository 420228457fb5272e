/*
 * Reconfigures reels, pay lines and the paytable indicator whenever the main layout switches
 * between base play and free spins. For free spins it resolves free-spin state, or pre-free-spin
 * state as a fallback, and picks the serialized reel arrangement matching that reel set count and
 * row count. It swaps that arrangement's reel controllers into the flow handler and applies sticky
 * wilds to the activated reels. For base play it hides every free-spin arrangement, clears its
 * sticky wilds and restores the base controllers and indicator. Both paths then pick line
 * properties by row count, and free spins also refresh the bet amount.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100LayoutSwitcher : MonoBehaviour
    {
        [SerializeField] private Room7100ReelResultMutator reelMutator;
        [SerializeField] private SlotMachineController coreController;
        [SerializeField] private ReelFlowHandler reelFlowHandler;
        [SerializeField] private LineController lineController;
        [SerializeField] private ReelController[] baseSpinReelControllers;
        [SerializeField] private ReelControllerProperties[] reelControllerProperties;

        [Header("Layout custom propertieas")]
        [SerializeField] private LineController.LinePropertiesHandler.LineProperties[] fourRowLinePresentProperties;
        [SerializeField] private LineController.LinePropertiesHandler.LineProperties[] threeRowLinePresentProperties;

        [Header("Paytable")] 
        [SerializeField] private PaytableController paytableController;
        [SerializeField] private PaytableLineIndicator PaytableLineIndicator;

        /// <summary>
        /// Makes the first OnLayoutSwitched call a no-op; it is cleared there, so every later call
        /// is processed.
        /// </summary>
        private bool skipFirst = true;
        
        private void Awake()
        {
            // Falls back to a controller on the same GameObject when none is assigned in the
            // inspector.
            if (coreController == null)
            {
                coreController = GetComponent<SlotMachineController>();
            }
        }

        public void OnLayoutSwitched(object[] parameters)
        {
            if (skipFirst)
            {
                skipFirst = false;
                return; 
            }
            var layout = (SlotMachineController.MainLayoutHandler.Layout) parameters[0];
            // These defaults describe the base layout: one reel set of four rows.
            var reelSetCount = 1;
            var rowCount = 4;
            if (layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                reelMutator.SetFreeSpinMode(true);
                var data = coreController.SlotDataHandler.GetFreeSpinDataClone;
                var freeSpinData = new Room7100PreFreeSpinGame.Data();
            
                // Free-spin state is used only when it is present, non-empty and has a nonzero
                // total; otherwise pre-free-spin state supplies the values.
                if (data != null && data.freeSpinStateData != null && data.freeSpinStateData.Count != 0 && data.freeSpinTotalCount != 0)
                {
                    freeSpinData.Resolve(data.freeSpinStateData);
                }
                else
                {
                    freeSpinData.Resolve(coreController.SlotDataHandler.GetPreFreeSpinDataClone.preFreeSpinStateData);
                }

                reelSetCount = freeSpinData.reelSetCount;
                rowCount = freeSpinData.totalRow;

                var properties = GetProperties(reelSetCount, rowCount);
                // With no matching arrangement the method stops here, after free-spin mode is
                // already set but before lines or bet amount change.
                if (properties == null)
                {
                    return;
                }

                properties.reelHolder.SetActive(true);
                reelFlowHandler.ReplaceReelControllers(properties.reelControllers, null);
                // The foreground refresh follows the controller swap, the same order the base
                // branch uses.
                reelFlowHandler.RefreshSetupForegroundSymbols(true, null);
                ApplyStickyWilds(properties.reelHolder, freeSpinData.GetActivatedWildReelIndexes());
                // Free spins run without a payline indicator; the base branch puts the serialized
                // one back.
                paytableController.PayLineIndicator = null;
            }
            else
            {
                reelMutator.SetFreeSpinMode(false);

                rowCount = 4;
                // All free-spin arrangements are hidden and cleared, not just the one last used.
                for (var i = 0; i < reelControllerProperties.Length; i++)
                {
                    reelControllerProperties[i].reelHolder.SetActive(false);
                    RemoveStickyWilds(reelControllerProperties[i].reelHolder);
                }
                
                reelFlowHandler.ReplaceReelControllers(baseSpinReelControllers, null);
                reelFlowHandler.RefreshSetupForegroundSymbols(true, null);

                paytableController.PayLineIndicator = PaytableLineIndicator;
            }
            
            // A row count of 4 uses the four-row line set and sets TotalLines to its length; any
            // other count, such as 3, uses the three-row set and leaves TotalLines as it was.
            if (rowCount == 4)
            {
                lineController.ReplaceLineProperties(fourRowLinePresentProperties);
                coreController.SlotDataHandler.TotalLines = fourRowLinePresentProperties.Length;
            } 
            else
            {
                lineController.ReplaceLineProperties(threeRowLinePresentProperties);
            }

            // The bet amount is refreshed only in free spins, after the line set has been
            // replaced.
            if (layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                coreController.RefreshFreeSpinBetAmount();
            }
        }
        /// <summary>
        /// Returns the first entry matching both values, such as reelSetCount 2 and rowCount 3, or
        /// null if none does.
        /// </summary>
        private ReelControllerProperties GetProperties(int reelSetCount, int rowCount)
        {
            for (var i = 0; i < reelControllerProperties.Length; i++)
            {
                if (reelControllerProperties[i].reelSetCount == reelSetCount && reelControllerProperties[i].rowCount == rowCount)
                {
                    return reelControllerProperties[i];
                }
            }

            return null;
        }

        private void ApplyStickyWilds(GameObject reelHolder, int[] reelIndexes)
        {
            // Passing true also finds presenters on inactive children, so wilds apply even on
            // objects not yet shown.
            var manualStickyWildPresenters = reelHolder.GetComponentsInChildren<ManualVerticalStickyWildReelPresenter>(true);
            foreach (var manualStickyWildPresenter in manualStickyWildPresenters)
            {
                manualStickyWildPresenter.StickWild(reelIndexes);
            }
        }

        private void RemoveStickyWilds(GameObject reelHolder)
        {
            var manualStickyWildPresenters = reelHolder.GetComponentsInChildren<ManualVerticalStickyWildReelPresenter>(true);
            foreach (var manualStickyWildPresenter in manualStickyWildPresenters)
            {
                manualStickyWildPresenter.ClearItems();
            }
        }


        [System.Serializable]
        public class ReelControllerProperties
        {
            public int reelSetCount;
            public int rowCount;
            public GameObject reelHolder;
            public ReelController[] reelControllers;
            
        }
    }
}
