/*
 * Customises reels for a room built on ReelManagerV3. It picks each reel's stop sound from
 * counters of special icon ids, sets depth so certain ids overlap their neighbours, and chooses
 * which icons fill positions that are not visible. The four counters are static, so all reels
 * share them, and they keep counting across reels until ResetStats sets them back to zero.
 */
using System.Runtime.CompilerServices;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room1800ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so all reels add to the same counts; ResetStats on any reel zeroes them for all.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Ids are checked in priority order 5, then 2, then 1, so a reel holding several raises
        /// only the first matching counter. The counter minus one picks the clip. For example, the
        /// third reel containing id 5 makes jackpotCounter 3 and plays reelJackpotSFX[2], if
        /// CheckCanPlaySoundScheme allows it. Otherwise the default stop sound plays.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clipToPlay
                = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))
                {
                    clipToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                Debug.Log("Scatter Counter : " + scatterCounter);
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clipToPlay = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                    for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                    {
                        if (symbolArray[rowIndex].Icon == 2)
                        {
                            symbolArray[rowIndex].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("2-StopAnimate");
                        }
                    }
                }
               
            }
            else if (IsReelContains(1))
            {
                wildCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, wildCounter, 3, ReelPattern.R5_12345))
                {
                    clipToPlay = audioManager.clip.reelWildSFX[wildCounter - 1];
                }
            }

            audioManager.PlaySfx(clipToPlay, audioManager.asReels[reelNumber]);
        }

        /// <summary>
        /// Depth is -0.05 × (row+1) when covering from above, or -0.05 × (rows−row) otherwise. Id 2
        /// gets a further -0.3. For example, with 3 rows, covering from above, row 0 gives -0.05,
        /// or -0.35 for id 2; without covering from above, row 0 gives -0.15. Other ids keep their
        /// z.
        /// </summary>
        protected override void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
            for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
            {
                SlotIconManager iconManager = GetSlotIconManagerOnRow(rowIndex);
                if (iconManager.Icon == 2)
                {
                    iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                                                               iconManager.transform.localPosition.y,
                                                               ((coverFromUp) ? rowIndex + 1 : currentSlotMachine.Rows() - rowIndex) * -0.05f - 0.3f);
                }
                else if (iconManager.Icon == 1 || iconManager.Icon == 5)
                {
                    iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                                                               iconManager.transform.localPosition.y,
                                                               ((coverFromUp) ? rowIndex + 1 : currentSlotMachine.Rows() - rowIndex) * -0.05f);
                }
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        /// <summary>
        /// In free mode, reels whose GameObject is named "Reel02" or "Reel04" use the base fill.
        /// Every other reel, and every reel outside free mode, uses the stacked pool below.
        /// </summary>
        protected override void RandomizeNonVisibleIcons()
        {
            if (spinManager.currentMode != SlotMachineCore.GameMode.FREE || (spinManager.currentMode == SlotMachineCore.GameMode.FREE && 
                                                 (!gameObject.name.Equals("Reel02") &&
                                                 !gameObject.name.Equals("Reel04"))))
            {
                int[] icons = { 1, 201, 202,
                203, 204,
                101, 102, 103,
                104, 105, 106
                };
                StackedSymbol(icons, 7, 11);
            }
            else
            {
                base.RandomizeNonVisibleIcons();
            }
        }
    }
}
