/*
 * Controls one reel symbol for a slot. AnimateIcon plays per-icon "-Animate" clips once until the
 * played flag is cleared. For winning icons 1 and 201, it leaves an already-running highlight clip
 * alone instead of restarting it. StopAnimateIcon returns other icons to their static frame but
 * leaves those winning ones untouched. HighLightWinAndSpecialSymbol tints the symbol full or half
 * brightness based on mode, free-spin counts, jackpot state and the win flag.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot1400SymbolManager : SlotIconManager
    {
        private GameObject symbol;
        private GameObject frame;
        private const string SYMBOL_OBJECT = "symbol";
        private const string SYMBOL_FRAME = "frame";

        /// <summary>
        /// This is only used to play the sound when a winning icon 201 starts its clip.
        /// </summary>
        Room1400AudioManager audiomanager;

        public override void Awake()
        {
            base.Awake();
            // The lookup runs after base.Awake, once per instance. The result is null if no
            // Room1400AudioManager is in the scene.
            audiomanager = GameObject.FindObjectOfType(typeof(Room1400AudioManager)) as Room1400AudioManager;
        }

        #region Symbol
        public override GameObject GetSymbolObject()
        {
            if (symbol == null)
            {
                // The cache check means the scene search runs only on the first call, or again
                // after Unity reports the cached object as destroyed.
                symbol = transform.Find(SYMBOL_OBJECT).gameObject;
            }

            return symbol;
        }

        public GameObject GetFrame()
        {
            if (frame == null)
            {
                frame = transform.Find(SYMBOL_FRAME).gameObject;
            }

            return frame;
        }
        #endregion

        #region Animation
        public override void AnimateIcon()
        {
            // With icon animation turned off, the symbol is stopped and completion is still
            // reported, with no animator.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // The first chain only handles a winning icon 1 or 201, or resets the frame of every
            // other icon. The second chain then picks the clip for the remaining ids.
            if (!isAnimationPlayed)
            {
                //if symbol is wild and winning animation is not playing, then play high light
                if (Icon == 1 && isWinningSymbol)
                {
                    // Checking IsPlaying keeps a highlight that is already running from
                    // restarting, so repeat calls do not jump it back to frame one.
                    if (spriteAnimator.IsPlaying("1-Animate") == false)
                    {
                        spriteAnimator.Play("1-Animate");
                    }
                }
                else if (Icon == 201 && isWinningSymbol)
                {
                    if (spriteAnimator.IsPlaying("201-Animate") == false)
                    {
                        spriteAnimator.Play("201-Animate");
                        // The sound sits inside the IsPlaying check, so it plays only when the
                        // clip actually starts here.
                        audiomanager.HighPay1Sfx();
                    }
                }
                else
                {
                    // Icons 1 and 201 also land here when not winning, so they get reset but start
                    // no clip.
                    spriteAnimator.StopAndResetFrame();
                }

                // Ids 1 and 201 are missing from this chain, so they only ever animate through the
                // winning branch above. For example, a non-winning Icon 201 just has its frame
                // reset.
                if (Icon == 2)
                {
                    spriteAnimator.Play("2-Animate");
                }
                else if (Icon == 3)
                {
                    spriteAnimator.Play("3-Animate");
                }
                else if (Icon == 5)
                {
                    spriteAnimator.Play("5-Animate");
                }
                else if (Icon == 22)
                {
                    spriteAnimator.Play("22-Animate");
                }
                else if (Icon == 101)
                {
                    spriteAnimator.Play("101-Animate");
                }
                else if (Icon == 102)
                {
                    spriteAnimator.Play("102-Animate");
                }
                else if (Icon == 103)
                {
                    spriteAnimator.Play("103-Animate");
                }
                else if (Icon == 104)
                {
                    spriteAnimator.Play("104-Animate");
                }
                else if (Icon == 105)
                {
                    spriteAnimator.Play("105-Animate");
                }
                else if (Icon == 106)
                {
                    spriteAnimator.Play("106-Animate");
                }
                else if (Icon == 202)
                {
                    spriteAnimator.Play("202-Animate");
                }
                else if (Icon == 203)
                {
                    spriteAnimator.Play("203-Animate");
                }
                else if (Icon == 204)
                {
                    spriteAnimator.Play("204-Animate");
                }
                else if (Icon == 205)
                {
                    spriteAnimator.Play("205-Animate");
                }
                else if (Icon == 301)
                {
                    spriteAnimator.Play("301-Animate");
                }
                else if (Icon == 302)
                {
                    spriteAnimator.Play("302-Animate");
                }
                else if (Icon == 303)
                {
                    spriteAnimator.Play("303-Animate");
                }

                // Marks this icon as played whether or not a clip started, so the next call
                // reports null until the flag is cleared.
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        /// <summary>
        /// This reuses isAnimationPlayed as a keep-alive marker. Winning icons 1 and 201 get true,
        /// so nothing is stopped here, and AnimateIcon also skips them until the flag is cleared.
        /// Every other icon gets false, which lets the next AnimateIcon replay it.
        /// </summary>
        public override void StopAnimateIcon()
        {
            if ((Icon == 1 && isWinningSymbol) || (Icon == 201 && isWinningSymbol))
            {
                isAnimationPlayed = true;
            }
            else
            {
                isAnimationPlayed = false;
            }
            if (!isAnimationPlayed)
            {
                // Each listed id switches to the clip named by its bare number; for example, Icon
                // 22 plays "22". The Stop below then freezes it.
                if (Icon == 1)
                {
                    spriteAnimator.Play("1");
                }
                else if (Icon == 2)
                {
                    spriteAnimator.Play("2");
                }
                else if (Icon == 3)
                {
                    spriteAnimator.Play("3");
                }
                else if (Icon == 5)
                {
                    spriteAnimator.Play("5");
                }
                else if (Icon == 22)
                {
                    spriteAnimator.Play("22");
                }
                else if (Icon == 101)
                {
                    spriteAnimator.Play("101");
                }
                else if (Icon == 102)
                {
                    spriteAnimator.Play("102");
                }
                else if (Icon == 103)
                {
                    spriteAnimator.Play("103");
                }
                else if (Icon == 104)
                {
                    spriteAnimator.Play("104");
                }
                else if (Icon == 105)
                {
                    spriteAnimator.Play("105");
                }
                else if (Icon == 106)
                {
                    spriteAnimator.Play("106");
                }
                else if (Icon == 201)
                {
                    spriteAnimator.Play("201");
                }
                else if (Icon == 202)
                {
                    spriteAnimator.Play("202");
                }
                else if (Icon == 203)
                {
                    spriteAnimator.Play("203");
                }
                else if (Icon == 204)
                {
                    spriteAnimator.Play("204");
                }
                else if (Icon == 205)
                {
                    spriteAnimator.Play("205");
                }
                else if (Icon == 301)
                {
                    spriteAnimator.Play("301");
                }
                else if (Icon == 302)
                {
                    spriteAnimator.Play("302");
                }
                else if (Icon == 303)
                {
                    spriteAnimator.Play("303");
                }

                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                }

                // Tweens running on this GameObject are cancelled too, so stopping covers
                // LeanTween motion as well as the sprite clip.
                LeanTween.cancel(gameObject);
            }
        }

        #endregion
        public override void HighLightWinAndSpecialSymbol()
        {
            //check if icon is free spin, (and fade out if number of free spin = 0)
            Color colors = new Color(1, 1, 1, 1);
            // In free mode, icon 2 stays bright only when there is a count to show. On the spin
            // that enters free mode, that count is freeSpinAdd; afterwards it is
            // freeSpinTotalCount. For example, entering with freeSpinAdd at 0 dims it.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 2)
            {
                if (currentSlotMachine.spinManager.enterFreeSpinMode && currentSlotMachine.spinManager.slotdata.freeSpinAdd > 0)
                {
                    colors = new Color(1, 1, 1, 1); //bright
                }
                else if (!currentSlotMachine.spinManager.enterFreeSpinMode && currentSlotMachine.spinManager.slotdata.freeSpinTotalCount > 0)
                {
                    colors = new Color(1, 1, 1, 1);//bright
                }
                else
                {
                    colors = new Color(0.5f, 0.5f, 0.5f, 1);//dark mode
                }
            }
            else if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3)
            {
                // In bonus mode, icon 3 is always kept bright, whatever the win state.
                colors = new Color(1, 1, 1, 1); //bright mode
            }
            else if (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5)
            {
                // Icon 5 is bright only when a jackpot type is set and its amount is above 0. A
                // jackpot amount of 0 falls through to the win check.
                colors = new Color(1, 1, 1, 1);
            }
            else if (isWinningSymbol)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else
            {
                // A symbol that matches no earlier branch is dimmed to half RGB with full alpha,
                // so it is darker but not see-through.
                colors = new Color(0.5f, 0.5f, 0.5f, 1);
            }

            // The tint goes on the tk2dSprite of the cached "symbol" child.
            GetSymbolObject().GetComponent<tk2dSprite>().color = colors;
        }
    }
}
