/*
 * Drives one slot room's reels: it picks the stop sound for each reel, eases a reel back from its
 * overspin, and places result icons in reversed row order. Static counters for jackpot, burn
 * (scatter) and freespin (bonus) icons are shared by every reel of this type. Each stopping reel
 * raises at most one of them, and that count picks the clip to play. After the last reel's bounce
 * ends, ResetStats zeroes the counters so the next spin starts fresh.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.ReelSetupManager;


namespace ValbeTia.SlotMachine
{
    public class Room5100ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so each reel's stop adds to one running tally for the whole spin rather than a
        /// per-reel value.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        [SerializeField] private int count = 0;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The default clip can be replaced by the wild clip, and then by a jackpot, scatter or
            // bonus clip, so the last match wins.
            AudioClip stopSfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains((int)ReelSetupManager.IconType.wolf) ||
                IsReelContains((int)ReelSetupManager.IconType.wild))
            {
                if (audioManager.clip.reelWildSFX.Length > 0)
                {
                    stopSfx = audioManager.clip.reelWildSFX[0];
                }
            }

            // The else-if chain means jackpot beats burn and burn beats freespin, and a reel
            // counts toward only one category.
            if (IsReelContains((int)ReelSetupManager.IconType.jackpot))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3,
                        ReelPattern.R6_123, false))
                {
                    // The counter works as a 1-based position into the clip array. For example,
                    // the third jackpot reel gives jackpotCounter 3 and plays reelJackpotSFX[2].
                    stopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains((int) IconType.burn))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3,
                        ReelPattern.R6_123, false))
                {
                    stopSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains((int) IconType.freespin))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3,
                        ReelPattern.R6_123, false))
                {
                    stopSfx = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }

            if (stopSfx != null)
            {
                audioManager.PlaySfx(stopSfx, audioManager.asReels[reelNumber], false);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        override protected IEnumerator ReelBounceBack()
        {
            // Immediate stops use a different bounce duration from automatic ones.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            var timer = 0f;
            while (timer < bounceBackTime)
            {
                // The offset is overSpinDeltaY times (1 - curve). With a delta of 20 and a curve
                // value of 0.5, the reel sits 10 units below its rest position.
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop can end before the curve reaches 1, so the reel snaps exactly to rest
            // before reporting that it has stopped.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition,
                transform.localPosition.z);
            DelegateThisReelStop();

            // Only the final reel ends the spin. With no win it fades the background music, then
            // clears inSpinning and the shared counters.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                
                if(audioManager != null)
                {
                    if(spinManager.slotdata.totalWin == 0)
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
                else
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                spinManager.inSpinning = false;
                ResetStats();
            }
        }

        public void PlayJackpotStopEffect(int symbol)
        {
            // queueIconResult is stored bottom-up. With 3 rows, entry 0 maps to GetSymbol(2).
            for (int i = 0; i < queueIconResult.Length; i++)
            {
                if (queueIconResult[i] == symbol)
                {
                    GetSymbol(currentSlotMachine.Rows() - i - 1).GetComponentInChildren<tk2dSpriteAnimator>()
                        .Play(symbol + "-Stop");
                }
            }
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                // Uses the same reversal, so row 0 receives the last queue entry.
                SetIconOnRow(reelStartingIndex + row, queueIconResult[currentSlotMachine.Rows() - 1 - row]);
            }

            // Burn icons get sorting order 1, which changes their draw order relative to
            // neighbouring symbols.
            for (var index = 0; index < currentSlotMachine.Rows(); index++)
            {
                if (symbolArray[index].Icon == (int)IconType.burn)
                {
                    symbolArray[index].GetSymbolObject()
                        .GetComponent<tk2dSprite>().SortingOrder = 1;
                }
            }
        }
    }
}
