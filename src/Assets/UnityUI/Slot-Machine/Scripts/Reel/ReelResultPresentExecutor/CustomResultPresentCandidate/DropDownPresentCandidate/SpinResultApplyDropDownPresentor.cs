/*
 * Fills every empty foreground cell with the spin result's symbol for that cell and slides it in
 * from the slot dropStartOffsetPosIndex positions away. Availability answers with the hit state
 * recorded on the previous call rather than the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class SpinResultApplyDropDownPresentor : DropDownPresentCandidate 
	{
		/// <summary>
		/// Slot offset added to the target cell for the start position; 0 makes the start equal the
		/// end, so symbols appear without moving.
		/// </summary>
		[SerializeField]
		private int dropStartOffsetPosIndex = 0;

		private int[][] lastHittedIndicator;
		private bool isDropDownPresentationValid;
		/// <summary>
		/// Holds the hit state found by the preceding call so it can be returned one call later.
		/// </summary>
		private bool lastPresentationValid = false;
		
		#region [ Overrided DropDownCandidate methods ]

		public override bool IsDropDownPresentationAvailable()
		{
			if (HasHittedIndex())
			{
				lastHittedIndicator = reelController.ResultData[0].hitStatus;
				isDropDownPresentationValid = true;
			}
			else
			{
				isDropDownPresentationValid = false;
			}
			// Example: the first call after a hit returns false and stores true; the next call
			// returns true even if that result has no hits.
			bool returnedPresentationValid = lastPresentationValid;

			lastPresentationValid = isDropDownPresentationValid;

			return returnedPresentationValid;
		} 

		public override List<DropDownCandidate> ConstructDropDownCandidates()
		{
			List<DropDownCandidate> dropDownCandidates = new List<DropDownCandidate>();
			for (int reelIndex = 0; reelIndex < reelObjects.Length; reelIndex++)
			{
				for (int symbolPosIndex = 0; symbolPosIndex < reelObjects[0].MaxSymbolDisplay; symbolPosIndex++)
				{
					// Only cells with no symbol object get a candidate, and each such cell always
					// yields one.
					if(reelObjects[reelIndex].GetSymbolObject(symbolPosIndex) == null)
					{
						dropDownCandidates.Add(ApplySuitableDropSymbol(reelIndex,symbolPosIndex));
					}
				}
			}
			return dropDownCandidates;
		}

		#endregion

		private DropDownCandidate ApplySuitableDropSymbol(int reelIndex, int symbolPosIndex)
		{
			// The symbol is placed at its start position right away so that, in staggered mode,
			// reels that drop later wait there instead of showing at the final slot.
			ReelObjectSymbol targetSymbol = reelObjects[reelIndex].ReplaceForegroundSymbol(reelController.ResultData[0].symbolIds[reelIndex][symbolPosIndex], symbolPosIndex, new Vector2Int(reelIndex, symbolPosIndex));
			targetSymbol.transform.localPosition = reelObjects[reelIndex].GetSlotIndexPos(symbolPosIndex + dropStartOffsetPosIndex);
			return new DropDownCandidate(targetSymbol, reelObjects[reelIndex].GetSlotIndexPos(symbolPosIndex + dropStartOffsetPosIndex), reelObjects[reelIndex].GetSlotIndexPos(symbolPosIndex));
		}
	}
}
