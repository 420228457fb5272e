/*
 * Chooses each reel's stop sound from the special icons on that reel and animates the reel's
 * bounce back to its rest position. Jackpot, scatter and bonus hits are tallied in static counters
 * shared by every instance, so each stopping reel sees the running count from earlier reels in the
 * same spin. When the last reel finishes bouncing, it may schedule a music fade, clears the
 * spinning flag and resets the counters for the next spin.
 */
namespace ValbeTia.SlotMachine
{
    using UnityEngine;
    using System.Collections;
    using ValbeTia.Utils;

    public class Room4500ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so all reels of this class add to the same tallies during a spin.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip tempReelStopSfx = audioManager.clip.reelStopSfx[0];
            // A wild only replaces the default clip, so a later jackpot, scatter or bonus match
            // overrides it.
            if (IsReelContains((int)ICON.WILD))
            {
                if (0 < audioManager.clip.reelWildSFX.Length)
                {
                    tempReelStopSfx = audioManager.clip.reelWildSFX[0];
                }
            }
            // Because of the else-if chain, a reel raises at most one of the three counters.
            if (IsReelContains((int)ICON.JP))
            {
                ++jackpotCounter;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135, false))
                {
                    // The tally selects the clip: the second jackpot reel has jackpotCounter 2 and
                    // plays reelJackpotSFX[1].
                    tempReelStopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains((int)ICON.SCATTER))
            {
                ++scatterCounter;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, false))
                {
                    tempReelStopSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains((int)ICON.BONUS))
            {
                ++bonusCounter;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345, false))
                {
                    tempReelStopSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (tempReelStopSfx != null)
            {
                audioManager.PlaySfx(tempReelStopSfx, audioManager.asReels[reelNumber], false);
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
            float bounceBackTime = (stopReelParams.isImmediately) ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;

            while (timer < bounceBackTime)
            {
                // The offset below rest is overSpinDeltaY times one minus the curve value, so it
                // shrinks to zero as the curve nears 1.
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1.0f - this.bounceBackCurve.Evaluate(timer / bounceBackTime)), this.transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop can end with the timer past the duration, so the reel is snapped exactly to
            // rest.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, originalReelsPosition, this.transform.localPosition.z);

            DelegateThisReelStop();
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        // This runs only when the spin won nothing; the tween id is kept in
                        // fadeOutBGMTween.
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2.0f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;
                // Zeroes the shared tallies so the next spin's sound choices start fresh.
                ResetStats();
            }
        }
    }
}
