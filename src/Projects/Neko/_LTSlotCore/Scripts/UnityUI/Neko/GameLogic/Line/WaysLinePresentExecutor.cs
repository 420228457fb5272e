/*
 * Base for ways-win presenters: it holds the win data passed in through ShowWinWays and offers
 * helpers that subclasses call to find, highlight and report symbols through a WaysLineController.
 * Setup must run first, since the helpers call that controller. ShowWinWays stores the win and
 * scatter arrays and the variant before it calls the subclass's ExecutePresentation, so the
 * helpers and WinShowPropertieses already see the new data. Subclasses report each shown step with
 * NotifyPresentationPerformed and the end with NotifyPresentationCompleted.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class WaysLinePresentExecutor : MonoBehaviour {
        private WaysLineController waysController;

        private WinPresentController.WinShowPropertiesSet.Properties[] winShowPropertieses;
        public WinPresentController.WinShowPropertiesSet.Properties[] WinShowPropertieses { get => winShowPropertieses; }
        private WinPresentController.WinScatterShowPropertiesSet.Properties[] winScatterPropertieses;
        public WinPresentController.WinScatterShowPropertiesSet.Properties[] WinScatterPropertieses { get => winScatterPropertieses; }
        /// <summary>
        /// Kept so that NotifyPresentationPerformed can pass the current variant back to the
        /// controller.
        /// </summary>
        private LinePresentVariant variant;

        public void Setup(WaysLineController waysController)
        {
            this.waysController = waysController;
        }

        public void ShowWinWays(WinPresentController.WinShowPropertiesSet.Properties[] winShowPropertieses, WinPresentController.WinScatterShowPropertiesSet.Properties[] winScatterPropertieses, LinePresentVariant variant)
        {
            this.winShowPropertieses = winShowPropertieses;
            this.winScatterPropertieses = winScatterPropertieses;
            this.variant = variant;
            ExecutePresentation(winShowPropertieses, winScatterPropertieses, variant);
        }

        public void StopShowWin()
        {
            ExecuteStopPresentation();
        }

        /// <summary>
        /// 모든 심볼 오브젝트를 획득
        /// </summary>
        protected List<ReelObjectSymbol> GetAllSymbolObjects(int reelSetIndex)
        {
            return waysController.RequestGetAllSymbolObjects(reelSetIndex);
        }

        /// <summary>
        /// 타겟 포지션에 해당하는 심볼 오브젝트들을 획득
        /// </summary>
        protected List<ReelObjectSymbol> GetWinSymbolObjects(int reelSetIndex, List<int> targetPropertiesIndexes) 
        {
            List<ReelObjectSymbol> symbolOjbects = new List<ReelObjectSymbol>();

            // Each index picks one win entry, whose positions become reel/row vectors; the
            // matching symbols are appended in index order, and duplicates are not removed.
            for (int i = 0; i < targetPropertiesIndexes.Count; i++)
            {
                List<Vector2Int> targetedPosIndexes = ConvertPosesToLocationVectors(winShowPropertieses[targetPropertiesIndexes[i]].specificPoses);
                symbolOjbects.AddRange(waysController.GetInvolvedSymbolObjects(reelSetIndex, targetedPosIndexes));
            }
            
            return symbolOjbects;
        }

        protected void SetSymbolsState(List<ReelObjectSymbol> symbolObjects, ReelSymbolState targetState) 
        {
            for (int i = 0; i < symbolObjects.Count; i++)
            {
                symbolObjects[i].TriggerState(targetState, "");
            }
        }

        protected void NotifyPresentationCompleted()
        {
            waysController.OnExecutorPresentationCompleted();
        }

        protected void NotifyPresentationPerformed(List<int> involvedIndexes, List<ReelObjectSymbol> symbolObjects)
        {
            // Builds one entry per position array of each involved win, each copying the win's
            // line, direction, symbol and coin data, with that array's length as the count and the
            // full position set attached; e.g. a win whose specificPoses holds arrays of length 3
            // and 4 yields two entries with counts 3 and 4.
            var propertiesList = new List<WinPresentController.WinShowPropertiesSet.Properties>();
            for (int i = 0; i < involvedIndexes.Count; i++)
            {
                var betterData = winShowPropertieses[involvedIndexes[i]];
                for (int j = 0; j < betterData.specificPoses.Length; j++) 
                {
                    propertiesList.Add(new WinPresentController.WinShowPropertiesSet.Properties(
                        betterData.lineIndex,
                        betterData.direction,
                        betterData.winSymbolId,
                        betterData.coinWin,
                        betterData.specificPoses[j].Length,
                        betterData.specificPoses));
                } 
            }

			// The symbol data is a jagged array with a single row at slot 0, holding one entry per
			// given symbol with its id and its result index components cast to int.
			var symbolPropertiesSet = new WinPresentController.WinSymbolProperties[1][];
            symbolPropertiesSet[0] = new WinPresentController.WinSymbolProperties[symbolObjects.Count];
			for (int i = 0; i < symbolPropertiesSet[0].Length; i++) {
                var symbolObject = symbolObjects[i];
				symbolPropertiesSet[0][i] = new WinPresentController.WinSymbolProperties(symbolObject.Id, (int)symbolObject.ResultIndex.x, (int)symbolObject.ResultIndex.y);
			}

			waysController.OnPresentationPerformed(variant, propertiesList.ToArray(), symbolPropertiesSet);
        }

        /// <summary>
        /// Turns each position array into vectors whose x is the element's position in the array
        /// and whose y is its value, so poses [[1,0,2]] gives (0,1), (1,0), (2,2); a null input
        /// returns null instead of an empty list.
        /// </summary>
        private List<Vector2Int> ConvertPosesToLocationVectors(int[][] poses) 
        {
            if (poses == null)
            {
                return null;
            }

			List<Vector2Int> targetedPosIndexes = new List<Vector2Int>();
			for (int i = 0; i < poses.Length; i++)
			{
				for (int j = 0; j < poses[i].Length; j++)
				{
					targetedPosIndexes.Add(new Vector2Int(j, poses[i][j]));
				}
			}

            return targetedPosIndexes;
        }
        #region Abstract methods
        /// <summary>
        /// Called by ShowWinWays after the data fields are set; implementations start the
        /// presentation for the given variant.
        /// </summary>
        protected abstract void ExecutePresentation(WinPresentController.WinShowPropertiesSet.Properties[] winShowPropertieses, WinPresentController.WinScatterShowPropertiesSet.Properties[] winScatterPropertieses, LinePresentVariant variant);
        /// <summary>
        /// Called by StopShowWin; implementations end any presentation in progress.
        /// </summary>
        protected abstract void ExecuteStopPresentation();
        #endregion
    }
}
