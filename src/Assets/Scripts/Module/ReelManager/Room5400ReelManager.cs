/*
 * Chooses a stop sound for each reel by the symbols it lands on, and runs this room's stop
 * sequence. StopSpinningReel either ends the spin at once or first aligns the strip to whole
 * symbols and marks it as stopping, so a second call finishes it. ReelCompleteSpinning fills the
 * final icons, puts the reel past its rest point and starts ReelBounceBack. ReelBounceBack eases
 * the reel back to rest and, on the last reel, clears the static sound counters.
 */
using UnityEngine;
using ValbeTia.Utils;
using System.Collections;

namespace ValbeTia.SlotMachine
{
    public class Room5400ReelManager : ReelManagerV3
    {
        #region SlotMachine SoundScheme
        /// <summary>
        /// These counters are static, so every reel of this type adds to the same totals during a
        /// spin. ReelBounceBack clears them only after the last reel settles.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Later checks override earlier ones, so a jackpot, scatter or bonus clip replaces the
        /// wild clip. The else-if chain means a reel holding both 5 and 25 counts only toward
        /// jackpotCounter.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = null;

            if (this.IsReelContains(1))
            {
                if (this.audioManager.clip.reelWildSFX.Length != 0)
                {
                    clip = this.audioManager.clip.reelWildSFX[0];
                }
            }

            if (this.IsReelContains(5))
            {
                jackpotCounter++;
                // The counter is raised before the check, so it also picks the clip: the first
                // jackpot reel gives jackpotCounter 1 and plays reelJackpotSFX[0].
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
                {
                    clip = this.audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (this.IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clip = this.audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (this.IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    // Bonus reels index reelScatterSFX by bonusCounter, which is counted apart
                    // from scatterCounter.
                    clip = this.audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            

            // A reel with none of the checked symbols, or one the check rejects, plays nothing.
            if (clip != null) this.audioManager.PlaySfx(clip, this.audioManager.asReels[reelNumber]);
        }
        #endregion

        #region Reset Stats

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        #endregion
        /// <summary>
        /// Stop params are used for both timing and last-reel handling, so StopSpinningReel must
        /// have filled them before ReelCompleteSpinning starts this coroutine.
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0f;
            while (timer < bounceBackTime)
            {
                // The gap below the rest position shrinks as the curve rises, e.g. overSpinDeltaY
                // 20 and curve value 0.5 put the reel 10 below originalReelsPosition.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop usually ends before the curve reaches time 1, so the reel is snapped to the
            // exact rest position.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();
            // The counters are reset here so the next spin's sound scheme starts from zero.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                this.ResetStats();
            }
        }

        public void FadeOutBgm()
        {
            if (audioManager != null)
            {
                // After a win no fade is set up; with no win the fade runs after a 2 second delay,
                // and its tween id is kept in fadeOutBGMTween.
                if (spinManager.slotdata.totalWin == 0)
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
            }
            else
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
            }
        }


        #region Custom StopSpinningReel
        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            if (!_isSpinning)
                return;

            // A second stop call while stopping either raises the speed to the immediate
            // smooth-stop speed or ends the spin at once.
            if (isSetStopSpining) // the reels already set to stop (except the last 2 symbols), and need to finish spinning.
            {
                if (useSmoothStop_Immediate)
                {
                    // A smooth-stop speed of zero or less falls back to maxSpeed.
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }
                return;
            }

            // On a mismatch the received number is kept, so later sound lookups use the caller's
            // reel index.
            if (this.reelNumber != reelNumber)
            {
                Debug.LogWarning($"Reel number does not match. Make sure the reel number is set correctly.\n" +
                    $"<color=cyan>Target: {gameObject.name}</color> " +
                    $"<color=magenta>SetNumber: {this.reelNumber}</color> " +
                    $"<color=yellow>ReceiveNumber: {reelNumber}</color>");
                this.reelNumber = reelNumber;
            }
            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Only the smooth paths go on to align the strip; the others finish at once and
            // return.
            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                    return;
                }
            }
            else
            {
                if (!useSmoothStop_Auto)
                {
                    ReelCompleteSpinning();
                    return;
                }
            }

            // The offset is the whole number of symbols travelled, e.g. a drift of 250 with
            // symbolYDistance 100 gives 2, and the position moves by 200.
            int offset = (int)(Mathf.Abs(this.transform.localPosition.y - this.originalReelsPosition) / symbolYDistance);

            transform.localPosition += new Vector3(0, offset * symbolYDistance, 0);

            // Copy the current last 2 rows of icons to the end and set them stop spinning.
            CopyPartToBeginSection(offset, currentSlotMachine.Rows() + 1); // + 1 is important!!! you won't see the last or second to last symbol if you don't +1
            SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);
            // This flag sends the next StopSpinningReel call into the finishing branch at the top.
            isSetStopSpining = true;
        }
        #endregion
        /// <summary>
        /// Clearing _isSpinning makes later StopSpinningReel calls return at once.
        /// </summary>
        protected override void ReelCompleteSpinning()
        {
            _isSpinning = false;
            isSetStopSpining = false;

            reelOption.reelSpeed = 0f;

            if (isReelBlur)
                SetReelBlur(false);

            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    // With Rows 3 and slotResultSpacing 1, row 3 takes the icon of symbolArray[7].
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);
                }
                SetAllIconsFromTheQueue();
            }
            else
            {
                if (useSmoothStop_Auto)
                {
                    // With Rows 3, slotResultSpacing 1 and 20 symbols, this passes 4 and 16.
                    CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
                }
                else
                {
                    SetAllIconsFromTheQueue();
                }
            }

            // The reel is placed overSpinDeltaY below rest, which is where ReelBounceBack starts.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            // Any earlier bounce is stopped so that two coroutines don't both move the reel.
            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
        }
    }
}
