/*
 * Drives one slot reel with LeanTween. StartReelAnimation loops a vertical move of the reel
 * object. At the end of each pass, the last Rows() icons of the strip are copied into the first
 * Rows() slots, the reel snaps back and the hidden icons are rerolled, so the strip looks endless.
 * StopSpinningReel cancels that loop, writes the queued result into the visible rows and offsets
 * listed symbols in Z. It then plays an overshoot-and-return move before reporting the stop. The
 * visible rows are the first Rows() entries of slotReels, and the rest form the hidden strip; on
 * the last reel a music fade is also scheduled and the spin state cleared.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    [System.Serializable]
    public class ReelManagerV2 : ReelManager
    {
        [Header("Reel Spinning Animation")]
        public LeanTweenType easeType = LeanTweenType.linear;

        /// <summary>
        /// Id of the delayed music-fade call scheduled after the last reel stops; the next
        /// StartReelAnimation cancels it so that a new spin does not get its music faded.
        /// </summary>
        protected int fadeOutBGMTween;

        /// <summary>
        /// Icon codes that RepositionHighSymbol offsets in Z when a reel stops; SetHighSymbolArray
        /// replaces the whole array.
        /// </summary>
        protected int[] repositionSymbolArray = new int[] { 1, 2, 5 };

        /// <summary>
        /// Chooses the Z ordering direction in RepositionHighSymbol: true gives the largest offset
        /// to the last visible row, false gives it to row 0.
        /// </summary>
        protected bool coverFromUp = false;

        public void SetHighSymbolArray(int[] array)
        {
            // Stores the caller's array reference rather than a copy, so later edits to that array
            // change which symbols are offset.
            this.repositionSymbolArray = array;
        }

        public override void StartReelAnimation(string label = null)
        {
            // Undoes the Z offsets applied at the previous stop before the icons start moving.
            ResetSymbolPositionZ();

            LeanTween.cancel(fadeOutBGMTween);
            // A locked reel returns here, after the fade cancel but before any icon is reset or
            // any tween starts, so it keeps its current icons.
            if (isReelLocked)
            {
                return;
            }

            for (int i = 0; i < this.slotReels.Length; i++)
            {
                SlotIconManager iconManager = slotReels[i].GetComponent<SlotIconManager>();

                iconManager.StopAnimateIcon();
                iconManager.ResetPosition();
            }

            // Fills the hidden strip (indices from Rows() up) with fresh random icons before the
            // first pass.
            RandomizeNonVisibleIcons();


            float targetX = reelEndsPositionY;

            // reelSpeed is used here as the tween duration in seconds, so a larger value spins
            // slower. setRepeat(-1) repeats forever, and setOnCompleteOnRepeat(true) fires the
            // callback at the end of every pass instead of only once.
            LTDescr reel = LeanTween.moveLocalY(this.gameObject, targetX, reelOption.reelSpeed).setRepeat(-1).setEase(LeanTweenType.notUsed).setOnCompleteOnRepeat(true).setOnComplete(() =>
            {
                //DoSomething At the End of this loop
                if (this.reelOption.isDebug)
                {
                    Debug.Log("<color=green>DoSomething At the End of this loop</color>");
                }

                // The last Rows() icons now sit where the visible rows started, so copying them to
                // the front and snapping Y to 0 shows the same picture and hides the jump.
                CopyPartToBeginSection();
                this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, 0, this.gameObject.transform.localPosition.z);

                // Rerolls only the hidden part so that the next pass shows new symbols.
                RandomizeNonVisibleIcons();

            });


        }

        public virtual void ResetSymbolPositionZ()
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                SlotIconManager symbol = GetSlotIconManagerOnRow(row);
                symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, 0);

                symbol.SetPositionAsDefault();
            }
        }

        //delegate this when it has stopped
        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            SlotMachineEvent.DoUpdateReelStatus(false, reelNumber);
            // Passing true runs each cancelled tween's completion callback, so the loop callback
            // fires one last time and resets the strip before the result is written.
            LeanTween.cancel(this.gameObject, true);

            // The result is written only after the cancel above, because the loop callback copies
            // into the visible rows and would otherwise overwrite it.
            SetAllIconsFromTheQueue();

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            int priority = 0;
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int currentIconWeight = slotReels[i].GetComponent<SlotIconManager>().GetIconWeightOnly();
                if (currentIconWeight > priority)
                {
                    priority = currentIconWeight;
                }
            }

            // Bounce target is overSpinDeltaY below the resting Y. The reel reaches it in 0.01 s,
            // almost a jump, and is then eased back up.
            float stopReelsPosition = this.originalReelsPosition - reelOption.overSpinDeltaY;

            //bounce effect, over and back
            LeanTween.moveY(this.gameObject, stopReelsPosition, 0.01f).setOnComplete(() =>
            {
                if (playStopReelSfx)
                {
                    PlayReelStopSoundScheme(reelNumber);
                }

                // The return duration depends on whether the stop was requested as immediate.
                float animateTime = ImediatelyStopTime(isImmediately);
                LeanTween.moveY(this.gameObject, this.originalReelsPosition, animateTime).setEase(reelOption.overSpinEase).setOnComplete(() =>
                {
                    // The stop is reported only after the return move finishes, so listeners see
                    // the reel at rest.
                    DelegateThisReelStop();

                    if (isLastReel)
                    {
                        Debug.Log("this is the last reel.");
                        if (audioManager != null)
                        {
                            // After FadeOutBgmTime seconds the mixer-based fade runs; the tween id
                            // is kept so that a new spin can cancel it.
                            fadeOutBGMTween = LeanTween.delayedCall(this.gameObject, FadeOutBgmTime(), AudioMixerFadeOutBGM).id;
                        }
                        else
                        {
                            // Fallback when no audioManager is set: the singleton audio manager
                            // fades instead.
                            SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                        }
                        spinManager.inSpinning = false;
                        this.ResetStats();
                    }
                });

            });
        }

        /// <summary>
        /// For each visible row, clears Z and then, if the icon code is in symbolArray, sets Z to a
        /// negative step of 0.05 per row. With 3 rows and coverFromUp false, rows 0, 1 and 2 get
        /// -0.15, -0.10 and -0.05; with true they get -0.05, -0.10 and -0.15. The first match
        /// breaks the loop, so duplicate codes change nothing. SetPositionAsDefault is called on
        /// each row after its Z is set.
        /// </summary>
        protected virtual void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                SlotIconManager symbol = GetSlotIconManagerOnRow(row);
                symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, 0);

                foreach (int symbolCode in symbolArray)
                {
                    if (symbol.Icon == symbolCode)
                    {
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, (coverFromUp ? (row + 1) : (currentSlotMachine.Rows() - row)) * -0.05f);
                        break;
                    }
                }

                symbol.SetPositionAsDefault();
            }
        }

        /// <summary>
        /// Delay in seconds before the music fade that follows the last reel; subclasses can
        /// override it.
        /// </summary>
        protected virtual float FadeOutBgmTime()
        {
            return 2;
        }

        protected void AudioMixerFadeOutBGM()
        {
            audioManager.PlayBGMFadeOut();
        }
        
        #region Helpers

        /// <summary>
        /// Visible icons (indices below Rows()) are left alone. Each later index gets a random icon
        /// from the normal pool, or from the free-spin pool in any other game mode.
        /// </summary>
        protected virtual void RandomizeNonVisibleIcons()
        {
            int[] pool = spinManager.currentMode == SlotMachineCore.GameMode.NORMAL ? randomSlotIconPool : randomFSIconPool;

            for (int i = currentSlotMachine.Rows(); i < slotReels.Length; i++)
            {
                this.slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon(pool);
            }
        }

        /// <summary>
        /// Example: with 8 slots and 3 rows, startIndex is 5, and icons 5, 6 and 7 are copied into
        /// 0, 1 and 2.
        /// </summary>
        protected virtual void CopyPartToBeginSection()
        {
            int startIndex = this.slotReels.Length - currentSlotMachine.Rows();

            for (int i = startIndex; i < this.slotReels.Length; i++)
            {
                SlotIconManager sm_iconManager = slotReels[i].GetComponent<SlotIconManager>();
                slotReels[i - startIndex].GetComponent<SlotIconManager>().Icon = sm_iconManager.Icon;
            }
        }

        /// <summary>
        /// Fills the hidden strip, optionally with a run of one symbol. stackedRandom ranges over
        /// 0..symbolList.Length because the integer Random.Range excludes its upper bound; the
        /// value Length means no run, and every hidden icon comes from the normal pool. Otherwise
        /// the run covers indices strictly between startIndex and endIndex. Example: with 3 rows,
        /// 12 slots, minStack 2 and maxStack 4, startIndex is 3 to 7; with startIndex 4 and a
        /// length roll of 3, endIndex is 7 and indices 5 and 6 get the stacked symbol.
        /// </summary>
        protected virtual void StackedSymbol(int[] symbolList, int minStack, int maxStack)
        {
            int stackedRandom = Random.Range(0, symbolList.Length + 1);

            int[] pool = spinManager.currentMode == SlotMachineCore.GameMode.NORMAL ? randomSlotIconPool : randomFSIconPool;

            int[] stackedPool = new int[1];

            int startIndex = Random.Range(currentSlotMachine.Rows(), slotReels.Length - maxStack);

            int endIndex = startIndex;
            if (stackedRandom != symbolList.Length)
            {
                stackedPool[0] = symbolList[stackedRandom];

                endIndex = startIndex + Random.Range(minStack, maxStack);
            }

            for (int i = currentSlotMachine.Rows(); i < slotReels.Length; i++)
            {
                if (stackedRandom != symbolList.Length && (i < endIndex && i > startIndex))
                {
                    slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon(stackedPool);
                }
                else
                {
                    slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon(pool);
                }
            }
        }

        #endregion

        /// <summary>
        /// The queue is stored in reverse row order: with 3 rows, row 2 gets queueIconResult[0],
        /// row 1 gets [1] and row 0 gets [2].
        /// </summary>
        public override void SetAllIconsFromTheQueue()
        {
            for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
            {
                int idx = currentSlotMachine.Rows() - 1 - i;
                this.SetIconOnRow(i, queueIconResult[idx]);
            }
        }

        #region Audio

        /// <summary>
        /// replace this if you have different implementation
        /// </summary>
        public virtual void PlayReelStopSoundScheme(int reelNumber)
        {

        }

        #endregion

        /// <summary>
        /// Looks at the icons currently shown in the visible rows, not at the queued result.
        /// </summary>
        public virtual bool IsReelContains(int code)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (slotReels[i].GetComponent<SlotIconManager>().Icon == code)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
