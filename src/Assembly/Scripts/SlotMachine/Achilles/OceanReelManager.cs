/*
 * Picks the sound for each stopping reel from the special icons it shows, and fills the slots that
 * are not on screen with random icons. Static counters add up jackpot, scatter and bonus hits
 * across reels and keep their values until ResetStats sets them back to zero. The free-spin icon
 * pool is chosen from OceanSpinManager's free-spin type.
 */
using UnityEngine;

#region $CMP2, $CPM2
namespace ValbeTia.SlotMachine
{
    public class OceanReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        /// <summary>
        /// These are static, so every OceanReelManager instance shares the same counts.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;

        #region override public Methods

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip playedSfxReelStop = audioManager.clip.reelStopSfx[0];

            // 1. AUDIO FOR JACKPOT
            if (IsReelContains(5))
            {
                jackpotCounter++;
                // If reels stop in index order, this passes only when every earlier reel also hit.
                // For example, hits on reels 0 and 2 give a count of 2 at reel 2, and 2 < 2 fails.
                if (reelNumber < jackpotCounter)
                {
                    playedSfxReelStop = audioManager.clip.reelJackpotSFX[0];
                }
            }
            // 2. AUDIO FOR SCATTER
            else if (IsReelContains(2))
            {
                scatterCounter++;
                Debug.Log("Scatter Counter : " + scatterCounter);
                // Reels 0 to 2 always take a scatter clip. Reel 3 needs at least 2 scatters, and
                // the clip index rises with the count.
                if (reelNumber < 3 || scatterCounter > reelNumber - 2)
                {
                    playedSfxReelStop = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }

            }
            // 3. AUDIO FOR BONUS
            else if (IsReelContains(3))
            {
                bonusCounter++;
                // This uses the same every-earlier-reel rule as the jackpot branch.
                if (bonusCounter > reelNumber)
                {
                    playedSfxReelStop = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            audioManager.PlaySfx(playedSfxReelStop, audioManager.asReels[reelNumber]);
        }

        protected override void RandomizeNonVisibleIcons()
        {
            
            int[] TempFS1Pool = { 1, 101, 103, 201, 203};
            int[] TempFS2Pool = { 1, 102, 104, 202, 204};
            // If there are no free spins, or the type is neither 5 nor 6, randomFSIconPool keeps
            // its earlier value.
            if (spinManager.slotdata.freeSpinTotalCount > 0)
            {
                if (((OceanSpinManager)spinManager).FreeSpinTypeIcon() == 5)
                {
                    randomFSIconPool = TempFS1Pool;
                }
                else if(((OceanSpinManager)spinManager).FreeSpinTypeIcon() == 6)
                {
                    randomFSIconPool = TempFS2Pool;
                }
            }
            int[] currentIconPool = ((spinManager.currentMode == SpinManager.Mode.NORMAL) ? randomSlotIconPool : randomFSIconPool);
            
            // Randomize the non-visible icon (NOTE!!! this is a one time only process).
            for (int i = currentSlotMachine.Rows(); i < slotReels.Length; i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon(currentIconPool);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
        #endregion
    }
}
#endregion
