/*
 * Drives one reel strip of a slot machine whose strip alternates real icons with blank (0)
 * positions. Awake sizes the scroll distance, and the fill methods keep the alternating pattern
 * when they randomize hidden icons and when they place a spin result. When a reel stops,
 * ReelCompleteSpinning writes the queued results into the visible rows and snaps the strip back.
 * It then plays a stop sound picked through static counters, starts a bounce-back and raises the
 * spin-complete event. The counters are static, so all reels share them until ResetStats clears
 * them.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2800ReelManager : ReelManagerV3
    {
        public static int scatterCounter; // For 3 and 5 scatter sfx
        public static int jackpotCounter; // For 3 and 5 scatter sfx
        public static int bonusCounter;
        public static int wildCounter;

        protected override void Awake()
        {
            base.Awake();
            // The two extra positions are the hidden rows above and below the visible ones. For
            // example, with 8 positions and 3 rows the strip scrolls 3 symbol spacings.
            reelLength = (slotReels.Length - currentSlotMachine.Rows() - 2) * symbolYDistance;
            reelEndsPositionY = originalReelsPosition - reelLength;
        }

        protected override void SetRandomIcons()
        {
            for (int i = 0; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(randomSlotIconPool); // Random Whole Icons
                // Even indexes get a random icon and odd indexes get 0. With 5 positions, 0, 2 and
                // 4 are random and 1 and 3 are blank.
                if (i + 1 < symbolArray.Length) // Randomize Alternatively
                {
                    ++i;
                    symbolArray[i].Icon = 0;
                }
            }
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // This default clip stays unless a check below replaces it. The wild check runs last,
            // so it wins when both match.
            AudioClip stopSfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(2)) // From right to left ( ◯◯[2]02)
            {
                bonusCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter,
                    1, ReelPattern.R3_123, false))
                {
                    // The clip is picked by how many matches came before. The first match plays
                    // clip 0 and the second plays clip 1.
                    stopSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            
            if (IsReelContains(8201)) //From left to right (◯[1]010)
            {
                wildCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, wildCounter, 1, ReelPattern.R3_123, false))
                {
                    stopSfx = audioManager.clip.reelWildSFX[0];
                }
            }

            audioManager.PlaySfx(stopSfx, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        public override void StartReelAnimation(string label = null)
        {
            base.StartReelAnimation(label);
        }

        protected override void ReelCompleteSpinning()
        {
            _isSpinning = false;
            isSetStopSpining = false;

            reelOption.reelSpeed = 0;

            SetAllIconsFromTheQueue();

            // reset reel position
            transform.localPosition = new Vector3(transform.localPosition.x,
                originalReelsPosition - reelOption.overSpinDeltaY,
                transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            ((Extra.ICustomEffect)currentSlotMachine).customReelClimax[reelNumber].SetActive(false);

            if (stopReelParams.playStopReelSfx)
                PlayReelStopSoundScheme(stopReelParams.reelNumber);

            // Any running bounce is stopped first, so two coroutines never move the transform at
            // once.
            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);

            Controller.SlotMachineEvent.DoReelSpinComplete(reelNumber);
        }

        public override void SetAllIconsFromTheQueue()
        {
            // Results start at position 1 because position 0 is the hidden row above the window.
            SetAllIconsFromTheQueue(1);
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Results are written in reverse order. With 3 rows, queueIconResult[2] goes to
                // position 1 and queueIconResult[0] goes to position 3.
                SetIconOnRow((reelStartingIndex + i), queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }

            // When the first result holds an icon, hidden positions 0 and 4 are blanked. Otherwise
            // they get random icons, which keeps the strip alternating.
            if (queueIconResult[0] != 0)
            {
                symbolArray[0].Icon = 0;
                symbolArray[4].Icon = 0;
            }
            else
            {
                symbolArray[0].RandomizeIcon(randomSlotIconPool);
                symbolArray[4].RandomizeIcon(randomSlotIconPool);
            }
        }

        protected override void RandomizeNonVisibleIcons()
        {
            // Filling continues after position 4. If position 4 holds an icon, position 5 is
            // forced blank and the alternation restarts at 6.
            int randomIconFirstIndex = 5;
            if (symbolArray[4].Icon != 0) // if 4 is not same as 0, 5 must be 0, and randomize 6 & 7
            {
                symbolArray[5].Icon = 0;
                randomIconFirstIndex = 6;
            }

            for (int i = randomIconFirstIndex; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(randomSlotIconPool); // Random Whole Icons
                if (i + 1 < symbolArray.Length) // Randomize Alternatively
                {
                    ++i;
                    symbolArray[i].Icon = 0;
                }
            }
        }

        protected override void CopyPartToBeginSection()
        {
            int length = currentSlotMachine.Rows() + 2;
            // This takes the last Rows()+2 positions. With 8 positions and 3 rows, it copies
            // positions 3 to 7.
            int posFirstIndex = symbolArray.Length - currentSlotMachine.Rows() - 2;
            CopyPartToBeginSection(posFirstIndex, length);
        }

        public override void StartFreeSpinsReelAnimation()
        {
            // skip 0 and 4 (upper and lower)
            for (int i = 1; i < currentSlotMachine.Rows() + 1; i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().AnimateFreeSpinIcon();
            }
        }
        
        public override void ZoomSymbolOfType(int symbol)
        {
            for (int i = 0; i < queueIconResult.Length; i++)
            {
                if (queueIconResult[i] == symbol)
                {
                    // Queue index i maps to row Rows()-i, the same reversal used when the results
                    // were written. With 3 rows, index 0 zooms row 3.
                    ZoomSymbolInRow(currentSlotMachine.Rows() - i);
                }
            }
        }
    }
}
