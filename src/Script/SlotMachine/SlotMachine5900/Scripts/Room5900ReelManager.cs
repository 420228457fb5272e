/*
 * Stops a reel and plays its stop sound: it picks one clip per reel by symbol priority and settles
 * the reel with a bounce. The counters are static, so all reel instances in a spin share them.
 * They go back to zero when the reel flagged as last finishes bouncing. StopSpinningReel stores
 * its parameters in stopReelParams, then either finishes at once or aligns the strip for a smooth
 * stop. ReelCompleteSpinning fills in the final icons, drops the reel below its rest position and
 * starts ReelBounceBack, which settles the reel and reports the stop.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5900ReelManager : ReelManagerV3
    {
        #region + Sound

        /// <summary>
        /// Being static, these counts build up across every reel of this class until ResetStats
        /// runs.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// Later checks override earlier ones. If id 5 is present and its check passes, that clip
        /// replaces the wild clip. The else-if chain then lets only one of ids 5, 25 and 3 count
        /// per reel.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelSound = null;

            // 1st priority Wild SFX
            if (IsReelContains(1))
            {
                // The wild sound is always the first clip in the array.
                if (audioManager.clip.reelWildSFX.Length > 0)
                    reelSound = audioManager.clip.reelWildSFX[0];
            }

            // 2nd priority Jackpot SFX
            if (IsReelContains(5))
            {
                // The counter goes up before the check, so it equals the number of reels so far
                // that hold this id. Example: on the second such reel, clip index 1 is used.
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15, false))
                {
                    reelSound = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            // 3rd priority Scatter SFX
            else if (IsReelContains(25))
            {
                // This is reached only when the reel has no id 5.
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, false))
                {
                    reelSound = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            // 4 Bonus SFX
            else if (IsReelContains(3))
            {
                // This is reached only when the reel has neither id 5 nor id 25.
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false))
                {
                    reelSound = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            // If no rule chose a clip, this reel stops silently.
            if (reelSound != null)
            {
                audioManager.PlaySfx(reelSound, audioManager.asReels[reelNumber], false);
            }
        }

        public override void ResetStats()
        {
            // Clears the shared counts so the next spin starts again from the first clip.
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
        #endregion        

        protected override IEnumerator ReelBounceBack()
        {
            // Immediate stops and automatic stops use separate bounce durations.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                // The y position is original minus overSpinDeltaY × (1 − curve(t)). Example: with
                // a delta of 0.3 and a curve value of 0.5, the reel sits 0.15 below its rest
                // height.
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The final snap puts the reel exactly at rest, whatever the last frame's time step
            // was.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();

            // The counters reset only after the last reel's bounce, so every earlier reel in the
            // spin sees the counts build up.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                ResetStats();
            }
        }

        public void FadeOutBgm()
        {
            if (audioManager != null)
            {
                // The background music fades after 2 s only when the spin won nothing, and the
                // tween id is kept in fadeOutBGMTween.
                if (spinManager.slotdata.totalWin == 0)
                {
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
            }
            else
            {
                // Without a local audio manager, the fade goes through the SM_AudioManager
                // singleton instead.
                SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
            }
        }

        /// <summary>
        /// Just like the original StopSpinningReel(), but instead of stopping all reels, use isLastReel (independent from third party) flag instead.
        /// This way you can decouple reelOption.numberOfReel from LineManager's slot machine cols settings. Otherwise, you would get NullReference exceptions 
        /// on last reel in GetAuto/ImmediateStopHeight() when the last reels is stoped before other adjacent reels.
        /// </summary>
        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            // Calls made while the reel is not spinning are ignored.
            if (!_isSpinning)
                return;

            // A second stop request while a smooth stop is pending either raises the speed to the
            // immediate smooth-stop speed or finishes the spin straight away.
            if (isSetStopSpining)
            {
                if (useSmoothStop_Immediate)
                {
                    // A smoothStopSpeed_Immediate of zero or less falls back to maxSpeed.
                    targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }
                return;
            }

            // The incoming reel number is taken over, so later sound and stop logic uses the
            // caller's index.
            if (this.reelNumber != reelNumber)
            {
                Debug.LogWarning("Reel number does not match. Make sure the reel number is set correctly."
                + "\n<color=cyan>Target: " + gameObject.name + "</color> <color=magenta>SetNumber: " + this.reelNumber + "</color> <color=yellow>ReceiveNumber: " + reelNumber + "</color>");
                this.reelNumber = reelNumber;
            }

            // ReelCompleteSpinning and ReelBounceBack read these parameters later.
            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Without the matching smooth-stop option, the reel completes at once and skips the
            // alignment below.
            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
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
            
            // Counts the whole symbol steps the reel has moved from rest. Example: an offset of
            // 3.7 with symbolYDistance 1.0 gives 3, and adding 3.0 moves the reel back toward
            // originalReelsPosition when it sits below it.
            int cols = (int)(Mathf.Abs(transform.localPosition.y - originalReelsPosition) / symbolYDistance);
            transform.localPosition += new Vector3(0f, cols * symbolYDistance, 0f);
            CopyPartToBeginSection(cols, currentSlotMachine.Rows() + 1);
            SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);

            // This flag sends any later call into the early branch above.
            isSetStopSpining = true;
        }

        protected override void ReelCompleteSpinning()
        {
            // Clearing both flags first makes further StopSpinningReel calls return early.
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0f;
            if (isReelBlur)
                SetReelBlur(false);

            if (stopReelParams.isImmediately)
            {
                // Example: with 3 rows and slotResultSpacing 1, the icon at symbolArray[7] is
                // placed on row 3.
                if (useSmoothStop_Immediate)
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);
                SetAllIconsFromTheQueue();
            }
            else
            {
                if (useSmoothStop_Auto)
                    CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing); // all Icons ready
                else
                    SetAllIconsFromTheQueue();
            }

            // The reel is left overSpinDeltaY below rest, which is the offset ReelBounceBack
            // starts from and removes.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            // Any earlier bounce is stopped so only one coroutine moves the reel.
            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
        }
    }
}
