/*
 * Symbol cell that plays "<icon>-Animate" only for winning, non-zero icons. On stop, it either
 * hands the cell to the slot machine's custom icon animation or shows the icon's still clip.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;


namespace ValbeTia.SlotMachine
{
    public class Slot2500SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();

        }

        #region Animation
        public override void AnimateIcon()
        {
            //Don't play animation when the win multiplier is showing
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();

                // Icon 0 never gets a clip, and non-winning icons only get the frame reset, yet
                // both are marked as played below.
                if (Icon != 0)
                {
                    if (isWinningSymbol)
                    {
                        spriteAnimator.Play(Icon + "-Animate");
                    }
                }

                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            // The cell is passed to HandleIconCustomAnimation with defaultPosition and false. The
            // early return skips the still clip and the LeanTween cancel below.
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                spriteAnimator.Stop();
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
                return;
            }
            else
            {
                // Neither branch calls the base, so no blur clip is shown on stop. For example,
                // Icon 7 plays clip "7" before the animator is stopped.
                if (Icon != 0)
                {
                    spriteAnimator.Play(Icon.ToString());
                }
            }
            
            if (spriteAnimator != null)
            {
                spriteAnimator.Stop();
            }

            LeanTween.cancel(gameObject);
        }
        #endregion
    }
}
