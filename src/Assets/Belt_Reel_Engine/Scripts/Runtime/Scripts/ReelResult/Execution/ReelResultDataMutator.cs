/*
 * Abstract component that subclasses implement to transform reel result data and grid location
 * indices one way and back, and to convert per-reel counts through the reverse step.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    [Serializable]
    public abstract class ReelResultDataMutator : MonoBehaviour {
        public abstract ReelResultData MutateReelData(ReelResultData originalData);
        public abstract ReelResultData UnMutateReelData(ReelResultData mutatedData);
        public abstract Vector2Int MutateLocationIndex(Vector2Int originalLocation);
        public abstract Vector2Int UnMutateLocationIndex(Vector2Int mutatedLocation);
        public abstract int[] UnMutateReelCounts(int[] reelCounts);
    }
}
