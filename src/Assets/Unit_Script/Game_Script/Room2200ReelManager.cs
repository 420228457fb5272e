/*
 * Picks the sound for each stopping reel and reworks the icon strip after a spin. Static counters,
 * shared by every instance, grow each time a stopping reel holds icon 5, 2 or 1, and they index
 * the jackpot and scatter clip arrays. ResetStats sets them back to zero. After the reels finish,
 * BrushTopWild extends any run of icon 1 at the top of the queued result into three entries and
 * randomizes further icon-1 entries.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2200ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so every instance shares these counts until ResetStats clears them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// Pool of replacement icons passed to RandomizeIcon in BrushTopWild.
        /// </summary>
        int[] otherSymbolArray = { 201, 202, 203, 204, 101, 102, 103, 104, 105 };

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip sfxClip = audioManager.clip.reelStopSfx [0];

            // Icon 5 is checked before icon 2, so a reel holding both only advances
            // jackpotCounter. Icon 1 is checked on its own afterwards, and its clip replaces
            // either choice.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false))
                {
                    // The counter is one-based, so the first qualifying reel plays clip 0.
                    sfxClip = audioManager.clip.reelJackpotSFX [jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234, false))
                {
                    sfxClip = audioManager.clip.reelScatterSFX [scatterCounter - 1];
                }
            }

            if (IsReelContains(1))
            {
                wildCounter++;
                if (audioManager.clip.reelWildSFX.Length != 0)
                {
                    sfxClip = audioManager.clip.reelWildSFX [0];
                }
            }

            audioManager.PlaySfx(sfxClip, audioManager.asReels [reelNumber]);
        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] wildSymbol = { 800 };
            StackedSymbol(wildSymbol, 12, 20);
        }

        protected override void CopyPartToBeginSection(int startingIndex, int copyLength)
        {
            // Shifts the tail of the strip down to the start. For example, with startingIndex 4
            // and 10 entries, entries 4 to 9 go to 0 to 5, while 6 to 9 keep their old icons.
            for (int j = startingIndex; j < symbolArray.Length; j++)
            {
                symbolArray [j - startingIndex].Icon = symbolArray [j].Icon;
            }
        }

        void BrushTopWild()
        {
            int topWildCount = 0;
            int startRandomIndex;

            // Counts icon 1 from row 0 of the queued result and stops at the first other icon; a
            // queued 1, 1, 7 gives 2.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (GetQueuedIconResult(i) == 1)
                {
                    topWildCount++;
                }
                else
                {
                    break;
                }
            }

            startRandomIndex = 0;

            // With one or two leading icon-1 rows, entries from Rows() onward are set to 1 so that
            // the leading count plus the added entries makes three. With none or three, nothing is
            // added.
            switch (topWildCount)
            {
                case 0:
                case 3:
                    startRandomIndex = currentSlotMachine.Rows();
                    break;

                case 1:
                    symbolArray [currentSlotMachine.Rows()].Icon = 1;
                    symbolArray [currentSlotMachine.Rows() + 1].Icon = 1;
                    startRandomIndex = currentSlotMachine.Rows() + 2;
                    break;

                case 2:
                    symbolArray [currentSlotMachine.Rows()].Icon = 1;
                    startRandomIndex = currentSlotMachine.Rows() + 1;
                    break;
            }

            // Any icon-1 entries that continue past the run are replaced from otherSymbolArray
            // until the first other icon. For example, with topWildCount 2, entry Rows() becomes 1
            // and randomizing starts at Rows() + 1.
            for (int i = startRandomIndex; i < symbolArray.Length && symbolArray [i].Icon == 1; i++)
            {
                symbolArray [i].RandomizeIcon(otherSymbolArray);
            }

        }

        protected override void ReelCompleteSpinning()
        {
            base.ReelCompleteSpinning();
            // Runs after the base completion so it works on the finished strip.
            BrushTopWild();
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
    }
}
