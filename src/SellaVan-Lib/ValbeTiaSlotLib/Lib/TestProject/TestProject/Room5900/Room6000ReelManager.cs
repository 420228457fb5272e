/*
 * Picks the reel-stop sound for each stopping reel and runs the bounce-back that settles a reel at
 * its rest height. Four static counters, shared by all reels, track how many stopped reels so far
 * held jackpot, scatter or bonus symbols. PlayReelStopSoundScheme raises at most one counter per
 * reel and uses it to index a clip array. ReelBounceBack eases the reel back to rest and reports
 * the stop. On the last reel it also handles the background-music fade, marks spinning as finished
 * and resets the counters.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6000ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so every reel instance shares these counts until ResetStats clears them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        protected override void Start()
        {
            base.Start();
        }

        public override void StartReelAnimation(string label = null)
        {
            base.StartReelAnimation(label);
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Default clip, kept when no special symbol or sound scheme applies.
            AudioClip reelSfx = audioManager.clip.reelStopSfx[0];

            // Checks run in the order jackpot, scatter, bonus. A reel holding several of them
            // counts only toward the first.
            if (IsReelContains((int)P06005Symbol5900.Jackpot))
            {
                jackpotCounter++;
                bool canPlaySfx = CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135, false);

                if (canPlaySfx == true)
                {
                    // The counter is already incremented, so the second jackpot reel plays
                    // reelJackpotSFX[1] when CheckCanPlaySoundScheme allows it.
                    reelSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains((int)P06005Symbol5900.Scatter))
            {
                scatterCounter++;
                bool canPlaySfx = CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_12345, false);

                if (canPlaySfx == true)
                {
                    reelSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains((int)P06005Symbol5900.Bonus))//Bonus
            {
                bonusCounter++;
                bool canPlaySfx = CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false);

                if (canPlaySfx == true)
                {
                    // Bonus reels index the reelScatterSFX array by bonusCounter.
                    reelSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            // A null clip plays nothing.
            if (reelSfx != null)
            {
                audioManager.PlaySfx(reelSfx, audioManager.asReels[reelNumber]);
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
            // Immediate stops and automatic stops each use their own bounce duration.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;

            while (timer < bounceBackTime)
            {
                // The reel sits overSpinDeltaY*(1-curve) below rest; a curve value of 0.5 places
                // it half the overshoot below.
                transform.localPosition = new Vector3(transform.localPosition.x, this.originalReelsPosition - this.reelOption.overSpinDeltaY * (1 - this.bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps exactly to rest, because the loop exits on a frame before the curve is
            // evaluated at the full duration.
            transform.localPosition = new Vector3(transform.localPosition.x, this.originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        // Only a zero-win spin schedules the music fade, 2 seconds later. The
                        // tween id is stored in fadeOutBGMTween.
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    // Without an audioManager, the fade goes through SM_AudioManager.Instance
                    // instead, whatever the win was.
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }

                spinManager.inSpinning = false;
                // Counters reset only after the last reel, so counts build up across all reels of
                // one spin.
                ResetStats();
            }
        }
    }
}
