/*
 * Symbol cell that plays a per-icon win clip once per display, skips animating during a big win or
 * when icon animation is turned off, and adds a sound effect for a winning icon 1. Resetting is
 * left to SymbolManager.StopAnimateIcon, since this class does not override it.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot2300SymbolManager : SymbolManager
    {
        /// <summary>
        /// Found once in Awake by searching the scene. The winning icon 1 branch uses it without a
        /// null check, so a Room2300AudioManager must be present.
        /// </summary>
        Room2300AudioManager gameAudioManager;

        public override void Awake()
        {
            base.Awake();
            gameAudioManager = GameObject.FindObjectOfType(typeof(Room2300AudioManager)) as Room2300AudioManager;
        }

        #region Animation
        public override void AnimateIcon()
        {
            //Don't play animation when the win multiplier is showing
            if (currentSlotMachine.spinManager.inBigWin)
            {
                // Returning here also skips OnFinishAnimateIcon, so nothing is reported while the
                // big win shows.
                return;
            }

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                // Resets the cell and still calls OnFinishAnimateIcon, passing null because
                // nothing was started.
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                // Icon 1 is the first case of a single else-if chain, so a non-winning icon 1
                // matches nothing and only gets its frame reset. All other listed icons play
                // whether or not they are winning.
                if (Icon == 1 && isWinningSymbol)
                {
                    if (spriteAnimator.IsPlaying("1-Animate") == false)
                    {
                        spriteAnimator.Play("1-Animate");
                        gameAudioManager.WildSymbolAnimationSfx(gameAudioManager.clip.wildSlotSfx);
                    }
                }
                else if (Icon == 2)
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
                else if (Icon == 201)
                {
                    spriteAnimator.Play("201-Animate");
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
                else if (Icon == 206)
                {
                    spriteAnimator.Play("206-Animate");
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

                // Marked as played even when no case matched, such as icon 4. Later calls then
                // only pass null to OnFinishAnimateIcon until a new Icon or StopAnimateIcon clears
                // the flag.
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }
        #endregion
    }
}
