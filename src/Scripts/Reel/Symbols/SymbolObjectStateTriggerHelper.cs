/*
 * Applies one inspector-chosen ReelSymbolState to a single reel symbol, or to each symbol in an
 * array, by calling TriggerState.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    public class SymbolObjectStateTriggerHelper : MonoBehaviour {
        [SerializeField] private ReelSymbolState targetState;
        public void Execute(ReelObjectSymbol symbolObject) {
            symbolObject.TriggerState(targetState);
        }
        public void Execute(ReelObjectSymbol[] symbolObjects) {
            for (int i = 0; i < symbolObjects.Length; i++) {
                symbolObjects[i].TriggerState(targetState);
            }
        }
    }
}
