/*
 * Chooses reel-stop sounds for this room and runs the bounce-back motion as a reel settles. The
 * icon counters are static, so all reel instances add to the same totals during a spin. Each
 * stopping reel that holds a tracked icon raises its counter, and that counter picks which clip in
 * the sequence plays. When the last reel finishes bouncing, the spin is marked as ended and the
 * counters are cleared for the next spin.
 */
namespace ValbeTia.SlotMachine
{
    using System.Collections;
    using UnityEngine;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room4100ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Shared by every reel instance and reset only in ResetStats, which runs after the last
        /// reel stops.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Starts from the default stop clip, swaps in the wild clip if the reel holds icon 1, then
        /// lets icon 5, 25 or 3 override it in that order of priority. The counter is 1-based, so
        /// the second reel showing icon 5 uses reelJackpotSFX[1]. A reel holding several tracked
        /// icons raises only the first matching counter.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip sfx = audioManager.clip.reelStopSfx[0];
            if (this.IsReelContains(1) && audioManager.clip.reelWildSFX.Length != 0)
            {
                sfx = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5))
            {
                jackpotCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter))
                {
                    sfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter))
                {
                    sfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                // The bonus check passes a minimum of 3 and a five-reel pattern to the
                // sound-scheme check, and picks its clip from the scatter clip array.
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345))
                {
                    sfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (sfx != null)
            {
                audioManager.PlaySfx(sfx, audioManager.asReels[reelNumber]);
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
        /// Moves the reel from below its rest position back up over bounceBackTime. The offset is
        /// overSpinDeltaY times (1 minus the curve value); when the curve returns 0.25, the reel
        /// sits 0.75 × overSpinDeltaY below rest. The final assignment snaps it exactly to rest
        /// after the loop.
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ?
                this.bounceBackTime_Immediate : this.bounceBackTime_Auto;

            float timer = 0f;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x
                    , originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime))
                    , transform.localPosition.z);

                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            // Reports the stop only after the reel has snapped to rest.
            this.DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    // With no win, the background music fades out after a 2 s delay; the tween id
                    // is stored so it can be referenced later.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;

                this.ResetStats();
            }
        }
    }
}
