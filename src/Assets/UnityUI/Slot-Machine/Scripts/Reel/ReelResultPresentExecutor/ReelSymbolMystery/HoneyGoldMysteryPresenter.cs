/*
 * Detects spin results containing mystery symbols whose id starts with RelevantSymbol, collects
 * the matching reel symbols in a stack, and reveals them when the reel reaches the Stopped state.
 * ExecuteResult sets bShouldPresent from the result grid. ExecuteStateChange then either runs
 * ForceComplete, which fires "RevealObject" on each stacked symbol and waits PauseDurationInSec,
 * or completes at once. OnPlayerLogin scans the symbols already on the reels and reveals matches
 * with "SkipMystery" instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
	public class HoneyGoldMysteryPresenter : ReelResultPresentExecutor
	{
		public float PauseDurationInSec = 1.0f;
		public string RelevantSymbol = "800";

		private bool bPressedSkip;
		public bool bShouldPresent = false;

		private Stack<ReelObjectSymbol> m_MysterySymbols = new Stack<ReelObjectSymbol>();

		#region [ ReelResultPresentExecutor's Implementation ] 
		protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
		{
			blockSkip = false;
		}

		protected override void ExecutePostLoginExecution(Reel.ReelResultData.ReelData resultdata)
		{
			
		}

		protected override void ExecuteResult(ResultPresentProperties presentProperties)
		{
			// Clearing here drops symbols stacked for an earlier result.
			m_MysterySymbols.Clear();
			bShouldPresent = false;

			int[][] symbolIDs = presentProperties.resultData[0].symbolIds;

			int yIndex = -1;
			foreach (var outerArray in symbolIDs)
			{
				yIndex++;
				int xIndex = -1;
				foreach (var ID in outerArray)
				{
					xIndex++;
					string IDString = ID.ToString();
					// Ids are matched on their first three digits, so 80012 gives "800" and
					// matches, while a two-digit id such as 80 is skipped.
					if (IDString.Length >= 3)
					{
						string freezeSubID = IDString.Substring(0, 3);
						// Once set, the |= keeps the flag true, and the break only leaves the
						// current row.
						bShouldPresent |= freezeSubID == RelevantSymbol;
						if (bShouldPresent)
							break;
					}
				}
			}
		}

		protected override bool IsPresentationValid()
		{
			return bShouldPresent;
		}

		protected override void ExecuteStateChange(ExecutorState targetState)
		{
			if(bShouldPresent)
			{
				StartCoroutine(ForceComplete(targetState));
			}
			else
			{
				StateExecuteCompleted(targetState);
			}
		}

		protected override void ExecuteSkip()
		{
			bPressedSkip = true;
		}

		protected override ExecutorState[] GetInvolvedStates()
		{
			return new ExecutorState[] { ExecutorState.Stopped };
		}

		private void RevealAllStackedSymbol()
		{
			// Pops and fires one symbol per call, recursing until the stack is empty; a null entry
			// stops it with the rest left stacked.
			if (m_MysterySymbols.Count <= 0)
				return;

			ReelObjectSymbol SymObj = m_MysterySymbols.Pop();
			
			if (SymObj == null)
				return;

			SymObj.FireEvent("RevealObject");

			RevealAllStackedSymbol();
		}

		public IEnumerator ForceComplete(ExecutorState targetState)
		{
			RevealAllStackedSymbol();
			// The reveal events fire at once, and completion of the Stopped state is reported only
			// after this pause.
			yield return new WaitForSeconds(PauseDurationInSec);

			StateExecuteCompleted(targetState);
		}
		#endregion


		public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
		{
			if (targetSymbolObj.Id.ToString().Length < 3)
				return;
			if (targetSymbolObj.Id.ToString().Substring(0, 3) == RelevantSymbol)
			{
				// Symbols pushed here are revealed in ForceComplete, last generated first.
				m_MysterySymbols.Push(targetSymbolObj);
			}
		}

		public void OnPlayerLogin()
		{
			ReelObjectSymbol[] SymbolObjects = reelController.GetSymbolObjects().ToArray();
			foreach (ReelObjectSymbol SymbolObject in SymbolObjects)
			{
				if (SymbolObject.Id.ToString().Length >= 3)
				{
					if (SymbolObject.Id.ToString().Substring(0, 3) == RelevantSymbol)
					{
						bShouldPresent = true;
						m_MysterySymbols.Push(SymbolObject);
					}
				}
			}

			RevealAllStackedSymbolWithoutAnimation();
		}

		private void RevealAllStackedSymbolWithoutAnimation()
		{
			if (m_MysterySymbols.Count <= 0)
				return;

			ReelObjectSymbol SymObj = m_MysterySymbols.Pop();
			if (SymObj == null)
				return;

			SymObj.FireEvent("SkipMystery");

			RevealAllStackedSymbolWithoutAnimation();
		}
	}
}
