/*
 * Picks the reel-stop sound for this slot room and keeps wild symbols (icon 1) stacked in runs of
 * three on the off-screen part of each reel strip. Each stopping reel bumps a static counter for
 * the symbol it shows, and that counter chooses the clip. Non-visible positions are refilled from
 * the mode's icon pool, extending each random wild to three and ending the run with a non-wild.
 * After a spin, a wild stack that starts in the top visible rows is continued past them so it also
 * reaches three.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine 
{	
	public class Room2100ReelManager : ReelManagerV3 
	{
        /// <summary>
        /// Non-wild icons used to end or replace a wild run.
        /// </summary>
        private int[] otherSymbolArray = new int[] { 201, 202, 203, 204, 101, 102, 103, 104, 105};
        public override void PlayReelStopSoundScheme(int reelNumber)
		{
            AudioClip clipToPlay = audioManager.clip.reelStopSfx[0];

            // Icon 5 outranks 2, which outranks 3; only the first match counts its counter. The
            // counter goes up before the check, so the first qualifying reel plays clip index 0.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false))
                {
                    clipToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_15, false))
                {
                    clipToPlay = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                    for (int i = 0; i < currentSlotMachine.Rows(); i++) {
                        if (symbolArray[i].Icon == 2) {
                            symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("2-StopAnimate");
                        }
                    }

                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345, false))
                {
                    clipToPlay = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                    for (int i = 0; i < currentSlotMachine.Rows(); i++) {
                        if (symbolArray[i].Icon == 3) {
                            symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("3-StopAnimate");
                        }
                    }
                } 
            }
            //wild, only count 1 for soundscheme no part
            if (IsReelContains(1))
            {
                wildCounter++;
                if (audioManager.clip.reelWildSFX.Length > 0)
                {
                    clipToPlay = audioManager.clip.reelWildSFX[0];
                }
            }
            audioManager.PlaySfx(clipToPlay, audioManager.asReels[reelNumber],false);

        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] iconPool = spinManager.currentMode == SlotSpinManagerV3.PLAY_MODE.BASE ? randomSlotIconPool : randomFSIconPool;
            // Filling starts past index Rows; if that position is wild, any wilds after it are
            // skipped so an existing stack stays whole.
            int startOfRandom = currentSlotMachine.Rows() + 1;
            if (symbolArray[currentSlotMachine.Rows()].Icon == 1)
            {
                while (symbolArray[startOfRandom].Icon == 1)
                {
                    startOfRandom++;
                }
            }


            for (int i = startOfRandom; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(iconPool);
                if (symbolArray[i].Icon == 1)
                {
                    // A wild too near the end to get three more slots is rerolled as a non-wild,
                    // so no short stack is left at the end.
                    if ((i + 3) >= symbolArray.Length)
                    {
                        if (symbolArray[i].Icon == 1)
                        {
                            symbolArray[i].RandomizeIcon(otherSymbolArray);
                        }
                    }
                    else
                    {
                        // The wild becomes a run of three with a non-wild after it; the loop then
                        // resumes at i+4. Example: with Length 10, a wild at 6 fills 6–8 and
                        // rerolls 9, while a wild at 7 is rerolled.
                        symbolArray[i + 1].Icon = 1;
                        symbolArray[i + 2].Icon = 1;
                        symbolArray[i + 3].RandomizeIcon(otherSymbolArray);
                        i = i + 3;
                    }
                }
            }
        }

        protected override void CopyPartToBeginSection(int startingIndex, int copyLength)
        {
            // Moves the icons from startingIndex to the end down to index 0; later positions keep
            // their old icons.
            for (int i = startingIndex; i < symbolArray.Length; i++)
            {
                symbolArray[i - startingIndex].Icon = symbolArray[i].Icon;
            }
        }

        void BrushTopWild()
        {
            // Counts the wilds at the top of the queued result, stopping at the first non-wild.
            int wildCounter = 0;
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (GetQueuedIconResult(i) != 1)
                {
                    break;
                }
                wildCounter++;
            }

            int j = 0;
            switch (wildCounter)
            {
                case 0:
                case 3:
                    j = currentSlotMachine.Rows();
                    break;
                // With three rows, one top wild marks positions 3 and 4 as wild and checking
                // starts at 5; two wilds mark only 3.
                case 1:
                    symbolArray[currentSlotMachine.Rows()].Icon = 1;
                    symbolArray[currentSlotMachine.Rows() + 1].Icon = 1;
                    j = currentSlotMachine.Rows() + 2;
                    break;
                case 2:
                    symbolArray[currentSlotMachine.Rows()].Icon = 1;
                    j = currentSlotMachine.Rows() + 1;
                    break;
            }

            // Rerolls any wilds right after the filled run so the stack ends at three.
            while (symbolArray[j].Icon == 1)
            {
                symbolArray[j].RandomizeIcon(otherSymbolArray);
                j++;
            }
        }
        protected override void ReelCompleteSpinning()
        {
            base.ReelCompleteSpinning();
            // Runs after the base handling so its edits work on the strip the base leaves.
            BrushTopWild();
        }

        /// <summary>
        /// Static, so these counts are shared by every instance and cleared only by ResetStats.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

    }
}
