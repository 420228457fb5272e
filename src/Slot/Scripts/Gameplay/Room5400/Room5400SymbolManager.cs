/*
 * Drives one Room5400 reel symbol's sprite by building tk2d clip names from the icon number plus
 * suffixes such as -Blur, -FS, -Animate and -Dim. Setting Icon clears the played flag and picks
 * the normal or free-spin clip. AnimateIcon plays the win clip once per icon assignment and shows
 * the WinFrame child for winning symbols. StopAnimateIcon puts the sprite back on its resting clip
 * and hides that frame. In free spins icon 25 is handled apart: it keeps its plain clip while
 * other icons dim, and it is the only icon AnimateFreeSpinIcon animates.
 */
using UnityEngine;
using ValbeTia.Utils;


namespace ValbeTia.SlotMachine
{
    public class Room5400SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            // This is set after base.Awake, so anything base.Awake does with SYMBOL_FRAME still
            // sees the earlier value; the null check lets symbols without a frame pass.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override int Icon
        {
            get { return base.Icon; }
            // Clearing isAnimationPlayed lets the next AnimateIcon replay the win clip for the new
            // icon. When DoOnSetIcon returns false, icon 7 while blurred plays 7-Blur; in
            // free-spin mode that clip is at once replaced by 7-FS-Blur.
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;
                if (!DoOnSetIcon())
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(_selectedIcon + ( (_isBlur) ? "-Blur" : "" ));

                    // extra animation for free spin mode
                    if (currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        spriteAnimator.Play(_selectedIcon + "-FS" + ( (_isBlur) ? "-Blur" : "" ));
                    }
                }
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation switched off, the symbol is reset and the finish callback still
            // fires.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }

            // The -Animate clip plays only on the first call after the icon was set or stopped;
            // later calls only report finishing. The animator overload is handed the animator that
            // is now playing.
            if (!isAnimationPlayed)
            {
                // Extra spriteAnimator control
                spriteAnimator.StopAndResetFrame();
                // END
                spriteAnimator.Play(Icon + "-Animate");
                // Extra spriteAnimator control
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
                // END
            }
            else
            {
                OnFinishAnimateIcon();
            }

            // A winning symbol's frame is shown on every call, whether or not the clip was
            // replayed.
            if (isWinningSymbol)
                GetFrame().SetActive(true);
        }

        public void AnimateDimIcon()
        {
            spriteAnimator.Play(Icon + "-Dim");
        }

        /// <summary>
        /// Unlike StopAnimateIcon, this shows the frame. A freeSpinTotalCount of zero picks the
        /// plain clip, and any other count picks the -FS clip.
        /// </summary>
        public void AnimateIdleIcon()
        {
            GetFrame().SetActive(true);
            if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
            {
                spriteAnimator.Play(Icon.ToString());
            }
            else
            {
                spriteAnimator.Play(Icon + "-FS");
            }
        }

        /// <summary>
        /// When the machine implements ICustomIconAnimation, it restores the symbol itself from
        /// defaultPosition and the animator and tween reset is skipped. The frame is hidden in both
        /// cases.
        /// </summary>
        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            // Extra to check ICustomIconAnimation that singleton must be current game
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(
                    gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                    if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
                    {
                        spriteAnimator.Play(Icon.ToString());
                    }
                    else
                    {
                        spriteAnimator.Play(Icon + "-FS");
                    }
                }
                LeanTween.cancel(gameObject);
            }
            // END

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// Only the depth changes and X and Y are kept, so the symbol moves in Z without shifting
        /// on screen.
        /// </summary>
        public void SetLayerAndPosition(float posZ = 0)
        {
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        /// <summary>
        /// Icon 25 always goes back to its plain clip. Other icons switch to -Dim only when
        /// freeSpinCurrentCount is 1 and are left as they are on later counts.
        /// </summary>
        public override void HighLightFreeSpin()
        {
            // 5400 case icon 25 does not dim ever
            if (Icon == 25)
            {
                spriteAnimator.Play(Icon.ToString());
            }
            else
            {
                if (currentSlotMachine.spinManager.slotdata.freeSpinCurrentCount == 1)
                {
                    spriteAnimator.Play(Icon + "-Dim");
                }
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            if (Icon == 25)
            {
                spriteAnimator.Play("25-Animate");
            }
        }
    }
}
