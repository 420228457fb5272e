/*
 * Declares only a nested type that pairs a symbol id with its sprite; the generator has no
 * behavior of its own.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PayTable {
    public class DynamicPayGenerator : MonoBehaviour {
        #region "Subclasses"

        public class SymbolInfo {
            public int id;
            public Sprite image;
        }
        #endregion
    }
}
