/*
 * Chooses the stop sound for each reel as it lands. A reel showing icon 5 or icon 2 is counted in
 * a static counter and may get the jackpot or scatter clip. ResetStats zeroes the counters between
 * spins.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class MachoReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;
        /// <summary>
        /// These counters are static, so every instance of this class shares one count.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelStopSfx = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (reelNumber < jackpotCounter)
                {
                    reelStopSfx = audioManager.clip.reelJackpotSFX[0];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                Debug.Log("Scatter Counter : " + scatterCounter);
                // Reels 0 to 2 always take the scatter clip. A later reel takes it only if enough
                // scatter reels came first: reel 3 qualifies with a count of 2 (2 > 1) but not
                // with 1.
                if (reelNumber < 3 || scatterCounter > reelNumber - 2)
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
        }
    }
}
