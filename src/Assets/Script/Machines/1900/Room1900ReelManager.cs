/*
 * Sets up the reel strips and reel-stop effects for one slot machine layout, built on
 * ReelManagerV3. Icon 201 is kept in vertical stacks of three. Hidden filler is randomized so that
 * each 201 drawn is followed by two more 201s and then a different icon. After each reel stops,
 * the cells past the visible rows are patched so a partial 201 stack at the top or bottom edge
 * becomes complete, and any further 201s beyond it are replaced. Reel-stop sounds are chosen from
 * the icons on the stopping reel, using static counters that every instance shares until
 * ResetStats clears them.
 */
namespace ValbeTia.SlotMachine
{
    using ValbeTia.Utils;

    using UnityEngine;

    public class Room1900ReelManager : ReelManagerV3
    {
        /// <summary>
        /// These counters are static, so every reel manager of this class adds to the same totals;
        /// the index counter-1 means the first hit uses clip 0.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// A one-entry pool, used with RandomizeIcon to force a cell to 201.
        /// </summary>
        private int[] rhinoSymbolArray = new int[] { 201 };
        /// <summary>
        /// The same pool with 201 left out, used to end a 201 stack or clear a stray 201.
        /// </summary>
        private int[] otherSymbolArray = new int[] { 202, 203, 204, 205, 101, 102, 103, 104, 105 };
        /// <summary>
        /// The LeanTween id of the running retrigger pulse, so that StopRetriggerSymbolEffect can
        /// cancel it; each new pulse overwrites it.
        /// </summary>
        private int retriggerSymbolLTID;

        /// Upon load, do the padding in y axis here
        protected override void Awake()
        {
            // This is assigned before base.Awake, so any base setup that reads the spacing already
            // sees 6. The brush methods below also index from it.
            this.slotResultSpacing = 6;
            base.Awake();
        }

        /// <summary>
        /// Make this routine virtual as each machine has its own implementation
        /// Note added a new parameter "reelNumber" to this function for platypus.
        /// </summary>
        /// <param name="reelNumber"></param>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The plain stop clip is the fallback when no special icon qualifies.
            var sfxClip = this.audioManager.clip.reelStopSfx[0];

            // Icon 5 takes priority over icon 2, because the else means a reel holding both only
            // adds to jackpotCounter.
            if (this.IsReelContains(5))
            {
                ++jackpotCounter;

                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123))
                {
                    sfxClip = this.audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (this.IsReelContains(2))
            {
                ++scatterCounter;

                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    sfxClip = this.audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            // This check runs separately from the ones above, so a wild clip, if one exists,
            // replaces any jackpot or scatter clip chosen for the same reel.
            if (this.IsReelContains(1))
            {
                ++wildCounter;

                if(this.audioManager.clip.reelWildSFX.Length > 0)
                {
                    sfxClip = this.audioManager.clip.reelWildSFX[0];
                }
            }

            this.audioManager.PlaySfx(sfxClip, this.audioManager.asReels[reelNumber]);
        }

        /// Randomize those invisible icon = within slot icon range but not picked
        protected override void RandomizeNonVisibleIcons()
        {
            int[] iconIndexPool = (spinManager.currentMode == PlatypusSpinManager.SpinMode.Slot) ?
                                  this.randomSlotIconPool : this.randomFSIconPool;

            // Cells from 0 up to Rows() are left as they are; randomizing starts one past them.
            int start = currentSlotMachine.Rows() + 1;

            // If cell Rows() is already 201, the start moves past the 201s that follow it, so an
            // existing stack is not split.
            if (symbolArray[currentSlotMachine.Rows()].Icon == 201)
            {
                for (; symbolArray[start].Icon == 201; ++start);
            }

            for (int i = start; i < symbolArray.Length; ++i)
            {
                symbolArray[i].RandomizeIcon(iconIndexPool);

                if (symbolArray[i].Icon == 201)
                {
                    // A 201 drawn with fewer than three cells after it has no room for a full
                    // stack, so it is rerolled. For example, with Length 12 a 201 at i=9 gives 12
                    // >= 12, and it is replaced.
                    if (i + 3 >= symbolArray.Length)
                    {
                        if (symbolArray[i].Icon == 201)
                        {
                            symbolArray[i].RandomizeIcon(otherSymbolArray);
                        }
                    }
                    else
                    {
                        // The two cells after a drawn 201 are also set to 201, and the third is
                        // set to a different icon. Skipping i by 3 then keeps the loop from
                        // rerolling them.
                        symbolArray[i + 1].RandomizeIcon(rhinoSymbolArray);
                        symbolArray[i + 2].RandomizeIcon(rhinoSymbolArray);
                        symbolArray[i + 3].RandomizeIcon(otherSymbolArray);

                        i += 3;
                    }
                }
            }
        }

        /// <summary>
        /// For adjacent rows, although we only need to clone rows in pattern line
        /// but for simplicity, we just clone all of the previous visible rows
        /// </summary>
        /// <param name="startingIndex"></param>
        /// <param name="copyLength"></param>
        protected override void CopyPartToBeginSection(int startingIndex, int copyLength)
        {
            // Moves the tail starting at startingIndex down to index 0. For example, with Length
            // 12 and startingIndex 9, cells 9, 10 and 11 go to 0, 1 and 2. The loop runs upward,
            // so each source cell is read before any write can reach it.
            for (int i = startingIndex; i < symbolArray.Length; ++i)
            {
                symbolArray[i - startingIndex].Icon = symbolArray[i].Icon;
            }
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);

            // Runs after the base stop, so the queued results it reads belong to the reel that
            // just stopped.
            BrushBtmRhino();
            BrushTopRhino();
        }

        protected override void DelegateThisReelStop()
        {
            base.DelegateThisReelStop();

            // Only the first reel, and only a stop that is not immediate, looks for the retrigger
            // icon, and it stops at the first match.
            if (this.spinManager.enterFreeSpinMode && this.reelNumber == 0 && !this.stopReelParams.isImmediately)
            {
                for (int i=0; i<this.currentSlotMachine.Rows(); ++i)
                {
                    if (this.symbolArray[i].Icon == 23 ||
                        this.symbolArray[i].Icon == 2)
                    {
                        this.PlayRetriggerSymbolEffect(this.symbolArray[i].gameObject);
                        break;
                    }
                }
            }
        }

        public void StopRetriggerSymbolEffect()
        {
            LeanTween.cancel(this.retriggerSymbolLTID);

            for (int i = 0; i < this.currentSlotMachine.Rows(); ++i)
            {
                // Hides the frame that the pulse's completion callback showed on each visible row.
                this.symbolArray[i].transform.Find("frame").gameObject.SetActive(false);
            }
        }

        protected void PlayRetriggerSymbolEffect(GameObject target)
        {
            AnimationCurve curve = new AnimationCurve();

            // The curve rises from 0 to 1 at the midpoint and falls back to 0. Over the 0.5-second
            // tween, the scale therefore goes 1.0 → 1.5 → 1.0.
            curve.AddKey(new Keyframe(0.0f, 0.0f, 2.0f, 2.0f));
            curve.AddKey(new Keyframe(0.5f, 1.0f, 0.0f, 0.0f));
            curve.AddKey(new Keyframe(1.0f, 0.0f, 2.0f, 2.0f));

            this.retriggerSymbolLTID = LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.5f)
            .setOnUpdate((float modifier) =>
            {
                target.transform.localScale = Vector3.one * (1.0f + (curve.Evaluate(modifier) * 0.5f));
            })
            .setOnComplete(() =>
            {
                target.transform.Find("frame").gameObject.SetActive(true);
            })
            .id;
        }

        private void BrushBtmRhino()
        {
            int rhinoCnt = 0;

            // Counts the unbroken 201 results from the bottom visible row upward.
            for (int i = this.currentSlotMachine.Rows() - 1; i >= 0; --i)
            {
                if (this.GetQueuedIconResult(i) != 201) break;

                ++rhinoCnt;
            }

            int brushableBtmIdx = 0;

            // Tops a partial stack up to three using cells counted down from
            // Rows()+slotResultSpacing-1. For example, with Rows()=3, a count of 1 sets cells 8
            // and 7 to 201, and brushing starts at 6. A count of 0 or 3 needs no extra 201s.
            switch (rhinoCnt)
            {
                case 0:
                case 3:
                    brushableBtmIdx = this.currentSlotMachine.Rows() + this.slotResultSpacing - 1;
                    break;

                case 1:
                    this.symbolArray[this.currentSlotMachine.Rows() + this.slotResultSpacing - 1].RandomizeIcon(this.rhinoSymbolArray);
                    this.symbolArray[this.currentSlotMachine.Rows() + this.slotResultSpacing - 2].RandomizeIcon(this.rhinoSymbolArray);

                    brushableBtmIdx = this.currentSlotMachine.Rows() + this.slotResultSpacing - 3;
                    break;

                case 2:
                    this.symbolArray[this.currentSlotMachine.Rows() + this.slotResultSpacing - 1].RandomizeIcon(this.rhinoSymbolArray);

                    brushableBtmIdx = this.currentSlotMachine.Rows() + this.slotResultSpacing - 2;
                    break;
            }

            // Replaces 201s one cell at a time, moving away from the stack, until the first icon
            // that is not 201.
            while (this.symbolArray[brushableBtmIdx].Icon == 201)
            {
                this.symbolArray[brushableBtmIdx].RandomizeIcon(this.otherSymbolArray);
                --brushableBtmIdx;
            }
        }

        private void BrushTopRhino()
        {
            int rhinoCnt = 0;

            // Counts the unbroken 201 results from the top visible row downward.
            for (int i = 0; i < this.currentSlotMachine.Rows(); ++i)
            {
                if (this.GetQueuedIconResult(i) != 201) break;

                ++rhinoCnt;
            }

            int brushableTopIdx = 0;

            // This mirrors the bottom case, growing upward from Rows()*2+slotResultSpacing. For
            // example, with Rows()=3, a count of 2 sets cell 12 to 201, and brushing starts at 13.
            switch (rhinoCnt)
            {
                case 0:
                case 3:
                    brushableTopIdx = this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing;
                    break;

                case 1:
                    this.symbolArray[this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing].RandomizeIcon(this.rhinoSymbolArray);
                    this.symbolArray[this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing + 1].RandomizeIcon(this.rhinoSymbolArray);

                    brushableTopIdx = this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing + 2;
                    break;

                case 2:
                    this.symbolArray[this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing].RandomizeIcon(this.rhinoSymbolArray);

                    brushableTopIdx = this.currentSlotMachine.Rows() * 2 + this.slotResultSpacing + 1;
                    break;
            }

            while (this.symbolArray[brushableTopIdx].Icon == 201)
            {
                this.symbolArray[brushableTopIdx].RandomizeIcon(this.otherSymbolArray);
                ++brushableTopIdx;
            }
        }

        public override void ResetStats()
        {
            // The counters are static, so this reset applies to every instance.
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
    }
}
