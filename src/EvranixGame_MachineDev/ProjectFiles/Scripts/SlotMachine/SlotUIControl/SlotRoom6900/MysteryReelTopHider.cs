/*
 * Watches one reel's foreground symbol updates. When the background slot just past the last
 * updated symbol holds the mystery id, it replaces that slot with symbol 101 in spinning state.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class MysteryReelTopHider : MonoBehaviour
    {
        [SerializeField]
        private ReelObject reelObject;

        [SerializeField]
        private int mysterySymbolId = 2;

        private void Awake()
        {
            reelObject.foregroundSymbolsAppliedCallback += DoMysterySymbolReplacementChecking;
        }

        private void DoMysterySymbolReplacementChecking(List<ReelObjectSymbol> symbolList)
        {
            // The check looks one slot beyond the last symbol in the list. A lookup result of -1
            // becomes 0 here and ends the check below.
            int backgroundSymbolIndex = reelObject.GetSymbolBackgroundPosIndex(symbolList[symbolList.Count - 1]) + 1;

            if (backgroundSymbolIndex == 0)
            {
                return;
            }

            if (backgroundSymbolIndex >= reelObject.GetBackgroundSymbolObjectsCount())
            {
                return;
            }

            if (reelObject.GetBackgroundSymbolObject(backgroundSymbolIndex).Id != mysterySymbolId)
            {
                return;
            }

            reelObject.GenerateSymbol(101, backgroundSymbolIndex, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Spining);
        }
    }
}
