/*
 * Runs one reel of a slot room. When the reel stops, it picks a stop sound from the symbol ids the
 * reel holds, and counts those hits in static counters that every instance of this class shares.
 * It fills the reel's rows from the result queue and gives certain win symbols a random animation.
 * After the overshoot bounce it reports the stop. On the last reel it ends the spin and clears the
 * counters, so counts don't carry into the next spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5402ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so hits add up across all reels within one spin until ResetStats runs.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        static Room5402ReelManager()
        {
        }

        /// <summary>
        /// 真正停下时判断播放音效
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The wild clip is only a default, and any later branch overwrites it. Jackpot id 5
            // takes priority over 25, then 3, and at most one counter increases per stop.
            AudioClip sfx = null;
            if (IsReelContains(1) && this.audioManager.clip.reelWildSFX.Length > 0)
            {
                sfx = this.audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5)) //if its jackpot play jackpot sfx
            {
                Room5402ReelManager.jackpotCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, Room5402ReelManager.jackpotCounter, 3, ReelPattern.R5_135))
                {
                    // The counter is one-based, so the first hit uses clip 0. For example,
                    // jackpots on reels 1 and 3 make the counter 2 at the second stop, which
                    // selects reelJackpotSFX[1].
                    sfx = this.audioManager.clip.reelJackpotSFX[Room5402ReelManager.jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25)) //if its scatter play scatter sfx
            {
                Room5402ReelManager.scatterCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, Room5402ReelManager.scatterCounter, 3, ReelPattern.R5_12345))
                {
                    sfx = this.audioManager.clip.reelScatterSFX[Room5402ReelManager.scatterCounter - 1];
                }
            }
            else if (IsReelContains(3)) //if its freespin play freespin sfx
            {
                Room5402ReelManager.bonusCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, Room5402ReelManager.bonusCounter, 3, ReelPattern.R5_234))
                {
                    sfx = this.audioManager.clip.reelScatterSFX[Room5402ReelManager.bonusCounter - 1];
                }
            }

            if (sfx != null)
            {
                // Plays the clip on the audio source that belongs to this reel number.
                this.audioManager.PlaySfx(sfx, this.audioManager.asReels[reelNumber], false);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            // Fills rows in reverse queue order. With 3 rows, row offset 0 gets queue[2] and
            // offset 2 gets queue[0].
            for (int i = 0; i < currentSlotMachine.Rows(); ++i)
            {
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }

            if (IsReelContains(801301))
            {
                for (int i = 0; i < currentSlotMachine.Rows(); ++i)
                {
                    if (symbolArray[i].Icon == 801301)
                    {
                        if (symbolArray[i].name == "Slot01-win" || symbolArray[i].name == "Slot11-win" ||
                            symbolArray[i].name == "Slot02-win" || symbolArray[i].name == "Slot12-win" ||
                            symbolArray[i].name == "Slot03-win" || symbolArray[i].name == "Slot13-win" ||
                            symbolArray[i].name == "Slot04-win" || symbolArray[i].name == "Slot14-win" ||
                            symbolArray[i].name == "Slot05-win" || symbolArray[i].name == "Slot015-win")
                        {
                            // The integer Random.Range excludes its maximum. So a is 0 or 1, and
                            // wildID ends up in 101–104 or 201–204, each about half the time.
                            int a = Random.Range(0, 2);
                            int wildID = Random.Range(101, 105);
                            if (a == 0) wildID = Random.Range(201, 205);

                            symbolArray[i].GetSpriteAnimator().Play(wildID.ToString());
                        }
                    }
                }
            }
        }

        protected override IEnumerator ReelBounceBack()
        {
            // An immediate stop and an automatic stop use separate bounce durations.
            float transitionTime = (stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto);
            float timer = 0.0f;

            while (timer < transitionTime)
            {
                // The reel sits overSpinDeltaY*(1-curve) below rest. With a delta of 20 and a
                // curve value of 0.5, it is 10 units low.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / transitionTime)), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact rest position, because the loop can end before the curve reaches
            // its final value.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            // Reports the stop only after the reel has settled.
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        // On a losing spin, the music fades after a 2-second delay. The tween id
                        // is kept in fadeOutBGMTween.
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2.0f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    // When there is no local audio manager, the shared instance fades the music
                    // instead.
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;

                // Clears the shared counters so the next spin starts counting from zero.
                ResetStats();
            }
        }
    }
}
