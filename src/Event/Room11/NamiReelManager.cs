/*
 * Plays a stop sound for each reel of this machine and shows a blur object while the reels spin.
 * Reels showing icon 5 or icon 4 increase static counters, and those counters pick which jackpot
 * or scatter clip index plays. ResetStats zeroes the counters and hides the blur.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class NamiReelManager : ReelManagerV2
    {
        /// <summary>
        /// These counters are static, so every instance of this class shares one count until
        /// ResetStats runs.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public GameObject reelBlurObject;
        public ReelBlurEffect reelBlur;


        protected override void Start()
        {
            reelBlurObject.SetActive(false);
            base.Start();
        }

        public override void StartReelAnimation(string label = null)
        {
            // A random blur image is chosen each time the reels start, before the blur is shown.
            reelBlur.RandomImage();
            reelBlurObject.SetActive(true);
            base.StartReelAnimation(label);
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            // There is one blur object, so the first reel to stop hides it for all reels.
            reelBlurObject.SetActive(false);
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelStopSfx = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(5))
            {
                jackpotCounter++;
                // The jackpot clip plays while the reel number is no more than twice the earlier
                // jackpot reels. Reel 2 with a count of 2 plays clip 1 (2 <= 2), but reel 3 with a
                // count of 2 does not (3 > 2).
                if (reelNumber <= (jackpotCounter - 1) * 2)
                {
                    reelStopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(4))
            {
                scatterCounter++;
                // Reel 4 with a scatter count of 1 gets the plain stop sound (1 > 1 is false).
                // With a count of 2 it plays scatter clip 1.
                if (scatterCounter > reelNumber - 3)
                {
                    reelStopSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            audioManager.PlaySfx(reelStopSfx, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            reelBlurObject.SetActive(false);
        }
    }
}
