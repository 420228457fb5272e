/*
 * Controls how a single reel of this room stops, settles and counts special symbols for reel-stop
 * sound schemes. A stop request either finishes the reel at once or, for smooth stops, first snaps
 * it to a whole-symbol position and queues the result icons. A second request then completes it.
 * Completion places the result icons, drops the reel below its rest position and starts a
 * bounce-back coroutine that eases it up. The bounce-back then reports the stop and, on the last
 * reel, clears the static symbol counters that every reel shares during a spin.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5500ReelManager : ReelManagerV3
    {

        /// <summary>
        /// These counters are static, so every reel instance adds to the same totals across one
        /// spin until ResetStats runs on the last reel.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            if (IsReelContains(1))
            {
                if (audioManager.clip.reelWildSFX.Length > 0)
                {
                    AudioClip clip = audioManager.clip.reelWildSFX[0];
                }
            }

            // Only one of the three counters is increased per reel, checked in this order. The
            // counter value minus one selects the clip, so each clip array must cover the highest
            // count the check allows.
            if (IsReelContains(5))
            {
                jackpotCounter++;

                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
                {
                    AudioClip clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    AudioClip clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    AudioClip clip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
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

        protected override IEnumerator ReelBounceBack()
        {
            // The bounce length depends on whether this stop was immediate.
            float _bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < _bounceBackTime)
            {
                // The offset below rest shrinks as the curve rises. With overSpinDeltaY 0.3 and a
                // curve value of 0.5 at half time, the reel sits 0.15 below its rest position.
                transform.localPosition = new Vector3(transform.localPosition.x, (originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / _bounceBackTime))), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // This snaps the reel exactly to rest, because the last frame seldom lands at exactly
            // time 1.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            // The shared counters are cleared only after the last reel settles, so the counts
            // cover the whole spin.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                ResetStats();
            }
        }

        /// <summary>
        /// When there was no win, a fade is scheduled after 2 seconds and its tween id is stored in
        /// fadeOutBGMTween. Any win leaves the music alone. Without an audioManager, the audio
        /// manager singleton's fade is used instead, without checking the win.
        /// </summary>
        public void FadeOutBgm()
        {
            if (audioManager != null)
            {
                if (spinManager.slotdata.totalWin == 0)
                {
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, () => AudioMixerFadeOutBGM()).id;

                }
            }
            else
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
            }
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            if (!_isSpinning)
            {
                return;
            }

            // A repeat request while a smooth stop is pending either raises the speed to the
            // smooth-stop speed or finishes the reel straight away. A speed of 0 or below falls
            // back to maxSpeed.
            if (isSetStopSpining)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }

                return;
            }

            #region reel stopper

            // A mismatched number is logged and then adopted, so later stop logic uses the number
            // it was called with.
            if (this.reelNumber != reelNumber)
            {
                Debug.LogWarning("Reel number does not match. Make sure the reel number is set correctly.\n" +
                    "<color=cyan>Target: " + gameObject.name + "</color> " +
                    "<color=magenta>SetNumber: " + this.reelNumber + "</color> " +
                    "<color=yellow>ReceiveNumber: " + reelNumber + "</color>");
                this.reelNumber = reelNumber;
            }

            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Immediate stops without smooth stopping, and automatic stops without smooth
            // stopping, complete at once. The rest continue to the smooth-stop setup.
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
            else if (!useSmoothStop_Auto)
            {
                ReelCompleteSpinning();
                return;
            }
            #endregion

            #region Modified "STOP NEAREST" reels
            //NOTE: 
            // this is important because this will sort of "scroll" the desired icons 
            // it can also avoid exposing highsymbols
            int nearByStepCount = (int)(Mathf.Abs(transform.localPosition.y - originalReelsPosition) / symbolYDistance);
            // Moves the reel by whole symbol steps. With an offset of 2.7 from rest and a symbol
            // distance of 1, it steps twice, moving up by 2, so icons stay aligned to rows.
            transform.localPosition = transform.localPosition + new Vector3(0, nearByStepCount * symbolYDistance, 0);
            CopyPartToBeginSection(nearByStepCount, currentSlotMachine.Rows() + 1);
            SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);
            // This flag makes the next stop request take the early branch above instead of redoing
            // this setup.
            isSetStopSpining = true;
            #endregion
        }


        /// <summary>
        /// Stops the reel for good. It clears the spinning and pending-stop flags, sets the speed
        /// to 0, places the final icons for the active stop mode, then sets the reel one overspin
        /// below rest for the bounce-back to recover.
        /// </summary>
        protected override void ReelCompleteSpinning()
        {
            #region Stop Reel Completely

            _isSpinning = false;

            isSetStopSpining = false;
            reelOption.reelSpeed = 0;

            if (isReelBlur) SetReelBlur(false);

            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    // With a smooth immediate stop, the row just below the visible rows gets the
                    // icon from the result section of symbolArray before the queue is applied.
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);
                }

                SetAllIconsFromTheQueue();
            }
            else if (useSmoothStop_Auto)
            {
                CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
            }
            else
            { 
                SetAllIconsFromTheQueue();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, (originalReelsPosition - reelOption.overSpinDeltaY), transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            // Any running bounce is stopped first, so two coroutines never fight over the reel
            // position.
            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
            #endregion
        }
    }
}
