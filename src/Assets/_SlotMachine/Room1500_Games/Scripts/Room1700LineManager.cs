/*
 * Customizes how wins are shown for this slot room on top of LineManagerV3. Awake builds the reels
 * grid, indexed column first and then row, from the SlotMachineCore size and hides each cell's
 * multiplier badge. ShowWinAtPosition then marks the winning icons, moves them in z and animates
 * them. It also shows an "x" badge on icon 1 when the spin's multiplier is above 1. The reset and
 * stop overrides hide the frames and badges again and restore icon positions. Five of a kind shows
 * an overlay for a fixed 1.2 seconds and returns that time.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine {
	public class Room1700LineManager : LineManagerV3 
	{
		[Space(10)]
		public GameObject masterLine;
		public GameObject reelObject;
	    protected override void Awake()
	    {
		    if (fiveOfKind != null)
		    	fiveOfKind.SetActive(false);
		    
		    currentSlotMachine = GetComponent<SlotMachineCore>();
		    reelSpinManager = GetComponent<ReelSpinManager>();
		    
		    lineReference = currentSlotMachine.LineDefinition();

		    // The outer array has one entry per column, and each column array is filled by
		    // LinkReelManagerRowsData.
		    reels = new GameObject[currentSlotMachine.Cols()][];

		    for (int i = 0; i < currentSlotMachine.Cols(); i++) {
			    reels[i] = new GameObject[currentSlotMachine.Rows()];

			    LinkReelManagerRowsData(i, ref reels[i]);
		    }
		    
		    for(int i=0;i< currentSlotMachine.Cols();i++){
			    for (int j = 0; j < currentSlotMachine.Rows(); j++)
			    {
				    // Each cell needs a child named "Symbol_Multiplier", because the code reads
				    // Find's result without a null check.
				    reels[i][j].transform.Find("Symbol_Multiplier").gameObject.SetActive(false);
			    }
		    }
		    
	    }
	    
		protected override void ShowWinAtPosition(int[][] position)
		{
			for (int i = 0; i < position.Length; ++i) {
				StringBuilder value = new StringBuilder();

				// Min stops a position entry longer than the column count from indexing past the
				// reels array.
				for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++) {
					int row = position[i][j];
					value.Append(row);
					
					// Rows in position count from the other end of the reels array; with 3 rows,
					// row 0 maps to reels[j][2] and row 2 maps to reels[j][0].
					int actualRow = (currentSlotMachine.Rows()-1) - row;
					SlotIconManager icon = reels[j][actualRow].GetComponent<SlotIconManager> ();
					// Keeps x and y and sets only z; StopAllAdditionalIconAnimation later restores
					// OriginalPosition.
					icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.6f);
					
					icon.isWinningSymbol = true;
					
					if (DisplaySpecialSlotIcon (icon) == false)
						icon.AnimateIcon ();
					
					// The sprite name is "x" plus the multiplier, so a multiplier of 3 selects
					// sprite "x3"; ResetWinningSymbols hides the badge again.
					if ( icon.Icon == 1 && gameObject.GetComponent<SpinManager>().slotdata.multiplier > 1)
					{
						icon.gameObject.transform.Find("Symbol_Multiplier").gameObject.GetComponent<tk2dSprite>().SetSprite("x"+gameObject.GetComponent<SpinManager>().slotdata.multiplier.ToString());
						icon.gameObject.transform.Find("Symbol_Multiplier").gameObject.SetActive(true);
					}
				}
			}
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			Debug.Log("show pay out text");
			// A positive Direction uses index 0 of the line, otherwise index 4, and the line's
			// entry at that index is passed with the coins won.
			int row = winningLine.Direction > 0 ? 0 : 4;
			payout.DisplayPayoutAt((int)winningLine.CoinWon, row, lineReference [winningLine.Line] [row]);
		}

		protected override void DisableAllLines()
		{
			// Room cleanup runs before the base class disables the lines.
			OnCleanUp();
			
			base.DisableAllLines();
		}

		public override void ResetWinningSymbols()
		{
			for (int i = 0; i < currentSlotMachine.Cols(); ++i) {
				for (int j = 0; j < currentSlotMachine.Rows(); ++j) {

					reels [i] [j].transform.Find ("frame").gameObject.SetActive (false);
					reels [i] [j].transform.Find ("Symbol_Multiplier").gameObject.SetActive (false);
				}
			}
		}

		protected override float WinlineShowDelay()
		{
			// Fixed delay of 4 seconds, used in place of the base value.
			return 4f;
		}

		public override void ResetLineChecking()
		{
			// Frames and badges are hidden before the base state is reset.
			ResetWinningSymbols();
			
			base.ResetLineChecking();
		}

		protected override void StopAllAdditionalIconAnimation()
		{
			// Searches every SlotIconManager in the scene, not only the icons in this machine's
			// reels.
			SlotIconManager[] iconList = GameObject.FindObjectsOfType<SlotIconManager>();

			foreach (var icon in iconList)
			{
				icon.transform.localPosition = icon.OriginalPosition;
				Transform t = icon.transform.Find("frame");
				if (t != null)
					t.gameObject.SetActive(false);
			}
		}

		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			foreach (var icon in iconList){
				float zValue = -1f;

				icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * zValue;

				// Icons 1 and 4 still get the z offset but never get a frame.
				if (icon.Icon == 1 || icon.Icon == 4)
					continue;

				Transform frame = icon.transform.Find("frame");
				if (frame != null)
				{
					// A frame is shown only for winning icons with ids 101 to 106.
					if (icon.isWinningSymbol && (icon.Icon > 100 && icon.Icon < 107))
					{
						frame.gameObject.SetActive(true);
						tk2dSpriteAnimator a = frame.GetComponent<tk2dSpriteAnimator>();
						if (a != null)
						{
							// Restarts the frame animation from its first frame, so repeated calls
							// replay it from the start.
							a.StopAndResetFrame();
							a.Play();
						}
					}
				}
			}
		}

		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
			for (int i = 0; i < winningSymbolList.Count; i++) 
			{
				// The first symbol with 5 of a kind sets totalWinOfAKind and returns the animation
				// time at once, so later entries are not checked; with no match or no overlay the
				// method returns 0.
				if (winningSymbolList [i].TotalWinOfAKind == 5 && fiveOfKind != null) 
				{
					currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
					
					if (fiveOfKind != null)  
						return FiveOfKindAnimation ();
				}
			}
			
			return 0f;
		}

		protected override float FiveOfKindAnimation()
		{
			// The returned time equals the hide delay, so a caller can wait exactly as long as the
			// overlay is visible.
			float animTime = 1.2f;
			fiveOfKind.transform.localScale = Vector3.one;
			fiveOfKind.transform.localPosition = Vector3.zero;
			fiveOfKind.SetActive (true);

			LeanTween.delayedCall (animTime, () => {
				
				fiveOfKind.SetActive(false);
			});
			
			return animTime;
		}
	}
}
