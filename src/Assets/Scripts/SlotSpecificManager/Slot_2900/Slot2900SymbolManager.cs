/*
 * Symbol cell that plays an icon's "-Animate" clip once per display, skipping it during a big win
 * or when icon animation is switched off. It can also run a one-shot transition on icon 1 that
 * swaps the cell to icon 61 when the clip ends.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot2900SymbolManager : SymbolManager
    {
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
                // The clip name is built from the icon number, so Icon 3 plays "3-Animate".
                spriteAnimator.Play(Icon + "-Animate");

                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        public void PlayWildTransitionAnimation()
        {
            if (!isAnimationPlayed)
            {
                if (Icon == 1)
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play("1-Transition");

                    isAnimationPlayed = true;

                    spriteAnimator.AnimationCompleted = (arg1, arg2) =>
                    {
                        // Clearing the handler first makes it fire only once. Assigning Icon then
                        // goes through SymbolManager's setter, which resets isAnimationPlayed and
                        // may redraw the cell.
                        spriteAnimator.AnimationCompleted = null;
                        Icon = 61;
                    };
                }
            }
        }
        #endregion
    }
}
