/*
 * Reorders the transforms of a reel's foreground symbols among their siblings each time the reel
 * activates its foreground or applies foreground symbols. Awake uses the serialized reel or falls
 * back to one on the same GameObject. It subscribes only if a reel is found, so without one the
 * component does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelSymbolSiblingArranger : MonoBehaviour
    {
        public enum ArrangeMethod
        {
            TopPriority,
            BottomPriority
        }

        [SerializeField]
        private ReelObject reelObject;

        [SerializeField]
        private ArrangeMethod arrangeMethod;

        private void Awake()
        {
            if (reelObject == null)
            {
                reelObject = GetComponent<ReelObject>();
            }
            if (reelObject == null)
            {
                return;
            }

            reelObject.foregroundActivatedCallback += SetSiblingIndex;
            reelObject.foregroundSymbolsAppliedCallback += SetSiblingIndex;
        }

        private void SetSiblingIndex(List<ReelObjectSymbol> symbols)
        {
            switch(arrangeMethod)
            {
                case ArrangeMethod.TopPriority:
                    TopPrioritySetSiblingIndex(symbols);
                    break;
                case ArrangeMethod.BottomPriority:
                    BottomPrioritySetSiblingIndex(symbols);
                    break;
            }
        }

        /// <summary>
        /// Each symbol is moved to the end in list order, so their order is kept and they end up
        /// after all other siblings. For example, [A, B, C] gives …, A, B, C.
        /// </summary>
        private void TopPrioritySetSiblingIndex(List<ReelObjectSymbol> symbols)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                symbols[i].GetComponent<Transform>().SetAsLastSibling();
            }
        }

        /// <summary>
        /// Each symbol is moved to the front in list order, which reverses their order. For
        /// example, [A, B, C] gives C, B, A, …, with A last among the three.
        /// </summary>
        private void BottomPrioritySetSiblingIndex(List<ReelObjectSymbol> symbols)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                symbols[i].GetComponent<Transform>().SetAsFirstSibling();
            }
        }
    }
}
