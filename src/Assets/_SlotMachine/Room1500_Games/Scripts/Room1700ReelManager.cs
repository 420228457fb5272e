/*
 * Picks the sound played as each reel stops. Static counters, shared by every instance, count
 * reels that contain symbols 5, 2 and 1, and ResetStats sets them back to zero. A jackpot reel (5)
 * is checked before a scatter reel (2). A wild reel (1) replaces either sound when wild clips
 * exist.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room1700ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static fields keep their counts across spins until ResetStats runs.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            var SFX = audioManager.clip.reelStopSfx[0];
            
            if(IsReelContains(5))
            {
                jackpotCounter++;
                
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))
                {
                    // The counter minus one picks the clip, so the second reel with a jackpot
                    // plays reelJackpotSFX[1].
                    SFX = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if(IsReelContains(2))
            {
                scatterCounter++;
                
                if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    SFX = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            
            // This is a separate if, so a wild clip overrides a jackpot or scatter clip that was
            // already picked.
            if(IsReelContains(1))
            {
                wildCounter++;
                
                if (audioManager.clip.reelWildSFX.Length != 0)
                {
                    SFX = audioManager.clip.reelWildSFX[0];
                }
            }
            
            // The sound plays on the audio source assigned to this reel.
            audioManager.PlaySfx(SFX, audioManager.asReels[reelNumber]);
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
