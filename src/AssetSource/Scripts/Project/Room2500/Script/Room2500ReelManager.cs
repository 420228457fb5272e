/*
 * Drives one reel strip whose symbols alternate with blank slots (icon 0), so real symbols are
 * separated by gaps. When a spin ends, the reel writes the queued result into the visible rows,
 * fills the slots around them, snaps back into place and starts a bounce-back coroutine. Stop
 * sounds depend on whether the visible rows hold a bonus (3) or wild (8201) symbol. The counters
 * behind those sounds are static, so every reel instance shares them until ResetStats clears them.
 */
using UnityEngine;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2500ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so each reel that stops adds to the same totals; they must be reset between
        /// spins.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        //--------------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // Travel distance leaves out Rows plus two symbols, e.g. 20 reels with 3 rows gives 15
            // symbol heights.
            reelLength = (slotReels.Length - currentSlotMachine.Rows() - 2) * symbolYDistance;
            reelEndsPositionY = originalReelsPosition - reelLength;
        }

        //--------------------------------------------------------------------
        protected override void SetRandomIcons()
        {
            // Even indices get random symbols and odd indices are blanked, e.g. with length 5,
            // slots 0, 2 and 4 are random and slots 1 and 3 are blank.
            for (int index = 0; index < symbolArray.Length; index++)
            {
                symbolArray[index].RandomizeIcon(randomSlotIconPool);
                if (index + 1 < symbolArray.Length)
                {
                    ++index;
                    symbolArray[index].Icon = 0;
                }
            }
        }

        //---------------------------------------------------------------
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Default clip; a wild match below overrides a bonus match if both apply.
            AudioClip clip = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(3))
            {
                // Incremented before the check, so the first bonus reel selects reelBonusSFX[0]
                // through bonusCounter - 1.
                ++bonusCounter;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 2, ReelPattern.R3_123, false))
                {
                    clip = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }

            if (IsReelContains(8201))
            {
                ++wildCounter;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, wildCounter, 1, ReelPattern.R3_123, false))
                {
                    clip = audioManager.clip.reelWildSFX[0];
                }
            }

            audioManager.PlaySfx(clip,
                audioManager.asReels[reelNumber],
                false);
        }

        //--------------------------------------------------------------
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        //--------------------------------------------------------------
        public override void StartReelAnimation(string label = null)
        {
            base.StartReelAnimation(label);
        }

        //---------------------------------------------------------
        protected override void ReelCompleteSpinning()
        {
            // Spin flags are cleared before icons are set and the reel is repositioned.
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0;

            SetAllIconsFromTheQueue();
            this.transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);
            RepositionHighSymbol(repositionSymbolArray, coverFromUp);
            ((ValbeTia.SlotMachine.Extra.ICustomEffect)currentSlotMachine).customReelClimax[reelNumber].SetActive(false);

            if (stopReelParams.playStopReelSfx)
            {
                PlayReelStopSoundScheme(stopReelParams.reelNumber);
            }

            // Stops any running bounce so two bounce coroutines never move the reel together.
            if (bounceBackCo != null)
            {
                StopCoroutine(bounceBackCo);
            }
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
        }

        //---------------------------------------------------------
        public override void SetAllIconsFromTheQueue()
        {
            // Visible rows start at index 1, leaving index 0 as the slot above them.
            SetAllIconsFromTheQueue(1);
        }

        //---------------------------------------------------------
        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // The queue is written in reverse: with 3 rows, index 1 gets queue[2], index 2
                // gets queue[1], and index 3 gets queue[0].
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }


            // If queue[0] holds a symbol, slots 0 and 4 are blanked; if it is blank, both get
            // random symbols.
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

        //---------------------------------------------------------
        protected override void RandomizeNonVisibleIcons()
        {
            // Continues the alternation after slot 4: if slot 4 has a symbol, slot 5 is blanked
            // and randomizing starts at 6.
            int startingIndex = 5;
            if (symbolArray[4].Icon != 0)
            {
                symbolArray[5].Icon = 0;
                startingIndex = 6;
            }

            for (int index = startingIndex; index < symbolArray.Length; index++)
            {
                symbolArray[index].RandomizeIcon(randomSlotIconPool);
                if (index + 1 < symbolArray.Length)
                {
                    ++index;
                    symbolArray[index].Icon = 0;
                }
            }
        }

        //----------------------------------------------------
        public override bool IsReelContains(int code)
        {
            // Scans only the visible rows, indices 1 to Rows.
            for (int i = 1; i <= currentSlotMachine.Rows(); i++)
            {
                // The wild code counts only when it sits at index 2; any other code matches in any
                // visible row.
                if (symbolArray[i].Icon == code && code == 8201 && i == 2)
                {
                    return true;
                }

                if (symbolArray[i].Icon == code && code != 8201)
                {
                    return true;
                }
            }

            return false;
        }

        //---------------------------------------------------------------
        protected override void CopyPartToBeginSection()
        {
            // Copies the last Rows + 2 symbols to the start, e.g. length 20 with 3 rows copies 5
            // symbols starting at index 15.
            int extraVisibleSymbol = currentSlotMachine.Rows() + 2;
            int startingIndex = symbolArray.Length - currentSlotMachine.Rows() - 2;

            CopyPartToBeginSection(startingIndex, extraVisibleSymbol);
        }
    }
}
