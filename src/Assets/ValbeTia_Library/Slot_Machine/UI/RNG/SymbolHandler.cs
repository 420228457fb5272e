/*
 * Keeps the reel's symbol prefabs and finds them by Id. Setup must run before any lookup, because
 * searching a null array throws NullReferenceException.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [System.Serializable]
    public class SymbolHandler
    {
        private ReelObjectSymbol[] symbolReferences;

        public void Setup(ReelObjectSymbol[] symbolReferences)
        {
            this.symbolReferences = symbolReferences;
        }

        public ReelObjectSymbol[] GetSymbolReferences(int[] ids)
        {
            // Slots for ids with no matching reference stay null, so the result always has the
            // same length and order as ids.
            ReelObjectSymbol[] result = new ReelObjectSymbol[ids.Length];

            for (int i = 0; i < ids.Length; i++)
            {
                ReelObjectSymbol target = GetSymbolReference(ids[i]);

                if (target != null)
                {
                    result[i] = target;
                }
            }

            return result;
        }

        public ReelObjectSymbol GetSymbolReference(int id)
        {
            // A linear search where the first reference with a matching Id wins, so later
            // duplicates are never returned.
            for (int i = 0; i < symbolReferences.Length; i++)
            {
                if (symbolReferences[i].Id == id)
                {
                    return symbolReferences[i];
                }
            }

            return null;
        }
    }
}
