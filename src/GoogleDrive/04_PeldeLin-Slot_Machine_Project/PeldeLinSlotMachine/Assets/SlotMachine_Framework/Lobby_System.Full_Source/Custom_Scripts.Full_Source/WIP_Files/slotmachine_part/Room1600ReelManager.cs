/*
 * Chooses the sound for each stopping reel in this room. It starts with the plain stop clip and
 * swaps in a jackpot or scatter clip when that reel contains symbol 5 or 2 and the shared check
 * allows it. The counters are static, so all instances share them until ResetStats clears them.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1600ReelManager : ReelManagerV3
    {
        //for Sound Scheme
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;

        protected override void Awake()
        {
            base.Awake();
            repositionSymbolArray = new int[] { 1, 2, 5, 201, 202, 203 };
        }
        //Custom log for Sound Scheme
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = audioManager.clip.reelStopSfx[0];
            // Symbol 5 is tested first, so a reel holding both 5 and 2 advances only the jackpot
            // counter.
            if (IsReelContains(5))
            {
                //Jackpot     
                ++jackpotCounter;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))//jackpot can appear from 1-3 reel
                {
                    // The counter is 1-based after the increment, so the first jackpot reel picks
                    // reelJackpotSFX[0].
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                //Scatter
                ++scatterCounter;
                Debug.Log("Scatter Counter : " + scatterCounter);
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))//scatter can appear from 1-5 reel
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            // The clip plays on the stopping reel's own audio source.
            audioManager.PlaySfx(clip, audioManager.asReels[reelNumber], false);
        }

        public override void ResetStats()
        {
            // Zeroing the counters makes the next run of reel stops pick index 0 of each clip
            // array again.
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
    }
}
