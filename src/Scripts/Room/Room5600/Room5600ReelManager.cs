/*
 * Picks and plays the stop sound for each reel as it lands, and tells wild features or symbols
 * about wild hits. The counters are static, so they are shared by all reels and build up over one
 * spin until the last reel resets them. ReelBounceBack eases the reel back from its overshoot,
 * reports the stop and, on the last reel, fades background music when nothing was won and ends the
 * spin.
 */
using ValbeTia.SlotMachine.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5600ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Shared across every instance and cleared only by ResetStats.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The default stop sound. Later branches overwrite it, so the last match wins.
            AudioClip tempAudioSFX = audioManager.clip.reelStopSfx[0];

            // Only the first matching branch of this chain runs. Icon 1 takes priority over 11–14.
            // The branches for 11–13 check the wild feature inside, while the branch for 14 checks
            // it in its condition.
            if (IsReelContains(1))
            {
                if (audioManager.clip.reelWildSFX.Length != 0)
                {
                    tempAudioSFX = audioManager.clip.reelWildSFX[0];
                }

                // Every row showing icon 1 on this reel gets WildHit, scanned from the bottom row
                // up.
                for (int rows = currentSlotMachine.Rows() - 1; rows >= 0; rows--)
                {
                    SlotIconManager slot = GetSlotIconManagerOnRow(rows);

                    if (slot.Icon == 1)
                    {
                        ((Room5600SymbolManager)slot).WildHit();
                    }
                }
            }
            else if (IsReelContains(11))
            {
                if (((Room5600SpinManager)spinManager).wildFeatures[reelNumber].isActiveAndEnabled)
                {
                    // While entering free spin mode, the hit animation is skipped, but the wild
                    // sound is still chosen.
                    if (!spinManager.enterFreeSpinMode)
                    {
                        ((Room5600SpinManager)spinManager).wildFeatures[reelNumber].PlaySymHit(11);
                    }
                    tempAudioSFX = audioManager.clip.reelWildSFX[1];
                }
            }
            else if (IsReelContains(12))
            {
                if (((Room5600SpinManager)spinManager).wildFeatures[reelNumber].isActiveAndEnabled)
                {
                    if (!spinManager.enterFreeSpinMode)
                    {
                        ((Room5600SpinManager)spinManager).wildFeatures[reelNumber].PlaySymHit(12);
                    }
                    tempAudioSFX = audioManager.clip.reelWildSFX[2];
                }
            }
            else if (IsReelContains(13))
            {
                if (((Room5600SpinManager)spinManager).wildFeatures[reelNumber].isActiveAndEnabled)
                {
                    if (!spinManager.enterFreeSpinMode)
                    {
                        ((Room5600SpinManager)spinManager).wildFeatures[reelNumber].PlaySymHit(13);
                    }
                    tempAudioSFX = audioManager.clip.reelWildSFX[3];
                }
            }
            else if ((IsReelContains(14) && ((Room5600SpinManager)spinManager).wildFeatures[reelNumber].isActiveAndEnabled))
            {
                if (!spinManager.enterFreeSpinMode)
                {
                    ((Room5600SpinManager)spinManager).wildFeatures[reelNumber].PlaySymHit(14);
                }
                tempAudioSFX = audioManager.clip.reelWildSFX[4];
            }

            // This check runs after the wild chain, so a match here overrides any wild sound. The
            // counter grows each time a reel holds icon 5, and the clip index follows it. For
            // example, the second such reel uses reelJackpotSFX[1] when CheckCanPlaySoundScheme
            // allows it.
            if (IsReelContains(5))
            {
                jackpotCounter++;

                // PLAY THIS SOUND FOR EVERY JACKPOT FOUND
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    tempAudioSFX = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                // Icon 2 is counted only when the reel does not hold icon 5.
                scatterCounter++;

                // PLAY THIS SOUND FOR EVERY SCATTER FOUND
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_135))
                {
                    tempAudioSFX = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            // A null clip, including a null default, plays nothing.
            if (tempAudioSFX != null)
            {
                audioManager.PlaySfx(tempAudioSFX, audioManager.asReels[reelNumber]);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        public override void ZoomSymbolInRow(int row)
        {
            // Scales the symbol from 1 to 1.4 over 0.2 seconds, then the completion callback
            // scales it back to 1 over another 0.2 seconds.
            CommonFunction.TweenScale(this, GetSymbol(row).GetSymbolObject(), Axis.XY, 1f, 1.4f, 0.2f, 0f,
            () =>
            {
                CommonFunction.TweenScale(this, GetSymbol(row).GetSymbolObject(), Axis.XY, 1.4f, 1f, 0.2f);

            });
        }

        protected override IEnumerator ReelBounceBack()
        {
            // An immediate stop uses the shorter-named immediate duration; otherwise the auto
            // duration is used.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0f;

            while (timer < bounceBackTime)
            {
                // The offset below the rest position is overSpinDeltaY × (1 − curve(t/T)). For
                // example, with overSpinDeltaY 0.5 and a curve value of 0.6 at mid-time, the reel
                // sits 0.2 below originalReelsPosition.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - (reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime))), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The final frame's timer can stop short of the duration, so the position is snapped
            // exactly to rest before the stop is reported.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    // With zero total win, the background music fades after a 2 second delayed
                    // call. The tween id is stored in fadeOutBGMTween.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }

                // The spin is marked finished and the shared counters are cleared only after the
                // last reel has landed.
                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
