/*
 * Symbol cell that maps each listed icon number to its own win clip and still clip, and treats
 * icon 1 specially. A winning icon 1 plays its clip with a sound effect, and StopAnimateIcon
 * leaves it running. Every other icon is reset to its still clip and has its tweens cancelled.
 * isAnimationPlayed ties the two methods together: AnimateIcon starts a clip only while it is
 * false, and StopAnimateIcon decides whether it becomes false again.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class Slot1700SymbolManager : SymbolManager
    {
        /// <summary>
        /// Looked up once in Awake from the whole scene. AnimateIcon uses it without a null check,
        /// so a GameAudioManager must exist when a winning icon 1 animates.
        /// </summary>
        GameAudioManager gameAudioManager;

        public override void Awake()
        {
            base.Awake();
            gameAudioManager = GameObject.FindObjectOfType(typeof(GameAudioManager)) as GameAudioManager;
        }

        public override void AnimateIcon()
        {
            // With icon animation switched off, the cell is reset through this class's
            // StopAnimateIcon and OnFinishAnimateIcon is still called, with null instead of the
            // animator.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // Only the first call after the flag is cleared starts a clip. Later calls just pass
            // null to OnFinishAnimateIcon, so repeated calls do not restart the animation.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();

                //if icon = 1 and animation is still not playing, then play wild icon and wild highlight
                if (Icon == 1 && isWinningSymbol)
                {
                    if (spriteAnimator.IsPlaying("1-Animate") == false)
                    {
                        spriteAnimator.Play("1-Animate");
                        gameAudioManager.WildSymbolAnimationSfx(gameAudioManager.clip.wildSlotSfx);
                    }
                }
                else
                {
                    spriteAnimator.StopAndResetFrame();
                }

                // Icons not listed here, such as 4, get no win clip but are still marked as
                // played.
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

                // Set even when no clip started, so later calls go to the else branch until
                // StopAnimateIcon or a new Icon clears the flag.
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        /// <summary>
        /// Does not call the base overrides, so the blur-aware still clip that
        /// SymbolManager.StopAnimateIcon plays is never shown here.
        /// </summary>
        public override void StopAnimateIcon()
        {
            // A winning icon 1 keeps the flag true, which skips all the resetting below and lets
            // its win clip keep running. Every other case clears the flag so AnimateIcon can play
            // again.
            if (Icon == 1 && isWinningSymbol)
            {
                isAnimationPlayed = true;
            }
            else
            {
                isAnimationPlayed = false;
            }
            if (!isAnimationPlayed)
            {
                // Plays the icon's still clip, so Icon 22 plays "22" before the animator is
                // stopped. An unlisted icon keeps whatever frame is showing.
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

                // Cancels every LeanTween tween on this object so none keeps moving the reset
                // cell.
                LeanTween.cancel(gameObject);
            }
        }
    }
}
