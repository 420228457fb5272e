/*
 * Picks the sound for each stopping reel by counting how many reels so far held jackpot (icon 5)
 * or scatter or wild (icons 24 and 1) symbols. It also refills the off-screen part of each reel
 * with random icons from the pool for the current game mode. The counters are static, so every
 * instance shares them until ResetStats zeroes them.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3100ReelManager : ReelManagerV3
    {

        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelSfx = audioManager.clip.reelStopSfx[0];
            // Icon 5 takes priority over 24 and 1. The running count selects the clip: the second
            // counted reel uses reelJackpotSFX[1].
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R3_123))
                {
                    reelSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(24) || IsReelContains(1))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, true))
                {
                    reelSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
                else
                {
                    // When the scatter scheme is not accepted, a reel with a wild still gets the
                    // wild clip, while a reel with only icon 24 keeps the default stop sound.
                    if (IsReelContains(1))
                    {
                        reelSfx = audioManager.clip.reelWildSFX[0];
                    }
                }
            }

            audioManager.PlaySfx(reelSfx, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] targetIconPool = (spinManager.currentMode == SlotMachineCore.GameMode.NORMAL) ? randomSlotIconPool : randomFSIconPool;
            // The first Rows() entries are skipped: with 3 rows and 5 entries, only indices 3 and
            // 4 are randomized, using the free-spin pool outside NORMAL mode.
            for (int iconIndex = currentSlotMachine.Rows(); iconIndex < symbolArray.Length; iconIndex++)
            {
                symbolArray[iconIndex].RandomizeIcon(targetIconPool);
            }
        }

    }
}
