/*
 * Chooses the reel-stop sound for each stopping reel by the symbol ids on it: id 5 counts toward
 * jackpot, id 1 or 801301 counts as wild and plays a stop animation, and id 2 counts toward
 * scatter. The counters are static, so they are shared by every reel of this type and keep growing
 * across reel stops. ResetStats zeroes them. Without it, the counts carry over and later reels
 * index further into the clip arrays.
 */
using UnityEngine;
using Spine.Unity;
using TMPro;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.Sound.GameAudioManager;

namespace ValbeTia.SlotMachine
{
    public class Room3000ReelManager : ReelManagerV3
    {
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;
        public static int maxLength;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Base-game clip is the default, replaced only when a branch below picks a special
            // clip.
            AudioClip replaceFullSFX = audioManager.clip.reelStopSfx[0]; /* basegame clip*/
            // Branches are checked in order and only one runs, so a reel holding both id 5 and a
            // wild gets only the jackpot handling.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                // The counter rises before the check, so the first jackpot reel has count 1 and,
                // if allowed, plays reelJackpotSFX[0].
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R6_16))
                {
                    replaceFullSFX = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(1) || IsReelContains(801301))
            {
                replaceFullSFX = audioManager.clip.reelWildSFX[0];
                // Each wild cell on this reel plays the stop animation matching its id.
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if (symbolArray[i].Icon == 1)
                    {
                        symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("1-StopAnimate");
                    }
                    else if (symbolArray[i].Icon == 801301)
                    {
                        symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("801301-StopAnimate");
                    }
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                // Same pattern as jackpot: the second scatter reel, if allowed, plays
                // reelScatterSFX[1].
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R6_123456))
                {
                    replaceFullSFX = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            // Played on this reel's own audio source, looked up by reel number.
            audioManager.PlaySfx(replaceFullSFX, audioManager.asReels[reelNumber], false);
        }

        /// <summary>
        /// Empty override, so this room does no high-symbol repositioning.
        /// </summary>
        protected override void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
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
