/*
 * Closes the gaps left by hit symbols in each reel. A cell is refilled when it, or any cell with a
 * lower index on its reel, is hit. It takes the first unhit, unclaimed symbol at the same or a
 * higher index, which is moved to that cell and animated from its old slot to the new one. Cells
 * that find no source are cleared. occupiedSymbolIndexes keeps each source symbol from being used
 * twice in one build.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class PostHitDropDownPresentor : DropDownPresentCandidate 
	{

		/// <summary>
		/// Source cells already claimed during the current ConstructDropDownCandidates call; it is
		/// recreated at the start of each call.
		/// </summary>
		private List<Vector2> occupiedSymbolIndexes;
		private int[][] hittedIndicator;

		#region [ Overrided DropDownCandidate methods ]
		public override bool IsDropDownPresentationAvailable()
		{
			if (HasHittedIndex())
			{
				// The stored hit grid is what all helpers read, so ConstructDropDownCandidates
				// depends on this having run first.
				hittedIndicator = reelController.ResultData[0].hitStatus;
				return true;
			}
			return false;
		} 

		public override List<DropDownCandidate> ConstructDropDownCandidates()
		{
			occupiedSymbolIndexes = new List<Vector2>();
			List<DropDownCandidate> dropDownCandidates = new List<DropDownCandidate>();

			for (int reelIndex = 0; reelIndex < reelObjects.Length; reelIndex++)
			{
				// Reel 0's MaxSymbolDisplay bounds every reel, so all reels are walked with the
				// same height.
				for (int symbolPosIndex = 0; symbolPosIndex < reelObjects[0].MaxSymbolDisplay; symbolPosIndex++)
				{
					if(!IsSolidSymbol(reelIndex, symbolPosIndex))
					{
						DropDownCandidate createDropDownCandidate = ApplySuitableDropSymbol(reelIndex, symbolPosIndex);
						if(createDropDownCandidate != null)
						{
							dropDownCandidates.Add(createDropDownCandidate);
						}
					}
				}
			}

			return dropDownCandidates;
		}

		#endregion

		/// <summary>
		/// A cell stays in place only if neither it nor any lower-index cell on its reel is hit;
		/// for example, hits {0,1,0} leave cell 0 solid and cells 1 and 2 not.
		/// </summary>
		private bool IsSolidSymbol(int reelIndex, int symbolPosIndex)
		{
			for(int upperIndex = symbolPosIndex; upperIndex >= 0; upperIndex--)
			{
				if (hittedIndicator[reelIndex][upperIndex] != 0)
					return false;
			}
			return true;
		}

		private bool IsSymbolIndexOccupied(int reelIndex, int symbolPosIndex)
		{
			for(int i = 0; i < occupiedSymbolIndexes.Count; i++)
			{
				if (occupiedSymbolIndexes[i].x == reelIndex && occupiedSymbolIndexes[i].y == symbolPosIndex)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsSymbolIndexHitted(int reelIndex, int symbolPosIndex)
		{
			return hittedIndicator[reelIndex][symbolPosIndex] != 0;
		}


		/// <summary>
		/// Example with hits {0,1,0}: cell 1 skips hit index 1 and claims index 2, giving a move
		/// from slot 2 to slot 1. Cell 2 then finds index 2 already claimed and returns null. Its
		/// symbol is not destroyed because that index is occupied.
		/// </summary>
		private DropDownCandidate ApplySuitableDropSymbol(int reelIndex, int symbolPosIndex)
		{
			Vector2 heighestEmptyIndex = Vector2.negativeInfinity;
			ReelObjectSymbol targetSymbol = null;

			for (int verticalIndex = symbolPosIndex; verticalIndex < hittedIndicator[reelIndex].Length; verticalIndex++)
			{
				if (hittedIndicator[reelIndex][verticalIndex] == 0 && !IsSymbolIndexOccupied(reelIndex,verticalIndex))
				{
					heighestEmptyIndex = new Vector2(reelIndex, verticalIndex);
					occupiedSymbolIndexes.Add(heighestEmptyIndex);
					// The source symbol is read from the reel controller before
					// ReplaceForegroundSymbol is called with the target and source cells.
					targetSymbol = reelController.GetSymbolObject((int)heighestEmptyIndex.x, (int)heighestEmptyIndex.y);
					reelObjects[reelIndex].ReplaceForegroundSymbol(targetSymbol, symbolPosIndex, verticalIndex, false, new Vector2(reelIndex, symbolPosIndex));
					break;
				}
			}

			if(targetSymbol != null)
				return new DropDownCandidate(targetSymbol, reelObjects[reelIndex].GetSlotIndexPos((int)heighestEmptyIndex.y), reelObjects[reelIndex].GetSlotIndexPos(symbolPosIndex));
			else
			{
				// A cell without a source is cleared only if its own symbol was not already
				// claimed to fill another cell.
				if(!IsSymbolIndexOccupied(reelIndex, symbolPosIndex))
					reelObjects[reelIndex].DestroyForegroundSymbol(symbolPosIndex);
				
				return null;
			}
		}


	}
}
