/*
 * Handles reel stops for this room: it chooses and plays each reel's stop sound and eases the reel
 * back after overspin. The counters are static and shared by every instance, so each stopping reel
 * adds to a running count, across the spin, of reels showing a given icon. The last reel's
 * bounce-back resets the counters through ResetStats, marks spinning as finished and may fade the
 * background music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine
{
    public class Room4200ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so this count is shared by all reels until ResetStats clears it.
        /// </summary>
        public static int scatterCounter = 0; // used for sound in ReelStopSoundScheme
        public static int jackpotCounter = 0; // used for sound in ReelStopSoundScheme
        public static int bonusCounter = 0; // used for sound in ReelStopSoundScheme
        public static int wildCounter = 0; // used for sound in ReelStopSoundScheme

        /// <summary>
        /// Starts from the default stop clip, and later checks can override it. An 8201 icon
        /// selects the first wild clip if one exists. After that only the first of icons 5, 25 or 3
        /// found on this reel is counted, and if CheckCanPlaySoundScheme allows it the clip at
        /// counter - 1 is used; for example, the second reel with icon 25 picks reelScatterSFX[1].
        /// Icon 3 also draws from reelScatterSFX.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip soundScheme = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(8201) && audioManager.clip.reelWildSFX.Length > 0)
            {
                soundScheme = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(5) == true)
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                    jackpotCounter, 3, ReelPattern.R5_123, false))
                {
                    soundScheme = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25) == true)
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                    scatterCounter, 3, ReelPattern.R5_12345, false))
                {
                    soundScheme = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3) == true)
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                        bonusCounter, 3, ReelPattern.R5_12345, false))
                {
                    soundScheme = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            if (soundScheme != null)
                audioManager.PlaySfx(soundScheme, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        /// <summary>
        /// Each frame sets y to original - overSpinDeltaY * (1 - curve(t / duration)), so the
        /// offset shrinks as the curve rises toward 1. The final assignment snaps the reel exactly
        /// into place wherever the last frame landed. A forced stop uses the immediate duration.
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition -
                    reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition,
                transform.localPosition.z);
            DelegateThisReelStop();
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    // With a nonzero win no fade is scheduled here; the delayed call's id is
                    // stored in fadeOutBGMTween.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                    SM_AudioManager.Instance.PlayBGMFadeOut(1.0f, 2f);
                spinManager.inSpinning = false;
                // Clearing only after the last reel lets every reel in one spin see the
                // accumulated counts.
                ResetStats();
            }
        }
    }
}
