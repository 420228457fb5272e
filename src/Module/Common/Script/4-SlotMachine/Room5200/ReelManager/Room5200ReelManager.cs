/*
 * Picks a stop sound for each reel and animates the reel settling back after it stops. Static
 * counters, shared by every instance, track how many reels so far held jackpot, scatter or bonus
 * symbols, and each count picks the clip index for its symbol type. After the last reel settles,
 * ResetStats zeroes the counters, so each spin counts from scratch.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5200ReelManager : ReelManagerV3
    {
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The plain stop clip is the default; a wild clip replaces it only when the wild array
            // is non-empty.
            AudioClip reelSfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length != 0)
            {
                reelSfx = audioManager.clip.reelWildSFX[0];
            }
            
            // Because of the else-if chain, each reel stop advances at most one counter, and
            // jackpot wins over scatter and bonus.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
                {
                    // The count selects the clip, so a second jackpot reel (count 2) plays
                    // reelJackpotSFX[1].
                    reelSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }

            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    reelSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    reelSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            
            // A null clip is skipped rather than passed to PlaySfx.
            if(reelSfx != null)
                audioManager.PlaySfx(reelSfx, audioManager.asReels[reelNumber]);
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
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
        
            float timer = 0;
            while (timer < bounceBackTime)
            {
                // The reel sits overSpinDeltaY times (1 minus the curve value) below its rest
                // height. With a delta of 40 and a curve value of 0.25, that is 30 below.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact rest height, since the loop can end short of it.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                
                if(audioManager != null)
                {
                    // The background music fades after 2 seconds only when the spin won nothing.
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

                // Clears the shared counters for the next spin.
                ResetStats();
            }
        }

    }
}
