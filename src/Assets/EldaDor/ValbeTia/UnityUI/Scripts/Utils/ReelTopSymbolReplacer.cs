/*
 * Watches each reel for newly applied foreground symbols and, when the background symbol just past
 * the last of them has an Id listed in the table, replaces that background symbol with a
 * configured one. Awake subscribes one callback per reel, which passes the reel and its symbol
 * list to DoSymbolReplacementChecking; GetReplaceProperties maps an Id to its replacement.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ReelTopSymbolReplacer : MonoBehaviour
    {
        [SerializeField]
        private ReelController reelController;
        [SerializeField]
        private ReplaceProperties[] replacePropertieses;

        private void Awake()
        {
            if(reelController == null)
            {
                // Without an assigned controller, the first ReelController found in the scene is
                // used.
                reelController = FindObjectOfType<ReelController>();
            }


            ReelObject[] reelObjects = reelController.GetReelObjects();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                // Copied per iteration because a for-loop variable is shared by all closures;
                // capturing i would make every callback see its final value.
                int curIndex = i;
                reelObjects[i].foregroundSymbolsAppliedCallback += (x) => 
                {
                    DoSymbolReplacementChecking(reelObjects[curIndex], x);
                };
            }
        }

        private void DoSymbolReplacementChecking(ReelObject reelObject, List<ReelObjectSymbol> symbolList)
        {
            // Takes the background position of the last symbol in the list and steps one further;
            // a returned position of -1 becomes 0 and is rejected below, as is a position past the
            // end.
            int indexOfBackgroundObj = reelObject.GetSymbolBackgroundPosIndex(symbolList[symbolList.Count- 1]) + 1;

            if(indexOfBackgroundObj == 0 || indexOfBackgroundObj >= reelObject.GetBackgroundSymbolObjectsCount())
            {
                return;
            }

            ReplaceProperties properties = GetReplaceProperties(reelObject.GetBackgroundSymbolObject(indexOfBackgroundObj).Id);

            if(properties != null)
            {
                reelObject.GenerateSymbol(properties.destinatedSymbolId, indexOfBackgroundObj, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Spining, -1);
            }
        }

        private ReplaceProperties GetReplaceProperties(int evaluateId)
        {
            // The first entry with the matching target Id wins; null means no replacement.
            for(int i = 0; i < replacePropertieses.Length; i++)
            {
                if (replacePropertieses[i].targetSymbolId == evaluateId)
                {
                    return replacePropertieses[i];
                }
            }

            return null;
        }

        [System.Serializable]
        public class ReplaceProperties
        {
            public int targetSymbolId;
            public int destinatedSymbolId;
        }
    }
}
