/*
 * A Room5401 reel that picks a stop sound from the symbols it landed, changes the art of 801301
 * symbols, and eases back into place after overshooting. The static counters are shared by every
 * reel instance. jackpotCounter, scatterCounter and bonusCounter count the stopped reels in a spin
 * that held icons 5, 25 and 3. The last reel's bounce-back calls ResetStats to clear them for the
 * next spin. Each counter also indexes the clip for that hit, so sounds follow the order in which
 * reels stop.
 */
using System;
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine
{
    public class Room5401ReelManager : ReelManagerV3
    {
        public static int scatterCounter;
        public static int jackpotCounter;

        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// The normal stop clip is the default, and the wild clip replaces it when icon 1 is on the
        /// reel. Then only the first of icons 5, 25 and 3 found raises its counter. If
        /// CheckCanPlaySoundScheme allows, that icon picks the clip at counter - 1; for example,
        /// the second reel with icon 25 uses reelScatterSFX[1].
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip sfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0)
            {
                sfx = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5))
            {
                ++jackpotCounter;

                if( CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135) )
                    sfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
            }
            else if (IsReelContains(25))
            {
                ++scatterCounter;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                    sfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
            }
            else if (IsReelContains(3))
            {
                ++bonusCounter;

                if( CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234) )
                     sfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
            }

            if (sfx != null)
                audioManager.PlaySfx(sfx, audioManager.asReels[reelNumber]);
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
            // Normal
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Rows are filled from the queue in reverse: with 3 rows, row 0 gets
                // queueIconResult[2] and row 2 gets queueIconResult[0].
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]); 
            }

            // Change Magic Wild (801301) Image 
            if (IsReelContains(801301)) 
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if (symbolArray[i].Icon == 801301)
                    {

                        if (symbolArray[i].name == "Slot01-win" || symbolArray[i].name == "Slot11-win" ||
                            symbolArray[i].name == "Slot02-win" || symbolArray[i].name == "Slot12-win" ||
                            symbolArray[i].name == "Slot03-win" || symbolArray[i].name == "Slot13-win" ||
                            symbolArray[i].name == "Slot04-win" || symbolArray[i].name == "Slot14-win" ||
                            symbolArray[i].name == "Slot05-win" || symbolArray[i].name == "Slot015-win")
                        {
                            // A coin flip picks a clip named 101 to 104 or 201 to 204, because
                            // integer Random.Range excludes its upper bound.
                            int nRandom = UnityEngine.Random.Range(0, 2);
                            int value = UnityEngine.Random.Range(101, 105);

                            if (nRandom == 0)
                                value = UnityEngine.Random.Range(201, 205);

                            symbolArray[i].GetSpriteAnimator().Play(value.ToString());
                        }
                    }
                }
            }
        }

        protected override IEnumerator ReelBounceBack()
        {
            // The reel's Y is offset below originalReelsPosition by overSpinDeltaY times one minus
            // the curve value. The offset shrinks over the immediate or auto duration.
            float bounceBackTime = (stopReelParams.isImmediately) ? bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0.0f;

            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Y is snapped to the rest position in case the last frame fell short of it.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            // The stop is reported only once the reel is back at rest.
            DelegateThisReelStop();

            // Only the last reel handles the music. With an audio manager, it schedules a BGM fade
            // after 2 seconds when the spin won nothing; without one, it fades through
            // SM_AudioManager regardless of the win. It then clears inSpinning and the shared
            // counters.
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
