/*
 * Drives a row of multiplier nodes during normal spins and a single text multiplier during free
 * spins. Event handlers keep the latest SlotDataController. Login highlights the node for the
 * stored multiplier, and each spin request during respins moves the highlight one node forward. A
 * normal-layout change, or a spin without a pending respin, resets it to the first node. Entering
 * the free spin layout swaps the displayed indicator and shows the current multiplier as text, and
 * win-line display plays the effect of the active node or the free spin node.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class Room6900MultiplierIndicator : MonoBehaviour
    {
        [SerializeField]
        private GenericUnityEventTriggerHandler[] nodes;

        [SerializeField]
        private string highlightKey = "Highlight";

        [SerializeField]
        private string unHighlightKey = "UnHighlight";

        [SerializeField]
        private string activateKey = "Activate";

        [SerializeField]
        private GameObject normalSpinIndicatorObject;

        [SerializeField]
        private GameObject freeSpinIndicatorObject;

        [SerializeField]
        private Transform freeSpinMultiplierLocationTransform;

        [SerializeField]
        private GenericUnityEventTriggerHandler freeSpinNode;

        [SerializeField]
        private ValbeTia.SlotMachine.UnityUI.Utils.ImageTextHandler freeSpinImageTextHandler;

        /// <summary>
        /// -1 means no node is highlighted; otherwise it indexes nodes.
        /// </summary>
        private int currentHighlightedIndex = -1;
        private bool skipFirstReset = true; // for fix issue: the first time reset auto trigger without indicator reaction.

        private SlotDataController lastSDC;
        private bool freeSpinMode;

        private void Awake()
        {
        }

        public void ResolveResult(object[] parameter)
        {
            lastSDC = (SlotDataController)parameter[0];
        }

        public void LoggedIn(object[] parameter)
        {
            // The login data sits at index 2 of the parameters, unlike ResolveResult, which reads
            // index 0.
            lastSDC = (SlotDataController)parameter[2];
            InitIndicator(lastSDC.LastMultiplier);
        }

        public void ReceiveChangeLayout(object[] parameter)
        {
            SlotMachineController.MainLayoutHandler.Layout targetLayout = (SlotMachineController.MainLayoutHandler.Layout)parameter[0];

            if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.Normal)
            {
                freeSpinIndicatorObject.SetActive(false);
                normalSpinIndicatorObject.SetActive(true);

                Reset();

                freeSpinMode = false;
            }
            else if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                freeSpinIndicatorObject.SetActive(true);
                normalSpinIndicatorObject.SetActive(false);

                int multiplier = lastSDC.Multiplier;

                // A multiplier of 0 falls back to the last multiplier.
                if (multiplier == 0)
                {
                    multiplier = lastSDC.LastMultiplier;
                }

                freeSpinImageTextHandler.SetText(multiplier.ToString());

                freeSpinMode = true;
            }
        }

        public void OnSpinRequested()
        {
            if (freeSpinMode)
            {
                return;
            }

            // With no data yet or no further respin pending, the highlight returns to the first
            // node.
            if (lastSDC == null || lastSDC.GetRespinDataClone.nextRespin == 0)
            {
                Reset();
                return;
            }

            // preventing part-2 no highlight indicator
            if (lastSDC.GetSubFeatureDataClone.featureType != 1 && lastSDC.GetSubFeatureDataClone.lastFeatureType != 1)
            {
                // Spins whose current or last feature type is 1 keep the highlight where it is.
                IncreaseIndicator();
            }
        }

        public void OnShowWinLine()
        {
            if (freeSpinMode)
            {
                freeSpinNode.TriggerEventWithKey("Highlight");
                return;
            }

            // Outside free spins, nothing plays until some node is highlighted.
            if (currentHighlightedIndex == -1)
            {
                return;
            }

            nodes[currentHighlightedIndex].TriggerEvent(activateKey);
        }

        public void RefreshFreeSpinMultiplier()
        {
            freeSpinImageTextHandler.SetText(lastSDC.Multiplier.ToString());
        }

        private void Reset()
        {
            if (skipFirstReset)
            {
                skipFirstReset = false;
                return;
            }

            // When already on the first node, nothing is fired again.
            if (currentHighlightedIndex == 0)
            {
                return;
            }

            if (currentHighlightedIndex != -1)
            {
                nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
            }

            currentHighlightedIndex = 0;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }

        private void IncreaseIndicator()
        {
            int targetIndex = currentHighlightedIndex + 1;

            // The highlight stops at the last node; with three nodes, index 2 stays highlighted.
            if (targetIndex >= nodes.Length)
            {
                return;
            }

            if (currentHighlightedIndex != -1 && targetIndex != currentHighlightedIndex)
            {
                nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
            }

            nodes[targetIndex].TriggerEvent(highlightKey);

            currentHighlightedIndex = targetIndex;
        }

        private void InitIndicator(int targetMultiplier)
        {
            // Multiplier m highlights node m - 1, so 3 selects index 2. A value of 0, or one past
            // the node count, leaves the indicator unchanged.
            if (targetMultiplier == 0 || targetMultiplier - 1 >= nodes.Length)
            {
                return;
            }

            currentHighlightedIndex = targetMultiplier - 1;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }
    }
}
