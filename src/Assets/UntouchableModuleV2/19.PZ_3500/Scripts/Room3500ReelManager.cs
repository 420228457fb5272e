/*
 * Picks each reel's stop sound from the symbols it lands on, fills its icons from the spin result,
 * and plays the bounce-back when it stops. The static counters are shared by every reel, so they
 * count how many reels so far this spin have shown a jackpot, scatter or bonus symbol. Each count
 * picks the next clip in its sound array. When the last reel finishes bouncing, the spin ends and
 * the counters are cleared for the next spin.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3500ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so the count carries across all reels of one spin until ResetStats.
        /// </summary>
        public static int scatterCounter;//2
        public static int jackpotCounter;//5
        public static int bonusCounter;//3
        public static int wildCounter;//1
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Later checks overwrite this default. Jackpot wins over scatter, scatter over bonus,
            // and any of them replaces the wild clip.
            AudioClip reelClip = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0)
            {//拉霸圖示WILD_SYMBOL= 1
                reelClip = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(5))
            {//拉霸圖示JACKPOT_SYMBOL= 5
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))
                {
                    // The counter is incremented first, so the first jackpot reel takes clip 0,
                    // the second clip 1, and so on.
                    reelClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {//拉霸圖示SCATTER_SYMBOL= 2
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_123))
                {
                    reelClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {//拉霸圖示BONUS_SYMBOL= 3
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345))
                {
                    // Bonus shares the scatter clip array but uses its own count.
                    reelClip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (reelClip != null)
                audioManager.PlaySfx(reelClip, audioManager.asReels[reelNumber]);
        }
        /// <summary>
        /// Called when the last reel stops, so the next spin starts counting from zero.
        /// </summary>
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Rows are filled from the queue in reverse. With 3 rows, row 0 takes queue[2] and
                // row 2 takes queue[0].
                int reverseIndex = currentSlotMachine.Rows() - 1 - i;
                if (queueIconResult[reverseIndex] == 8021)
                {//免費遊戲轉換圖示：編號8021
                    SetIconOnRow(reelStartingIndex + i, checkFreeSpinTypeSymbol());
                }
                else
                {
                    SetIconOnRow(reelStartingIndex + i, queueIconResult[reverseIndex]);
                }
            }
        }

        /// <summary>
        /// Maps free spin type 6 to icon 12 and type 7 to icon 13. Any other type yields 1.
        /// </summary>
        private int checkFreeSpinTypeSymbol()
        {
            int myType = 1;
            switch (((Room3500SpinManager)(spinManager)).GetFreeSpinType())
            {
                case 6:
                    myType = 12;
                    break;
                case 7:
                    myType = 13;
                    break;
            }
            return myType;
        }
        protected override void RandomizeNonVisibleIcons()
        {
            if (spinManager.enterFreeSpinMode)
            {
                // Slot 0 of the free-spin pool is overwritten, so hidden icons show the current
                // type's symbol.
                randomFSIconPool[0] = checkFreeSpinTypeSymbol();
            }
            int[] icons = spinManager.currentMode == SlotMachineCore.GameMode.NORMAL ? randomSlotIconPool : randomFSIconPool;
            // Indices below Rows() are the visible icons set from the queue; only the rest are
            // randomized.
            for (int i = currentSlotMachine.Rows(); i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(icons);
            }
        }

        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                // The offset is overSpinDeltaY times (1 − curve). If the curve returns 0.5, the
                // reel sits half the overshoot below its rest position.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps the reel to its exact rest position, since the loop can exit before the curve
            // reaches its end.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    // The music fades only on a spin with no win, after a 2-second delay. The
                    // tween id is kept in fadeOutBGMTween.
                    if (spinManager.slotdata.totalWin == 0)
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                spinManager.inSpinning = false;
                ResetStats();
                yield break;
            }
        }
    }
}
