/*
 * Customises reel behaviour for this room: it picks a stop sound for each reel from the symbols it
 * landed on, runs the bounce-back once a reel stops, and fills the visible rows from the result
 * queue, swapping icon 1 for an icon chosen by free-spin type. The counters are static, so all
 * reels of this class share them. They grow as successive reels in one spin show jackpot or
 * scatter symbols, so the clip chosen depends on how many earlier reels held that symbol.
 * ResetStats clears them when the last reel finishes bouncing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using DG.Tweening;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room3901ReelManager : ReelManagerV3 {
        //Effect
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        //phat am thanh khi reel dung
        //Custom reel stop SFX for Dreams of Arnerican
        //Dreams of American
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            //phat am thanh reel mac dinh voi gia tri thap nhat
            var sfx = audioManager.clip.reelStopSfx[0];

            //Phat am thanh reel khi co wild co trong reel
            if (IsReelContains(1))
            {
                // The wild sound replaces the default one, but a jackpot or scatter sound below
                // can still override it.
                sfx = audioManager.clip.reelWildSFX[0];
            }

            //Phat am thanh reel khi co Jackpot
            if (IsReelContains(5))
            {
                // Counts the reels with a jackpot symbol so far this spin and picks the clip at
                // counter - 1, so the third such reel uses reelJackpotSFX[2], when
                // CheckCanPlaySoundScheme allows it.
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter,
                    3, ReelPattern.R5_123))
                    sfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
            }
            else if (IsReelContains(25))
            {
                // Scatter is only checked when this reel has no jackpot symbol.
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter,
                    3, ReelPattern.R5_12345, true))
                    sfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
            }

            audioManager.PlaySfx(sfx, audioManager.asReels[reelNumber]);
        }

        protected override IEnumerator ReelBounceBack()
        {
            // An immediate stop and an automatic stop use separate bounce durations.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                // A curve value of 0 puts the reel overSpinDeltaY below its rest height, and a
                // value of 1 puts it at rest.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact rest height, since the loop can end before the curve reaches its
            // final value.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                //Stop BGM
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        // With no win, the music fades out after 2 seconds through a LeanTween
                        // delayed call, and the tween id is kept.
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                // Clears the spinning flag and resets the shared counters so the next spin counts
                // from zero.
                spinManager.inSpinning = false;
                ResetStats();
            }
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int displayRow = currentSlotMachine.Rows() - 1 - i;
                // The queue is read in reverse: with 3 rows, i = 0 reads queueIconResult[2] into
                // row reelStartingIndex.
                if (queueIconResult[displayRow] == 1)
                {
                    SetIconOnRow(reelStartingIndex + i, checkFreeSpinTypeSymbol());
                    continue;
                }
                SetIconOnRow(reelStartingIndex + i, queueIconResult[displayRow]);
            }
        }

        /// <summary>
        /// Maps free-spin types 1 to 7 to icons 10 to 16; any other type keeps icon 1.
        /// </summary>
        int checkFreeSpinTypeSymbol()
        {
            var icon = 1;
            switch (((ReelSpinManagerV3)spinManager).GetFreeSpinType())
            {
                case 1:
                    icon = 10;
                    break;
                case 2:
                    icon = 11;
                    break;
                case 3:
                    icon = 12;
                    break;
                case 4:
                    icon = 13;
                    break;
                case 5:
                    icon = 14;
                    break;
                case 6:
                    icon = 15;
                    break;
                case 7:
                    icon = 16;
                    break;
                default:
                    icon = 1;
                    break;
            }
            return icon;
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
    }
}
