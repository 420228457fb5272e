/*
 * Copies a sorting order onto a SortingGroup on this object's grandparent, only when
 * numberOfLayerDifferent is 2, its default.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteBasedSymbolLayerSortingGroupBinder : MonoBehaviour
    {
        [SerializeField]
        private int numberOfLayerDifferent = 2;
        public void OnSortingOrderChanged(int targetLayer)
        {
            if(numberOfLayerDifferent == 2)
            {
                // Requires both a parent and a grandparent; without a SortingGroup there, nothing
                // changes.
                if(this.transform.parent.parent.GetComponent<SortingGroup>() != null)
                {
                    this.transform.parent.parent.GetComponent<SortingGroup>().sortingOrder = targetLayer;
                }
            }
        }
    }
}
