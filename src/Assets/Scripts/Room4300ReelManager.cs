/*
 * Chooses the sound played as each reel stops, and eases the reel back to its rest position after
 * overspin. Static counters, shared by every reel instance, track how many stopped reels held each
 * feature icon during a spin. PlayReelStopSoundScheme increments them reel by reel, and the last
 * reel's ReelBounceBack clears them through ResetStats. That last reel also ends the spinning
 * state and may fade the background music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using LuaInterface;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
  public class Room4300ReelManager : ReelManagerV3 {

        /// <summary>
        /// Static, so the count accumulates across all reel instances until ResetStats clears it.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber) {
            // Check feature first since it has higher priority over normal SFX
            AudioClip featureSFX = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0) {
                featureSFX = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5)) {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                                                           jackpotCounter,
                                                           3,
                                                           ReelPattern.R5_135)) {
                    featureSFX = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2)) {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                                                           scatterCounter, 
                                                           3,
                                                           ReelPattern.R5_135)) {
                    featureSFX = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3)) {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber,
                                                           bonusCounter,
                                                           3,
                                                           ReelPattern.R5_12345)) {
                    // Bonus icons reuse the scatter clip array, indexed by bonusCounter.
                    featureSFX = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (featureSFX != null) {
                audioManager.PlaySfx(featureSFX, audioManager.asReels[reelNumber]);
            }
        }

        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
      
        protected override IEnumerator ReelBounceBack() {
            // Immediate stops use bounceBackTime_Immediate, and all other stops use
            // bounceBackTime_Auto.
            float bounceBackTime = (stopReelParams.isImmediately) ? 
                bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0;
            while (timer < bounceBackTime) {
                // y = original - overSpinDeltaY * (1 - curve(t/T)); e.g. delta 0.5 with the curve
                // at 0.4 gives original - 0.3, and y reaches original when the curve reaches 1.
                transform.localPosition = new Vector3(transform.localPosition.x,
                                                      originalReelsPosition -
                                                           reelOption.overSpinDeltaY *
                                                           (1 - bounceBackCurve.Evaluate(timer /
                                                                                         bounceBackTime)),
                                                      transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
			// Snaps to the exact rest position, because the loop ends on elapsed time and may stop
			// before the curve's end.
			transform.localPosition = new Vector3(transform.localPosition.x,
                                                  originalReelsPosition,
                                                  transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel) {
                Debug.Log("this is the last reel.");
                if (audioManager != null) {
                    // With a room audio manager, music fades 2 s after the last reel only on a
                    // zero win, and the tween id is kept in fadeOutBGMTween.
                    if (spinManager.slotdata.totalWin == 0) {
                        fadeOutBGMTween = LeanTween.delayedCall(this.gameObject, 2.0f, AudioMixerFadeOutBGM).id;
                    }
                }
                else {
                    // Without a room audio manager, the shared SM_AudioManager fades the music
                    // whatever the win.
                    SM_AudioManager.Instance.PlayBGMFadeOut();
                }

                spinManager.inSpinning = false;
                // Clears the shared counters so the next spin's sound scheme counts from zero.
                ResetStats();
            }
        }
  }
}
