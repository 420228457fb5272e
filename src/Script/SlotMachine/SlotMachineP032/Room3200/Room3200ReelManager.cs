/*
 * Customises reel behaviour for Room 3200: per-reel stop sounds that escalate as jackpot, bonus or
 * scatter icons land, z ordering of scatter, wild and jackpot icons, the icon set used for
 * non-visible positions, and the bounce-back at the end of a stop. The static counters are shared
 * by every reel instance across one spin. ReelBounceBack zeroes them through ResetStats once the
 * last reel settles, so PlayReelStopSoundScheme starts from fresh counts at the next spin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class Room3200ReelManager : ReelManagerV3
    {
        /// <summary>
        /// These are static, so all reel instances add to the same counts during a spin. The
        /// jackpot, bonus and scatter counts also serve as 1-based indexes into their clip arrays.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        #region Inherit Member
        protected override void Start()
        {
            base.Start();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // This default clip is replaced only when a checked icon is on this reel and, for
            // counted icons, CheckCanPlaySoundScheme accepts the reel number and count.
            AudioClip reelStopClip = audioManager.clip.reelStopSfx[0];

            // Icons are checked in fixed priority: jackpot, wild, bonus, scatter. A reel holding
            // several of them counts only toward the first; for example, a reel with jackpot and
            // scatter raises jackpotCounter alone.
            if (IsReelContains((int)ICON3200.JACKPOT) == true)
            {
                jackpotCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234) == true)
                    reelStopClip = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
            }
            else if (IsReelContains((int)ICON3200.WILD) == true)
            {
                // Wild swaps the clip without counting or any scheme check.
                reelStopClip = audioManager.clip.reelWildSFX[0];
            }
            else if (IsReelContains((int)ICON3200.BONUS) == true)
            {
                bonusCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234) == true)
                    reelStopClip = audioManager.clip.reelBonusSFX[bonusCounter-1];
            }
            else if (IsReelContains((int)ICON3200.SCATTER) == true)
            {
                scatterCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234) == true)
                    reelStopClip = audioManager.clip.reelScatterSFX[scatterCounter-1];
            }

            audioManager.PlaySfx(reelStopClip, audioManager.asReels[reelNumber]);
        }

        protected override void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                SlotIconManager slot = GetSlotIconManagerOnRow(i);

                if (slot.Icon == (int)ICON3200.SCATTER)
                {
                    // Scatter icons go 0.3 further into negative z than wild and jackpot, and
                    // other icons keep their z. With three rows and coverFromUp true, rows 0 to 2
                    // get -0.05, -0.10 and -0.15 (scatter -0.35, -0.40 and -0.45). With it false,
                    // the order flips to -0.15, -0.10 and -0.05.
                    slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, ((coverFromUp == true ? i+1 : currentSlotMachine.Rows() - i) * -0.05f) - 0.3f);
                }
                else if (slot.Icon == (int)ICON3200.WILD || slot.Icon == (int)ICON3200.JACKPOT)
                {
                    slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, (coverFromUp == true ? i+1 : currentSlotMachine.Rows() - i) * -0.05f);
                }
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] nonVisibleIconArray = new int[]{
                800
            };

            // Hands StackedSymbol a single candidate icon, 800, together with the arguments 12 and
            // 20.
            StackedSymbol(nonVisibleIconArray, 12, 20);
        }

        protected override IEnumerator ReelBounceBack()
        {
            // Immediate stops and normal stops use separate bounce durations.
            var bounceBackTime = stopReelParams.isImmediately == true ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                // The offset shrinks as the curve rises. Where the curve returns 0 at the start
                // and 1 at the end, the reel starts at originalReelsPosition minus overSpinDeltaY
                // and eases back to originalReelsPosition.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1-bounceBackCurve.Evaluate(timer/bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

			// The last loop pass used a timer below the duration, so the reel is snapped to its
			// exact rest position before the stop is reported.
			transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

			if (stopReelParams.isLastReel == true)
			{
                Debug.Log("this is the last reel.");
                if(audioManager != null)
				    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                else{
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }

                spinManager.inSpinning = false;
                // The counters are static, so zeroing them once here, on the last reel only,
                // clears them for every reel before the next spin.
                ResetStats();
            }
        }
        #endregion
    }   
}
