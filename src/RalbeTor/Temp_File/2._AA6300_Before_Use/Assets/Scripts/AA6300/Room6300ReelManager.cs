/*
 * Picks the stop sound for each reel from the symbols that land on it, and counts jackpot, scatter
 * and bonus reels across the spin in static counters. It then eases the reel back from its
 * overspin position. When the last reel settles, it fades the background music if the spin won
 * nothing, clears the spinning flag and resets the counters.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6300ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so every reel instance adds to the same counts during a spin. ResetStats clears
        /// them when the last reel stops.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// The wild clip replaces the default stop clip. After that, symbol 5 takes priority over
        /// 2, and 2 over 3, so only one counter rises per reel. The nth counted reel uses clip n-1:
        /// a third scatter reel plays reelScatterSFX[2]. Bonus reels also draw from the scatter
        /// clips.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = audioManager.clip.reelStopSfx[reelNumber];
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0)
            {
                clip = audioManager.clip.reelWildSFX[reelNumber];
            }
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345))
                {
                    clip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (clip != null)
            {
                audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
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
                // The offset is overSpinDeltaY times (1 - curve(t)). As the curve goes from 0 to
                // 1, the reel moves from full overspin back to its rest height.
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), gameObject.transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Sets the exact rest height, because the timed loop can stop a frame short of the
            // curve's end.
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, originalReelsPosition, gameObject.transform.localPosition.z);
            DelegateThisReelStop();
            // Only the last reel clears inSpinning and the counters, so those stay set until the
            // whole spin has stopped.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }
                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
