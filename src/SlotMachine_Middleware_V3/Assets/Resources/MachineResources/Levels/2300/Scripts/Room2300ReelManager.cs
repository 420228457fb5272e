/*
 * Picks and plays the stop sound for each reel in room 2300, and swaps the first four reel objects
 * for a single blur object while the reels spin. Jackpot, scatter and wild hits are tallied in
 * static counters, so every instance shares them until ResetStats sets them back to zero.
 */
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    using UnityEngine;
    using ValbeTia.Utils;

    public class Room2300ReelManager : ReelManagerV3 
    {
        /// <summary>
        /// Static counters shared by every reel. Each is raised once per stopped reel that shows
        /// the symbol, so after reels 1 and 3 show a scatter, scatterCounter is 2.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

         public GameObject blurObj;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Default stop clip, used when no special symbol branch replaces it.
            AudioClip clip = audioManager.clip.reelStopSfx[0];
           
            // Jackpot is tested first, so a reel showing both a jackpot and a scatter only
            // advances jackpotCounter.
            if (IsReelContains((int)SlotIcon.Jackpot))
            {
                jackpotCounter++;                
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234))
                {
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                   audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
                }
            }
            else if (IsReelContains((int)SlotIcon.Scatter))
            {
                scatterCounter++;  
                // The length check keeps scatterCounter - 1 in range: with 4 clips, only counts 1
                // to 3 play here, so the 4th clip is never reached.
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345) && scatterCounter < audioManager.clip.reelScatterSFX.Length)
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                   audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
                }
            }
             
            // Tested on its own, so a wild on the same reel replaces whatever clip the branches
            // above chose for the final play.
            if (IsReelContains((int)SlotIcon.Wild))
            {
                wildCounter++;              
                if (audioManager.clip.reelWildSFX.Length > 0) 
                {
                    clip = audioManager.clip.reelWildSFX[0];
                }
            }
                

            // Always plays the chosen clip. When a jackpot or scatter clip already played above
            // and no wild replaced it, that clip plays a second time.
            audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        public override void StartReelAnimation(string label = null)
        {
            base.StartReelAnimation(label);

            // Hides the first four reels while spinning and lets blurObj stand in for them.
            for (int cnt = 0; cnt < 4; cnt++)
            {
                slotReels[cnt].SetActive(false);
            }
            blurObj.SetActive(true);        
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);

            // Stopping any one reel shows all four reels again and hides the blur.
            for (int cnt = 0; cnt < 4; cnt++)
            {
                slotReels[cnt].SetActive(true);
            }
            blurObj.SetActive(false);
        }
    }
}
