/*
 * Picks the stop sound for each reel of this room and eases a landed reel back to its rest height.
 * The static counters are shared by every reel instance, so each reel that holds a given icon
 * raises the count passed to CommonFunction.CheckCanPlaySoundScheme for later reels. ResetStats
 * clears them when the last reel finishes its bounce-back, ready for the next spin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3800ReelManager : ReelManagerV3
    {
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Starts from the default stop clip and switches to the wild clip when icon 21 is present.
        /// A jackpot clip (icon 5) or scatter clip (icon 24) then replaces it if
        /// CheckCanPlaySoundScheme allows. The counter picks the clip: the second reel holding icon
        /// 5 gives jackpotCounter 2 and reelJackpotSFX[1].
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelClip = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(21))
            {
                reelClip = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234))
                {
                    reelClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(24))
            {
                // Reached only through the else branch, so a reel holding both icon 5 and icon 24
                // counts toward the jackpot alone.
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, true))
                {
                    reelClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }

                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    var icon = symbolArray[i].Icon;
                }
            }

            audioManager.PlaySfx(reelClip, audioManager.asReels[reelNumber]);
        }
        
        
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
        
        protected override System.Collections.IEnumerator ReelBounceBack()
        {
            // Eases the reel from overSpinDeltaY below rest back to originalReelsPosition along
            // bounceBackCurve. With a curve value of 0.5 and overSpinDeltaY 0.3, the reel sits
            // 0.15 below rest.
            float bounceBackTime = stopReelParams.isImmediately ? this.bounceBackTime_Immediate : this.bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                this.transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps exactly to rest, because the loop ends before the timer reaches
            // bounceBackTime.
            this.transform.localPosition = new Vector3(transform.localPosition.x,
                originalReelsPosition,
                transform.localPosition.z);
            DelegateThisReelStop();
            // Only the last reel ends the spin. With no win the BGM fades after 2 seconds, then
            // inSpinning is cleared and the shared counters are reset.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                
                if (this.audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0 )
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(this.gameObject, 2f, this.AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
