/*
 * Drives one reel of a five-reel slot: it picks each reel's stop sound from the symbols that
 * landed, fills hidden positions with a stacked normal pool or, in free spins, a wild-only pool on
 * two chosen reels, and eases the reel back after overspin. The scatter and jackpot counters are
 * static, so every reel adds to the same tally during a spin. The last reel's bounce-back clears
 * them, ends the spinning flag and may fade the music when nothing was won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{


    public class Room4000ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so every reel instance shares them; they count reels showing the symbol in the
        /// current spin and are zeroed by ResetStats.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        Room4000SpinManager spinManager4000;

        /// <summary>
        /// Copy of the base free-spin pool taken in Awake, so RandomizeNonVisibleIcons can restore
        /// it after a wild-only override.
        /// </summary>
        int[] tempPool = new int[1];
        protected override void Awake()
        {
            spinManager4000 = FindObjectOfType<Room4000SpinManager>();
            tempPool = randomFSIconPool;
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Wild replaces the default clip, and an allowed jackpot or scatter clip then replaces
            // either.
            var sfxClip = audioManager.clip.reelStopSfx[0];

            if (IsReelContains((int)IconList.SndeWild))
            {
                sfxClip = audioManager.clip.reelWildSFX[0];
            }

            // Because of the else, jackpot wins over scatter: a reel holding both only advances
            // the jackpot count.
            if (IsReelContains((int)IconList.Jackpot))
            {
                jackpotCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false))
                {
                    // The counter picks the clip, so the second reel showing a jackpot gets
                    // reelJackpotSFX[1].
                    sfxClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains((int)IconList.Scatter)) 
            {
                scatterCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, true))
                {
                    sfxClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            audioManager.PlaySfx(sfxClip, audioManager.asReels[reelNumber], false);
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
            // Restore the saved pool first so a wild-only pool set on an earlier call does not
            // carry into this one.
            randomFSIconPool = tempPool;
            if (spinManager.enterFreeSpinMode)
            {
                // Each free-spin type forces two zero-based reels to draw only wilds; for example,
                // type 3 fills reels 2 and 3, and any other type keeps the saved pool.
                switch (spinManager4000.GetFreeSpinType())
                {
                    case 1:
                        if (reelNumber == 0 || reelNumber == 2)
                        {
                            randomFSIconPool = new int[] { (int)IconList.SndeWild };
                        }
                        break;

                    case 2:
                        if (reelNumber == 1 || reelNumber == 3)
                        {
                            randomFSIconPool = new int[] { (int)IconList.SndeWild };
                        }
                        break;

                    case 3:
                        if (reelNumber == 2 || reelNumber == 3)
                        {
                            randomFSIconPool = new int[] { (int)IconList.SndeWild };
                        }
                        break;

                    case 4:
                        if (reelNumber == 2 || reelNumber == 4)
                        {
                            randomFSIconPool = new int[] { (int)IconList.SndeWild };
                        }
                        break;

                    case 5:
                        if (reelNumber == 3 || reelNumber == 4)
                        {
                            randomFSIconPool = new int[] { (int)IconList.SndeWild };
                        }
                        break;
                    default:
                        break;
                }
                base.RandomizeNonVisibleIcons();
                return;
            }
            int[] normalPool = { (int)IconList.SndeWild, 201, 202, 203, 204, 101, 102, 103, 104, 105, 106 };
            StackedSymbol(normalPool, 7, 11);
        }

        protected override IEnumerator ReelBounceBack()
        {
            var bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            var timer = 0f;

            while (timer < bounceBackTime)
            {
                // The offset is overSpinDeltaY times one minus the curve value, so wherever the
                // curve reaches 1 the reel sits exactly at originalReelsPosition.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop can end before the curve reaches its end, so snap to the exact resting
            // position.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    // Only a spin with no win schedules the BGM fade, two seconds later, keeping
                    // the tween id in fadeOutBGMTween.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                // Clearing the counters here lets the next spin's sound scheme count from zero.
                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
