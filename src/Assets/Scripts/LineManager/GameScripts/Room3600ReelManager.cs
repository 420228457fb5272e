/*
 * Customises the base reel manager so that symbol 1, the wild, comes in stacks of four on the reel
 * strip. RandomizeNonVisibleIcons fills the strip that way. After each reel stops, BrushBtm and
 * BrushTop rewrite slots at fixed offsets from the row count so that a wild run at either edge of
 * the queued result is completed to four and then closed by a non-wild. Stop sounds choose a wild,
 * jackpot or scatter clip. Jackpot and scatter hits are tallied in static counters that every
 * instance shares until ResetStats clears them.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room3600ReelManager : ReelManagerV3
	{
		/// <summary>
		/// Static, so the counts build up across reels and instances until ResetStats zeroes them.
		/// </summary>
		public static int scatterCounter;
		public static int jackpotCounter;
		public static int bonusCounter;
		public static int wildCounter;
		int[] wildSymbolArray = new int[] { 1 };
		int[] otherSymbolArray = new int[] { 201, 202, 203, 204, 101, 102, 103, 104, 105, 106 };

		#region Override Functions

		protected override void Awake()
		{
			// Set before base.Awake so the value is already in place when base setup runs.
			slotResultSpacing = 4;
			base.Awake();
		}

		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			AudioClip sfxClip = audioManager.clip.reelStopSfx[0];

			// A jackpot or scatter clip chosen below replaces the wild clip, so jackpot takes
			// priority, then scatter, then wild.
			if (IsReelContains(1))
			{
				sfxClip = audioManager.clip.reelWildSFX[0];
			}

			if (IsReelContains(5))	// F
			{
				jackpotCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234))
                {
                    // The counter is incremented first, so the first hit (count 1) plays clip
                    // index 0.
                    sfxClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
			}
			else if (IsReelContains(2))	// L
			{
				scatterCounter += 1;
				if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234))
				{
					sfxClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
				}
				for (int rowNumber = 0; rowNumber < currentSlotMachine.Rows(); rowNumber++)
				{
					if (symbolArray[rowNumber].Icon == 2)
					{
						symbolArray[rowNumber].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("2-StopAnimate");
					}
				}
			}
			audioManager.PlaySfx(sfxClip, audioManager.asReels[reelNumber]);
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		// randomize icons outside the visible window
		protected override void RandomizeNonVisibleIcons()
		{
			int[] iconPool = (spinManager.currentMode == PlayingMode.NORMAL) ? randomSlotIconPool : randomFSIconPool;
			int side = currentSlotMachine.Rows() + 1;

			// If the wild run crosses index Rows(), skip past it so the stack is not broken by
			// re-randomizing its tail.
			if (symbolArray[currentSlotMachine.Rows()].Icon == 1)
			{
				while (symbolArray[side].Icon == 1)
				{
					side += 1;
				}
			}

			for (int i = side; i < symbolArray.Length; i++)
			{
				symbolArray[i].RandomizeIcon(iconPool);
				if (symbolArray[i].Icon == 1)
				{
					// With fewer than four slots left, the wild is replaced by a non-wild instead
					// of starting a stack. Otherwise, e.g. a wild at i=10 forces 11 to 13 to wild
					// and 14 to a non-wild, and the loop resumes at 15.
					if (i + 4 >= symbolArray.Length)
					{
						if (symbolArray[i].Icon == 1)
							symbolArray[i].RandomizeIcon(otherSymbolArray);
					}
					else
					{
						symbolArray[i + 1].RandomizeIcon(wildSymbolArray);
						symbolArray[i + 2].RandomizeIcon(wildSymbolArray);
						symbolArray[i + 3].RandomizeIcon(wildSymbolArray);
						symbolArray[i + 4].RandomizeIcon(otherSymbolArray);
						i += 4;
					}
				}
			}
		}

		// copy first section icons to start section
		protected override void CopyPartToBeginSection(int startingIndex, int copyLength)
		{
			// Shifts every icon from startingIndex to the end down by startingIndex; for example,
			// index 6 goes to 0 and index 7 goes to 1.
			for (int i = startingIndex; i < symbolArray.Length; i++)
			{
				symbolArray[i - startingIndex].Icon = symbolArray[i].Icon;
			}
		}



		void BrushBtm()
		{
			int wildCountBottom = 0;
			// Counts the wilds running upward from the last result row and stops at the first
			// non-wild.
			for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
			{
				if (GetQueuedIconResult(i) == 1)
				{
					wildCountBottom++;
				}
				else
				{
					break;
				}
			}

			int placingIcon = 0;
			// Completes the stack to four downward from Rows()+spacing-1. With Rows() 3, one
			// bottom wild makes slots 6, 5 and 4 wild and starts the check at 3. With zero or four
			// wilds, nothing is added.
			switch (wildCountBottom)
			{
				case 0:
				case 4:
					placingIcon = currentSlotMachine.Rows() + slotResultSpacing - 1;
					break;
				case 1:
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 2].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 3].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() + slotResultSpacing - 4;
					break;
				case 2:
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 2].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() + slotResultSpacing - 3;
					break;
				case 3:
					symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() + slotResultSpacing - 2;
					break;
			}

			// Turns each wild below the completed stack into a non-wild, moving down until a
			// non-wild is found, so no run exceeds four.
			while (symbolArray[placingIcon].Icon == 1)
			{
				symbolArray[placingIcon].RandomizeIcon(otherSymbolArray);
				placingIcon -= 1;
			}
		}

		void BrushTop()
		{
			int wildCountTop = 0;
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				if (GetQueuedIconResult(i) == 1)
				{
					wildCountTop++;
				}
				else
				{
					break;
				}
			}

			int placingIcon = 0;
			// Mirrors BrushBtm upward from Rows()*2+spacing. With Rows() 3 that is slot 10, so two
			// leading wilds make slots 10 and 11 wild and start the check at 12.
			switch (wildCountTop)
			{
				case 0:
				case 4:
					placingIcon = currentSlotMachine.Rows() * 2 + slotResultSpacing;
					break;
				case 1:
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 1].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 2].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() * 2 + slotResultSpacing + 3;
					break;
				case 2:
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 1].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() * 2 + slotResultSpacing + 2;
					break;
				case 3:
					symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
					placingIcon = currentSlotMachine.Rows() * 2 + slotResultSpacing + 1;
					break;
			}

			while (symbolArray[placingIcon].Icon == 1)
			{
				symbolArray[placingIcon].RandomizeIcon(otherSymbolArray);
				placingIcon += 1;
			}
		}

		public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
		{
			// The base stop runs first, then both edges are brushed.
			base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
			BrushBtm();
			BrushTop();
		}

		#endregion
	}
}
