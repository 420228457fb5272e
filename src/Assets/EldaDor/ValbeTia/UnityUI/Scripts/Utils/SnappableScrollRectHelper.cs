/*
 * Bridges a SnappableScrollRect to Unity events: each content assignment is reported through
 * onSnapped, and index requests coming the other way are passed on for snapping.
 */
using UnityEngine;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SnappableScrollRectHelper : MonoBehaviour
    {
        [SerializeField]
        private SnappableScrollRect component;
        [SerializeField]
        private IntEvent onSnapped;

        private bool overflowBlock;

        private void Awake()
        {
            component.SetupCallBacks(OnContentAssigned);
        }

        private void OnContentAssigned(int targetIndex)
        {
            // Arms a one-shot block so the next OverflowPreventionSetContentIndex call is
            // swallowed, which keeps an index echoed back after a snap from triggering another
            // snap.
            overflowBlock = true;

            if(this.onSnapped != null)
            {
                this.onSnapped.Invoke(targetIndex);
            }
        }

        public void OverflowPreventionSetContentIndex(int targetIndex)
        {
            // Consumes the block, so only one call is skipped per assignment.
            if (overflowBlock)
            {
                overflowBlock = false;
                return;
            }

            component.SnapContentHolderByPosIndex(targetIndex);
        }
    }
}
