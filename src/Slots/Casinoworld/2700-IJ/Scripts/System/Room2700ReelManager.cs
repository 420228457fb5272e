/*
 * Picks the stop sound for each reel and fills the hidden reel positions for this room. Static
 * counters count stopped reels that contain symbol 5, 3 or 80161 and choose escalating clips from
 * the audio manager's arrays. The counters are shared by every instance and keep their values
 * until ResetStats zeroes them.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2700ReelManager : ReelManagerV3
    {

        /// <summary>
        /// These counters are static, so all reel instances add to the same totals. In this class,
        /// scatterCounter is only ever set by ResetStats.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        // get reel sound for the reel
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip soundToPlay = this.audioManager.clip.reelStopSfx[0];
            // The checks for symbols 5 and 3 run only when no reels are locked, and because of the
            // else-if a reel holding both counts only toward 5. The counter rises before the
            // check, so the clip index is the counter minus 1: the second symbol-5 reel that
            // passes plays reelJackpotSFX[1].
            if (((Room2700SpinManager)this.spinManager).GetLockedReelCounter() == 0)
            {
                if (this.IsReelContains(5))
                {
                    Room2700ReelManager.jackpotCounter++;
                    if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, Room2700ReelManager.jackpotCounter, 3, ReelPattern.R5_234))
                    {
                        soundToPlay = this.audioManager.clip.reelJackpotSFX[Room2700ReelManager.jackpotCounter - 1];
                    }
                }
                else if (this.IsReelContains(3))
                {
                    Room2700ReelManager.bonusCounter++;
                    if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, Room2700ReelManager.bonusCounter, 3, ReelPattern.R5_234))
                    {
                        soundToPlay = this.audioManager.clip.reelBonusSFX[Room2700ReelManager.bonusCounter - 1];
                    }
                }
            }
            // The 80161 check runs even while reels are locked, and it overrides any earlier
            // choice whenever wild clips exist.
            if (this.IsReelContains(80161))
            {
                wildCounter++;
                if (this.audioManager.clip.reelWildSFX.Length != 0)
                {
                    soundToPlay = this.audioManager.clip.reelWildSFX[0];
                }
            }
            this.audioManager.PlaySfx(soundToPlay, this.audioManager.asReels[reelNumber]);
        }

        // reset the stat counter
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            // Reels 0 and 4 use the base randomizing. Every other reel fills from the stack of ids
            // 101 to 107 and 201 through StackedSymbol.
            if (this.reelNumber == 0 || this.reelNumber == 4)
            {
                base.RandomizeNonVisibleIcons();
            }
            else
            {
                int[] stack =
                    {
					    101,102,103,104,105,106,107,
					    201
				    };
                StackedSymbol(stack, 3, 4);
            }
        }
    }
}
