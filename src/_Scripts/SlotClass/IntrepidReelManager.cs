/*
 * Picks the sound for each stopping reel: a special clip for icon 5, 2 or 3 when that icon's count
 * exceeds the reel number, otherwise the plain stop clip. The static counters are shared by all
 * instances until ResetStats clears them.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class IntrepidReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            var sfx = sfxReelStop;

            // Only the first match in the order 5, 2, 3 is counted. If reels 0 and 1 both hold 5,
            // the counts 1 and 2 pass and play clips 0 and 1; if reel 0 lacks it, reel 1 gets
            // count 1 and the plain clip.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (reelNumber < jackpotCounter)
                {
                    sfx = jackpotIconHitSfx[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (reelNumber < scatterCounter)
                {
                    sfx = freeSpinIconHitSfx[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (reelNumber < bonusCounter)
                {
                    sfx = bonusIconHitSfx[bonusCounter - 1];
                }
            }

            SoundManager.PlaySFX(sfx, false);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
    }
}
