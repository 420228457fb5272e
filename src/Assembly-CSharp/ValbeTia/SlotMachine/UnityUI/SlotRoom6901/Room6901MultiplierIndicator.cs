/*
 * Shows the spin multiplier as a row of highlightable nodes in normal play and as text in free
 * spins, reading values from the SlotDataController captured by ResolveResult or LoggedIn. In
 * normal layout currentHighlightedIndex tracks the lit node: a spin request during a respin
 * advances it one step unless a PickEven feature is current or last, a spin with no respin resets
 * to node 0, and showing win lines plays the win event on the lit node. Switching to free spin
 * layout swaps the indicator objects and writes the multiplier as text. InitIndicatorPresentation
 * reads lastSDC, so a result or login must arrive first.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901
{
    public class Room6901MultiplierIndicator: MonoBehaviour
    {
        [SerializeField] 
        private string highlightKey = "Highlight";
        [SerializeField]
        private string unHighlightKey = "UnHighlight";
        [SerializeField]
        private string resetKey = "Reset";
        [SerializeField]
        private string winKey = "Win";

        [SerializeField] 
        private GenericUnityEventTriggerHandler[] nodes;
        
        [SerializeField]
        private UnityEngine.GameObject normalSpinIndicatorObject;

        [SerializeField]
        private UnityEngine.GameObject freeSpinIndicatorObject;
        [SerializeField]
        private UnityEngine.Transform freeSpinMultiplierLocationTransform;
        [SerializeField]
        private GenericUnityEventTriggerHandler freeSpinNode;

        [SerializeField]
        private ImageTextHandler freeSpinImageTextHandler;
        
        /// <summary>
        /// Null until ResolveResult or LoggedIn runs; they read it from parameter[0] and
        /// parameter[2] respectively.
        /// </summary>
        private SlotDataController lastSDC;
        private bool freeSpinMode;

        /// <summary>
        /// -1 means no node is lit; otherwise an index into nodes.
        /// </summary>
        private int currentHighlightedIndex = -1;
        
        /// <summary>
        /// The first Reset call only clears this flag and changes no node.
        /// </summary>
        private bool skipFirstReset = true;

        private void Awake()
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].TriggerEventWithKey("Init");
            }
        }
        
        public void ResolveResult(System.Object[] parameter)
        {
            lastSDC = (SlotDataController) parameter[0];
        }

        public void LoggedIn(System.Object[] parameter)
        {
            lastSDC = (SlotDataController) parameter[2];
        }
        
        public void InitIndicatorPresentation()
        {
            InitIndicator(lastSDC.LastMultiplier);
        }

        public void ReceiveChangeLayout(System.Object[] parameter)
        {
            SlotMachineController.MainLayoutHandler.Layout current =
                (SlotMachineController.MainLayoutHandler.Layout) parameter[0];

            if (current == SlotMachineController.MainLayoutHandler.Layout.Normal)
            {
                freeSpinIndicatorObject.SetActive(false);
                normalSpinIndicatorObject.SetActive(true);
                // Runs while freeSpinMode may still be true; Reset does not read it.
                Reset();
                freeSpinMode = false;
            }
            else if(current == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                freeSpinIndicatorObject.SetActive(true);
                normalSpinIndicatorObject.SetActive(false);
                // A zero Multiplier falls back to LastMultiplier.
                int toSetMultiplier = lastSDC.Multiplier;
                if (toSetMultiplier == 0)
                {
                    toSetMultiplier = lastSDC.LastMultiplier;
                }
                freeSpinImageTextHandler.SetText(toSetMultiplier.ToString());
                freeSpinMode = true;
            }
        }

        public void OnSpinRequested()
        {
            if (freeSpinMode)
            {
                return;
            }
            
            // With no controller or no pending respin, the row returns to node 0.
            if (lastSDC == null || lastSDC.GetRespinDataClone.nextRespin == 0)
            {
                Reset();
                return;
            }
            
            // Advances only when neither the current nor the last sub-feature is PickEven.
            if (lastSDC.GetSubFeatureDataClone.featureType != (int)ReelResultData.SubFeatureType.PickEven
                && lastSDC.GetSubFeatureDataClone.lastFeatureType != (int)ReelResultData.SubFeatureType.PickEven)
            {
                IncreaseIndicator();
            }
        }

        public void OnShowWinLine()
        {
            if (freeSpinMode)
            {
                // Free spins send the literal "Highlight" to freeSpinNode, not the configured
                // highlightKey.
                freeSpinNode.TriggerEventWithKey("Highlight"); 
                return;
            }
            
            if (currentHighlightedIndex != -1)
            {
                nodes[currentHighlightedIndex].TriggerEvent(winKey);
            }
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
            
            // Already on node 0: nothing to do. From node 3, nodes 1 to 3 get the reset event and
            // node 0 is highlighted; from -1 only node 0 is highlighted.
            if (currentHighlightedIndex == 0)
            {
                return;
            }
            
            if (currentHighlightedIndex != -1)
            {
                for (int i = 1; i <= currentHighlightedIndex; i++)
                {
                    nodes[i].TriggerEvent(resetKey);
                }             
            }
            
            currentHighlightedIndex = 0;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }

        private void IncreaseIndicator()
        {
            // With four nodes and node 1 lit, node 1 is unhighlighted and node 2 lit; on the last
            // node nothing changes, and from -1 node 0 is lit with no unhighlight.
            int toBeHighlighted = currentHighlightedIndex + 1;
            
            if (toBeHighlighted >= nodes.Length)
            {
                return;
            }
            
            if (currentHighlightedIndex != -1 && toBeHighlighted != currentHighlightedIndex)
            {
                nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
            }
            
            nodes[toBeHighlighted].TriggerEvent(highlightKey);
            currentHighlightedIndex = toBeHighlighted;
        }

        private void InitIndicator(int targetMultiplier)
        {
            // Multiplier n lights node n-1, so multiplier 3 lights node 2; zero or a value past
            // the last node changes nothing.
            if (targetMultiplier == 0 || (targetMultiplier - 1) >= nodes.Length)
            {
                return;
            }

            currentHighlightedIndex = targetMultiplier - 1;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }
    }
}
