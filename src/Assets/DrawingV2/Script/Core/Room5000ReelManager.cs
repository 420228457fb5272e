/*
 * Chooses each reel's stop sound from the icon ids the reel holds, animates the reel's bounce back
 * to its rest position after a stop, and refills the icons outside the shown rows. The counters
 * are static, so every reel instance adds to the same totals during a spin; the last reel's
 * bounce-back clears them through ResetStats so the next spin starts from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room5000ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Shared by all reels; each holds how many stopped reels so far in this spin contained the
        /// matching icon id, and it also picks the clip index.
        /// </summary>
        public static int scatterCounter;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        [SerializeField]
        private int count = 0;

        protected override void Awake()
        {
            //init
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The default clip is replaced by the wild clip when icon 1 is present, and then by a
            // counted clip if one of the checks below passes.
            AudioClip sfxReel = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0)
            {
                sfxReel = audioManager.clip.reelWildSFX[0];
            }


            // The else-if chain lets only one counter grow per reel, in the order 5, 25, 3; the
            // counter grows even when the check refuses the sound.
            if (IsReelContains(5))
            {
                jackpotCounter += 1;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R6_123))
                {
                    // Counter 3 on the third matching reel selects index 2.
                    sfxReel = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter += 1;

                if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R6_2345))
                {
                    sfxReel = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
                
            }
            else if (IsReelContains(3))
            {             
                bonusCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R6_123))
                {
                    sfxReel = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }    
            }


            if (sfxReel != null)
            {
                audioManager.PlaySfx(sfxReel, audioManager.asReels[reelNumber]);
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
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;

            while(timer < bounceBackTime)
            {
                // The reel sits overSpinDeltaY times (1 minus the curve value) below its rest
                // height, so with a delta of 20 and a curve value of 0.5 it is 10 units low.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer/ bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact rest height because the last frame seldom lands on timer equal to
            // bounceBackTime.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();

            //if it is last reel, trigger afterState
            if (stopReelParams.isLastReel == true)
            {
                //Final Callback, trigger by last reel
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    // A spin with no win fades the background music after a 2 second delay; the
                    // singleton path runs only when this reel has no audio manager.
                    if (spinManager.slotdata.totalWin == 0)
                    {   //start the fadeout time
                        this.fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;
                // Clears the shared counters only after the final reel has played its stop sound.
                ResetStats();
            }
        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] iconPool = (spinManager.currentMode == SlotMachineCore.GameMode.NORMAL ? randomSlotIconPool : randomFSIconPool);

            // Starts one row past Rows(), so the rows up to that index keep their icons.
            for (var i = currentSlotMachine.Rows() + 1; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(iconPool);
            }
            var extraIconArray = new[] { 201, 201, 201, 201, 201, 201, 201, 201 };

            if(spinManager.slotdata.freeSpinTotalCount > 0)
            {
                List<int> reelForNewSymbols = new List<int>();
                //randomize and assign new icon from FreeSpin Pool
                reelForNewSymbols = ((Room5000SpinManager)spinManager).FreeSpinReel();
                for(int i = 0; i < reelForNewSymbols.Count; i++)
                {
                    if(reelNumber == reelForNewSymbols[i])
                    {
                        // Starts at Rows(), one row earlier than the loop above, and the pool
                        // holds only 201, so each of these slots becomes 201 on the reels
                        // FreeSpinReel lists.
                        for (var j = currentSlotMachine.Rows(); j < symbolArray.Length; j++)
                        {
                            symbolArray[j].RandomizeIcon(extraIconArray);
                        }
                    }
                }
                
            }

        }
    }
}
