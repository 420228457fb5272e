/*
 * Chooses the sound played as each reel stops, replacing the default stop clip with a hit clip
 * when the reel holds icon 5, 2 or 3 and the running count for that icon allows it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class KiwiReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;

        /// <summary>
        /// Only the first clip of each array is played.
        /// </summary>
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        /// <summary>
        /// Static, so the counts are shared by all instances and persist until ResetStats clears
        /// them.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;


        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            var sfx = sfxReelStop;

            // Checks run in priority order, so a reel holding icon 5 counts only toward
            // jackpotCounter even if it also holds 2 or 3.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                // Reel 0 with its first hit gives 0 < 1, so the hit clip plays; a hit on reel 3
                // after only two earlier hits gives count 3, and 3 < 3 fails.
                if (reelNumber < jackpotCounter)
                {
                    sfx = jackpotIconHitSfx[0];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                // Reel numbers below 3 always get the free-spin clip; reel 4 needs scatterCounter
                // above 2, that is at least 3 counted.
                if (reelNumber < 3 || scatterCounter > reelNumber - 2)
                {
                    sfx = freeSpinIconHitSfx[0];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (reelNumber < bonusCounter)
                {
                    sfx = bonusIconHitSfx[0];
                }
            }

            SoundManager.PlaySFX(sfx);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
    }
}
