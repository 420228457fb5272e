/*
 * Drives the sprite animation of one reel symbol. Setting Icon picks a clip named after the icon
 * number, adding "-FS" in free-spin mode and "-Blur" while blurred. The animate, dim, idle and
 * stop methods switch between the "-Animate", "-Dim" and plain clips. isAnimationPlayed is cleared
 * on each new icon and on stop, so AnimateIcon plays the "-Animate" clip only once per icon until
 * StopAnimateIcon runs. The frame object from GetFrame starts hidden, is shown for winning and
 * idle symbols, and is hidden again on stop.
 */
using tk2dRuntime.TileMap;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5900SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            // Assigned after base.Awake, so base.Awake runs with whatever value SYMBOL_FRAME held
            // before this line.
            SYMBOL_FRAME = "WinFrame";

            // The null check lets symbols without a frame skip this. Otherwise the frame starts
            // hidden until AnimateIcon or AnimateIdleIcon shows it.
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override int Icon
        {
            get
            {
                return base.Icon;
            }

            set
            {
                // Clearing the flag lets AnimateIcon play the "-Animate" clip once more for the
                // new icon.
                isAnimationPlayed = false;
                _selectedIcon = value;

                // When DoOnSetIcon returns true, the clip switch below is skipped entirely.
                if (DoOnSetIcon() == false)
                {
                    this.spriteAnimator.StopAndResetFrame();
                    // The clip name is the icon number plus optional suffixes; for example, icon 7
                    // while blurred plays "7-Blur".
                    this.spriteAnimator.Play(_selectedIcon.ToString() + (_isBlur ? "-Blur" : ""));

                    // In free-spin mode, the clip just started is immediately replaced by the
                    // "-FS" variant, for example "7-FS-Blur".
                    if (currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        this.spriteAnimator.Play(_selectedIcon.ToString() + "-FS" + (_isBlur ? "-Blur" : ""));
                    }
                }
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off, the symbol is reset and the finish callback still
            // fires, passing null instead of the animator.
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // Only the first call after an icon change or a stop plays the "-Animate" clip. Later
            // calls just report finish with null.
            if (isAnimationPlayed == false)
            {
                this.spriteAnimator.StopAndResetFrame();
                this.spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }

            // The frame is shown for winning symbols whichever branch ran above.
            if (isWinningSymbol)
            {
                GetFrame().SetActive(true);
            }
        }

        public void AnimateDimIcon()
        {
            this.spriteAnimator.Play(Icon + "-Dim");
        }

        public void AnimateIdleIcon()
        {
            GetFrame().SetActive(true);
            // A freeSpinTotalCount of zero selects the plain clip and any other count selects
            // "-FS". This reads slot data, whereas the Icon setter reads enterFreeSpinMode.
            if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
            {
                this.spriteAnimator.Play(Icon.ToString());
            }
            else
            {
                this.spriteAnimator.Play(Icon.ToString() + "-FS");
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            // Machines implementing ICustomIconAnimation get HandleIconCustomAnimation with false
            // instead. Otherwise the sprite returns to its resting clip and tweens on this object
            // are cancelled.
            if (currentSlotMachine is ICustomIconAnimation)
            {
                (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (this.spriteAnimator != null)
                {
                    this.spriteAnimator.Stop();
                    if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
                    {
                        this.spriteAnimator.Play(Icon.ToString());
                    }
                    else
                    {
                        this.spriteAnimator.Play(Icon.ToString() + "-FS");
                    }
                }

                LeanTween.cancel(gameObject);
            }

            // The frame is hidden on both paths.
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0.0f)
        {
            // Only Z is replaced; X and Y keep their current local values, so the symbol changes
            // depth without moving on screen.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x
                                                                        , GetSymbolObject().transform.localPosition.y
                                                                         ,  posZ); 
        }

        public override void HighLightFreeSpin()
        {
            // Icon 25 returns to its plain clip. Other icons dim only when freeSpinCurrentCount is
            // 1; otherwise they are left as they are.
            if (Icon == 25)
            {
                this.spriteAnimator.Play(Icon.ToString());
            }
            else if (currentSlotMachine.spinManager.slotdata.freeSpinCurrentCount == 1)
            {
                this.spriteAnimator.Play(Icon.ToString() + "-Dim");
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            // Unlike AnimateIcon, this raises no finish callback when animation is off.
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                return;
            }

            // Only icon 25 gets an animation here; every other icon keeps its current clip.
            if (Icon == 25)
            {
                this.spriteAnimator.Play(25 + "-Animate");
            }
        }
    }

}
