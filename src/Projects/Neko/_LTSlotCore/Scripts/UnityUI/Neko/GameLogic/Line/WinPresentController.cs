/*
 * Defines the shared shell for win presenters. An owner gives it reel-access delegates and two
 * result callbacks, then drives it through public methods, each of which forwards to one abstract
 * step that a subclass fills in. SetupActions and SetupCallbacks must run before a subclass uses
 * the protected helpers or notify methods, since these invoke the stored delegates with no null
 * check. The nested classes carry the win data in: line wins per reel set, scatter wins per reel
 * set, and single winning symbol positions. PresentWin handles the case with nothing to show
 * itself, so ExecutePresentWin is only reached when some properties list is non-empty.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class WinPresentController : MonoBehaviour {
        /// <summary>
        /// Optional; when it is unassigned, TriggerExternalEvent does nothing.
        /// </summary>
        [SerializeField]
        private GenericUnityEventTriggerHandler externalEventTriggerer;

        /// <summary>
        /// Reel-access delegates, all filled together by SetupActions and read only by the
        /// protected helpers below.
        /// </summary>
        private AcquireAllSymbolIdFunction acquireAllSymbolIdFunction;
		private SymbolPosAcquireFunction symbolPosAcquireFunction;
		private IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction;
		private SymbolObjectAcquireFunction symbolObjectAcquireFunction;
		private System.Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction;
		System.Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction;

		/// <summary>
		/// Result callbacks from SetupCallbacks. The notify methods call them directly, so
		/// notifying before SetupCallbacks throws NullReferenceException.
		/// </summary>
		private System.Action<LinePresentVariant, WinShowPropertiesSet.Properties[], WinSymbolProperties[][]> onPresentationPerformedCallback;
		private System.Action onPresentationCompletedCallback;

        /// <summary>
        /// Recorded at the start of every PresentWin call, including calls that find nothing to
        /// show.
        /// </summary>
        private LinePresentVariant currentPresentVariant;
        protected LinePresentVariant CurrentLinePresentVariant => currentPresentVariant;

        /// <summary>
        /// Groups the line wins of one reel set under its reelSetIndex.
        /// </summary>
        public class WinShowPropertiesSet
        {
            public int reelSetIndex;
            public Properties[] properties;

            public WinShowPropertiesSet(int reelSetIndex, Properties[] properties)
            {
                this.reelSetIndex = reelSetIndex;
                this.properties = properties;
            }

            public class Properties
            {
                public int lineIndex;
                public int direction;
                /// <summary>
                /// Zero acts as "unset": winSymbolIdSpecified is false when winSymbolId is 0, and
                /// windirectionSpecified is false when direction is 0.
                /// </summary>
                public bool winSymbolIdSpecified => winSymbolId != 0;
                public int winSymbolId;
                public bool windirectionSpecified => direction != 0;
                public int coinWin;
                public int winSymbolCount;
                public int[][] specificPoses;


                public Properties(int lineIndex, int direction, int winSymbolId, int coinWin, int winSymbolCount, 
                    int[][] specificPoses)
                {
                    this.lineIndex = lineIndex;
                    this.direction = direction;
                    this.winSymbolId = winSymbolId;
                    this.coinWin = coinWin;
                    this.winSymbolCount = winSymbolCount;
                    this.specificPoses = specificPoses;
                }
            }
        }

        /// <summary>
        /// Same shape as WinShowPropertiesSet but for scatter wins, which carry a list of symbol
        /// ids and a count instead of a line index.
        /// </summary>
        public class WinScatterShowPropertiesSet
        {
            public int reelSetIndex;
            public Properties[] properties;

            public WinScatterShowPropertiesSet(int reelSetIndex, Properties[] properties)
            {
                this.reelSetIndex = reelSetIndex;
                this.properties = properties;
            }

            public class Properties
            {
                public int[] symbolIds;
                public int symbolCount;
                public int coinWin;
                public int direction;
                /// <summary>
                /// As with line wins, a direction of 0 counts as unspecified.
                /// </summary>
                public bool winDirectionSpecified => direction != 0;


                public Properties(int[] symbolIds, int symbolCount, int coinWin, int direction)
                {
                    this.symbolIds = symbolIds;
                    this.symbolCount = symbolCount;
                    this.coinWin = coinWin;
                    this.direction = direction;
                }
            }
        }

		/// <summary>
		/// One winning symbol at a reel index and position index; the performed callback receives
		/// these as a jagged array alongside the line wins.
		/// </summary>
		public class WinSymbolProperties {
			public int symbolId;
			public int reelIndex;
			public int posIndex;

			public WinSymbolProperties(int symbolId, int reelIndex, int posIndex) {
				this.symbolId = symbolId;
				this.reelIndex = reelIndex;
				this.posIndex = posIndex;
			}
		}

        /// <summary>
        /// Forwards straight to the subclass and keeps nothing here, so ExecuteSetup must store
        /// whatever it needs later.
        /// </summary>
        public void Setup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, params object[] parameters)
        {
            ExecuteSetup(totalLinesCount, totalReelCounts, wildIds, parameters);
        }

        public void SetupActions(
            AcquireAllSymbolIdFunction acquireAllSymbolIdFunction,
            SymbolPosAcquireFunction symbolPosAcquireFunction,
			IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction,
            SymbolObjectAcquireFunction symbolObjectAcquireFunction,
            System.Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction,
            System.Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction)
        {
            this.acquireAllSymbolIdFunction = acquireAllSymbolIdFunction;
            this.symbolPosAcquireFunction = symbolPosAcquireFunction;
            this.isTargetedSymbolCheckingFunction = isTargetedSymbolCheckingFunction;
            this.symbolObjectAcquireFunction = symbolObjectAcquireFunction;
            this.getAllSymbolObjectsAction = getAllSymbolObjectsAction;
            this.setBackgroundSymbolStateAction = setBackgroundSymbolStateAction;
        }

        public void SetupCallbacks(
            System.Action<LinePresentVariant, WinShowPropertiesSet.Properties[], WinSymbolProperties[][]> onPresentationPerformedCallback, 
            System.Action onPresentationCompletedCallback)
        {
            this.onPresentationPerformedCallback = onPresentationPerformedCallback;
            this.onPresentationCompletedCallback = onPresentationCompletedCallback;
        }

        public void UpdateTotalReelsCount(int[] data)
        {
            ExecuteUpdateTotalReelsCount(data);
        }

        /// <summary>
        /// These helpers only invoke the delegates from SetupActions and return whatever the
        /// owner's functions return. They throw NullReferenceException if SetupActions has not been
        /// called.
        /// </summary>
        protected int[][] AcquireAllSymbolIds(int reelSetIndex)
        {
            return acquireAllSymbolIdFunction.Invoke(reelSetIndex);
        }

        protected Vector3 AcquireSymbolPos(int reelSetIndex, int xIndex, int yIndex)
        {
            return symbolPosAcquireFunction.Invoke(reelSetIndex, xIndex, yIndex);
        }

        protected List<ReelObjectSymbol> GetAllSymbolObjects(int reelSetIndex)
        {
            return getAllSymbolObjectsAction.Invoke(reelSetIndex);
        }

		protected bool IsTargetedSymbol(int symbolId, int reelSetIndex, int xIndex, int yIndex)
		{
			return isTargetedSymbolCheckingFunction.Invoke(symbolId, reelSetIndex, xIndex, yIndex);
		}

		protected ReelObjectSymbol GetSymbolObject(int reelSetIndex, int xIndex, int yIndex)
        {
            return symbolObjectAcquireFunction.Invoke(reelSetIndex, xIndex, yIndex);
        }

        protected void TriggerExternalEvent(string eventKey)
        {
			if (externalEventTriggerer != null)
			{
				externalEventTriggerer.TriggerEventWithKey(eventKey);
			}
		}

		protected void NotifyPresentationPerformed(LinePresentVariant variant, WinShowPropertiesSet.Properties[] winShowPropertieses, WinSymbolProperties[][] winSymbolPropertieses)
		{
			onPresentationPerformedCallback(variant, winShowPropertieses, winSymbolPropertieses);
		}

		protected void NotifyPresentationCompleted()
		{
			onPresentationCompletedCallback();
		}

        /// <summary>
        /// specificCount is passed through unchanged; -1 is what callers get when they give none.
        /// </summary>
        protected void SetBackgroundSymbolsState(int reelSetIndex, ReelSymbolState symbolState, int specificCount = -1)
        {
            setBackgroundSymbolStateAction(reelSetIndex, symbolState, specificCount);
        }

        #region To call subclass's virtual methods
        /// <summary>
        /// ExecutePresentWin runs when at least one set in either array has a non-empty properties
        /// list; otherwise completion is reported here. For example, line sets with 0 and 0 items
        /// plus a scatter set with 2 items still present. A null array, set or properties list
        /// makes the loops throw.
        /// </summary>
        public void PresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            currentPresentVariant = variant;

            bool winShowPropertiesSetExist = false;
            // The scan does not stop at the first hit, but the flag only ever goes from false to
            // true, so the outcome is the same.
            for (int i = 0; i < winShowPropertiesSet.Length; i++)
            {
                if (winShowPropertiesSet[i].properties.Length > 0)
                {
                    winShowPropertiesSetExist = true;
                }
            }

            for (int i = 0; i < winScatterPropertiesSet.Length; i++)
            {
                if (winScatterPropertiesSet[i].properties.Length > 0)
                {
                    winShowPropertiesSetExist = true;
                }
            }

            if (winShowPropertiesSetExist)
            {
                ExecutePresentWin(winShowPropertiesSet, winScatterPropertiesSet, variant);
            }
            else
            {
                NotifyPresentationCompleted();
            }
        }

		/// <summary>
		/// The remaining public methods are thin pass-throughs, because the Perform and Execute
		/// steps are protected and only reachable through them.
		/// </summary>
		public List<Vector2> EvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winShowPropertieses)
        {
            return PerformEvaluateHittedSymbolLocationIndex(reelSetIndex, winShowPropertieses);
        }

        public void StopPresentWin()
        {
            ExecuteStopPresentWin();
        }

		public void RegisterExecutorEvent(PresentExecutorActionIdentifier eventType, System.Action<object[]> callbackAction)
        {
            PerformRegisterExecutorEvent(eventType, callbackAction);
		}

        public WinShowPropertiesSet.Properties GetWinShowProperties(int reelSetIndex, object key)
        {
            return PeformGetWinShowProperties(reelSetIndex, key);
		}

        public int GetTotalLinesCount()
        {
            return PerformGetTotalLinesCount();
		}
        #endregion

		#region Abstract methods
		/// <summary>
		/// Each abstract step is reached only through its public wrapper above, with the arguments
		/// passed unchanged.
		/// </summary>
		protected abstract void ExecuteSetup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, params object[] parameters);
		protected abstract void ExecuteUpdateTotalReelsCount(int[] data);
		protected abstract void ExecutePresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant);
		protected abstract void ExecuteStopPresentWin();
		protected abstract List<Vector2> PerformEvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winLinePropertieses);
        protected abstract WinShowPropertiesSet.Properties PeformGetWinShowProperties(int reelSetIndex, object key);
		protected abstract void PerformRegisterExecutorEvent(PresentExecutorActionIdentifier eventType, System.Action<object[]> callbackAction);
        protected abstract int PerformGetTotalLinesCount();

        #endregion
    }
}
