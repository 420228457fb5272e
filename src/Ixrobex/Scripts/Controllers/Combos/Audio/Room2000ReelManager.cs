/*
 * Chooses the stop sound for each reel, fills the off-screen rows with random filler symbols, and
 * writes the spin result onto the visible rows when a reel stops. Awake builds two filler pools
 * once; RandomizeNonVisibleIcons draws from them and SetAllIconsFromTheQueue uses the raw symbol
 * groups. ReelCompleteSpinning runs the stop sequence: it halts the reel, lays out icons,
 * overwrites the visible rows through SetActualResult, then plays the sound and starts the bounce
 * coroutine. The three counters are static, so every reel of this type shares them until
 * ResetStats zeroes them.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2000ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Each stopping reel that shows the matching symbol increments its counter. The counter
        /// minus one then indexes the matching SFX array, so the sound rises with each further hit
        /// in the same spin.
        /// </summary>
        public static int scatterCounter = 0, jackpotCounter = 0, bonusCounter = 0;
        private int[] specialSymbolPool = new int[] { 2, 5 }; // level 5 wild that doesnt belong to high symbol pool
        private int[] highSymbolPool = new int[] { 1, 201, 202, 203, 204, 205 }; //the extreme free game only show high symbols
        private int[] lowSymbolPool = new int[] { 101, 102, 103, 104, 105, 106 }; //show pool of low symbol

        private int[] noSpecialPool;
        private int[] withSpecialPool;

        int minSpecialInterval = 5;
        protected override void Awake()
        {
            base.Awake();
            repositionSymbolArray = new int[] { 1, 2, 5, 201, 202 };

            // Reels numbered 3 and up drop symbol 5 from the special pool, so only reels 0 to 2
            // can show it as filler.
            if (reelNumber >= 3)
            {
                specialSymbolPool = new int[] { 2 };
            }

            //create final symbol pool for randomization

            //without special symbols
            noSpecialPool = new int[lowSymbolPool.Length * 2 + highSymbolPool.Length];
            // Each low symbol is copied in twice, which gives low symbols double weight. With the
            // current pools, noSpecialPool holds 6*2+6 = 18 entries and withSpecialPool holds 20
            // entries, or 19 on reels numbered 3 and up.
            withSpecialPool = new int[lowSymbolPool.Length * 2 + highSymbolPool.Length + specialSymbolPool.Length];

            lowSymbolPool.CopyTo(noSpecialPool, 0);
            lowSymbolPool.CopyTo(noSpecialPool, lowSymbolPool.Length);
            highSymbolPool.CopyTo(noSpecialPool, lowSymbolPool.Length * 2);

            lowSymbolPool.CopyTo(withSpecialPool, 0);
            lowSymbolPool.CopyTo(withSpecialPool, lowSymbolPool.Length);
            highSymbolPool.CopyTo(withSpecialPool, lowSymbolPool.Length * 2);
            specialSymbolPool.CopyTo(withSpecialPool, lowSymbolPool.Length * 2 + highSymbolPool.Length);

        }

        /// <summary>
        /// Symbol 5 is checked first, then 2, then 1. A reel that shows several of them only
        /// advances the counter of the first match. When no condition passes, the sound stays at
        /// reelStopSfx[0].
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip currentSfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(5))//JACKPOT DETERMINATION
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))
                {
                    currentSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2)) //SCATTERED SYMBOLS DETERMINATION 
            {
                scatterCounter++;
                Debug.Log("Scatter Counter : " + scatterCounter);
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    currentSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(1))
            {
                currentSfx = audioManager.clip.reelWildSFX[0];
            }
            // The sound plays on this reel's own audio source, indexed by the reel number passed
            // in.
            audioManager.PlaySfx(currentSfx, audioManager.asReels[reelNumber]);
        }


        public override void ResetStats()
        {
            scatterCounter = bonusCounter = jackpotCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            // The counter starts at the interval, so the first filler row may draw a special
            // symbol. The next five rows then use noSpecialPool, and the counter reaches 5 again
            // on the sixth. In normal play, at most one filler row in every six can hold a special
            // symbol; other modes never get one.
            int specialIntervalCounter = minSpecialInterval;
            for (int k = currentSlotMachine.Rows() + 1; k < symbolArray.Length; k++)
            {
                if (spinManager.currentMode == SpinManager.Mode.NORMAL_GAME)
                {
                    if (specialIntervalCounter < minSpecialInterval)
                    {
                        symbolArray[k].RandomizeIcon(noSpecialPool);
                        specialIntervalCounter++;
                    }
                    else
                    {
                        symbolArray[k].RandomizeIcon(withSpecialPool);
                        specialIntervalCounter = 0;
                    }

                }
                else
                    symbolArray[k].RandomizeIcon(noSpecialPool);
            }
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            // Queue results are stored in reverse row order. With 3 rows, row 0 reads queue[2] and
            // row 2 reads queue[0].
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (queueIconResult[currentSlotMachine.Rows() - 1 - i] == 8021) //8021 is the reference to level 2 wild
                {
                    // Random.Range(0, 2) returns 0 or 1, so the high pool and the low pool are
                    // each picked half the time.
                    symbolArray[reelStartingIndex + i].RandomizeIcon(Random.Range(0, 2) == 0 ? highSymbolPool : lowSymbolPool);
                }
                else
                {
                    SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
                }

            }
        }

        /// <summary>
        /// Unlike SetAllIconsFromTheQueue, this writes rows 0 to Rows()-1 with no starting offset,
        /// and it turns the placeholder into symbol 1 instead of a random symbol.
        /// </summary>
        private void SetActualResult()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (queueIconResult[currentSlotMachine.Rows() - 1 - i] == 8021) //8021 is the reference to level 2 wild
                {
                    int wildIconResult = 1;
                    SetIconOnRow(i, wildIconResult);
                }
                else
                {
                    SetIconOnRow(i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
                }

            }
        }

        protected override void ReelCompleteSpinning()
        {
            _isSpinning = false;
            isSetStopSpining = false;

            reelOption.reelSpeed = 0.0f;
            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);
                }
                SetAllIconsFromTheQueue();
            }
            else
            {
                if (useSmoothStop_Auto)
                {
                    CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing,
                        symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
                }
                else
                {
                    SetAllIconsFromTheQueue();
                }
            }

            // This runs after both stop paths, so the visible rows always end up holding the
            // queued result, whichever smooth-stop option was used.
            SetActualResult();

            Room2000DragonEffect.GetInstance().DisableEffectOnReel(reelNumber);

            // The reel is left lowered by overSpinDeltaY when the bounce coroutine starts.
            transform.localPosition = new Vector3(transform.localPosition.x,
                originalReelsPosition - reelOption.overSpinDeltaY,
                transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            ((ICustomEffect)currentSlotMachine).customReelClimax[reelNumber].SetActive(false);

            if (stopReelParams.playStopReelSfx)
                PlayReelStopSoundScheme(stopReelParams.reelNumber);

            // Any earlier bounce is stopped first, so two bounce coroutines never move the same
            // reel at once.
            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
        }
    }

}
