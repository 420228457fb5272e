/*
 * Plays a symbol-hit sound for configured symbols when a reel finishes stopping. Awake fills in
 * missing references from the scene and subscribes to every reel's stop-matured callback, which
 * then passes in that reel's generated symbols. Each symbol whose id appears in the inspector list
 * triggers the matching audio key with a one-based column suffix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class ReelBindSymbolRevealSoundHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelController reelController;
        [SerializeField]
        private SlotMachineAudioController audioController;

        [SerializeField]
        private List<SymbolProperties> symbolPropertieses;

        private List<int> triggeredSymbolIds;

        private void Awake()
        {
            // Inspector references take priority; only unassigned ones are searched for in the
            // scene, so a ReelController must already exist by Awake.
            if (audioController == null)
                audioController = FindObjectOfType<SlotMachineAudioController>();
            if (reelController == null)
                reelController = FindObjectOfType<ReelController>();

            for (int i = 0; i < reelController.GetReelObjects().Length; i++)
            {
                reelController.GetReelObjects()[i].reelStopMaturedCallback += ReelStopMatured;
            }

            triggeredSymbolIds = new List<int>();
        }

        private void ReelStopMatured(List<ReelObjectSymbol> generatedSymbols)
        {
            triggeredSymbolIds.Clear();
            for (int i = 0; i < generatedSymbols.Count; i++)
            {
                var targetSymbolId = generatedSymbols[i].Id;
                if (!triggeredSymbolIds.Contains(targetSymbolId) && HasSymbolProperties(targetSymbolId))
                {
                    // The key is the entry's audioKey plus a one-based ResultIndex.x, so audioKey
                    // "hit" at x 2 gives "hit_3"; with duplicate ids, the first matching entry is
                    // used.
                    audioController.PlayAudio(AudioEntity.SymbolHit, symbolPropertieses.Find(x => x.targetId == generatedSymbols[i].Id).audioKey + "_" + (generatedSymbols[i].ResultIndex.x + 1), 1, false, false);
                }
            }
        }
        /// <summary>
        /// Linear scan of the configured list that stops at the first match; it returns false when
        /// the list is empty.
        /// </summary>
        private bool HasSymbolProperties(int targetId)
        {
            for (int i = 0; i < symbolPropertieses.Count; i++)
            {
                if (symbolPropertieses[i].targetId == targetId)
                    return true;
            }
            return false;
        }

        [Serializable]
        public class SymbolProperties
        {
            public int targetId;
            public string audioKey;
        }
    }
}
