/*
 * Adapts the base win-present controller to ways wins by handing the display work to one
 * WaysLinePresentExecutor. Setup passes this controller to the executor. The executor then calls
 * back through the internal methods to reach reel symbols and to report that a presentation was
 * performed or completed. Line-based queries get null or nothing, and only the stored total line
 * count is a real answer.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class WaysLineController : WinPresentController {
        [SerializeField]
        private WaysLinePresentExecutor linePresentExecutor;
		
		private int totalLinesCount;

		protected override void ExecuteSetup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, params object[] parameters)
		{
            // Stored before the null check, so GetTotalLinesCount still answers when the executor
            // is missing.
            this.totalLinesCount = totalLinesCount;

            if (linePresentExecutor == null)
            {
                Debug.LogError("Line Present Executor is null on WaysLineController!");
                return;
            }

			linePresentExecutor.Setup(this);
		}

		protected override void ExecuteUpdateTotalReelsCount(int[] data)
		{
            // Do nothing.
		}

        protected override void ExecutePresentWin(WinPresentController.WinShowPropertiesSet[] winShowPropertiesSet, WinPresentController.WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            // Only index 0 of each array is read, so entries for other reel sets are not passed
            // on. If both first lists are empty, completion is reported at once without touching
            // the executor.
            if (winShowPropertiesSet[0].properties.Length == 0 && winScatterPropertiesSet[0].properties.Length == 0)
            {
                OnExecutorPresentationCompleted();
                return;
            }

            linePresentExecutor.ShowWinWays(winShowPropertiesSet[0].properties, winScatterPropertiesSet[0].properties, variant);
        }

		protected override void ExecuteStopPresentWin()
        {
            // Completion is signalled here on every stop, after the executor has been told to
            // stop.
            linePresentExecutor.StopShowWin();
            OnExecutorPresentationCompleted();
		}

		#region For Sub-Executors of WaysLinePresentExecutor
		/// <summary>
		/// Returns one symbol object per requested (x, y), in the same order as the input. It uses
		/// the reel-access delegates the base class received from SetupActions.
		/// </summary>
		internal List<ReelObjectSymbol> GetInvolvedSymbolObjects(int reelSetIndex, List<Vector2Int> targetedPosIndexes)
        {
            List<ReelObjectSymbol> symbolOjbects = new List<ReelObjectSymbol>();
            for (int i = 0; i < targetedPosIndexes.Count; i++)
            {
                symbolOjbects.Add(GetSymbolObject(reelSetIndex, targetedPosIndexes[i].x, targetedPosIndexes[i].y));
            }

            return symbolOjbects;
        }

        internal List<ReelObjectSymbol> RequestGetAllSymbolObjects(int reelSetIndex)
        {
            return GetAllSymbolObjects(reelSetIndex);
        }

        internal void OnExecutorPresentationCompleted()
        {
            NotifyPresentationCompleted();
        }

        internal void OnPresentationPerformed(LinePresentVariant variant, WinPresentController.WinShowPropertiesSet.Properties[] winShowPropertieses, WinPresentController.WinSymbolProperties[][] winSymbolPropertieses)
        {
            NotifyPresentationPerformed(variant, winShowPropertieses, winSymbolPropertieses);
        }
        #endregion

        #region WinPresentController method
        /// <summary>
        /// These overrides give callers of EvaluateHittedSymbolLocationIndex and
        /// GetWinShowProperties null from this controller, and registered executor events are
        /// dropped.
        /// </summary>
        protected override List<Vector2> PerformEvaluateHittedSymbolLocationIndex(int reelSetIndex, WinPresentController.WinShowPropertiesSet.Properties[] winLinePropertieses)
        {
            return null;
        }

        protected override WinPresentController.WinShowPropertiesSet.Properties PeformGetWinShowProperties(int reelSetIndex, object key)
        {
            return null;
        }

        protected override void PerformRegisterExecutorEvent(PresentExecutorActionIdentifier eventType, System.Action<object[]> callbackAction)
        {
            return;
        }

        protected override int PerformGetTotalLinesCount()
        {
            return this.totalLinesCount;
        }
        #endregion
    }
}
