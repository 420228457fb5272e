/*
 * Plays the win animation for one symbol in this room and tells the base class when each run ends.
 * The animated clip plays at most once until StopAnimateIcon clears the played flag, so the next
 * AnimateIcon call plays it again.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot2800SymbolManager : SymbolManager
    {
        public Room2800AudioManager gameAudioManager;

        public override void Awake()
        {
            gameAudioManager = FindObjectOfType<Room2800AudioManager>();
            base.Awake();
        }

        #region Animation
        public override void AnimateIcon()
        {
            // During a big win nothing plays, and OnFinishAnimateIcon is not called.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                // The animator is passed only on a fresh play; a repeat call, or a call with
                // animation turned off, reports null instead.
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

            if (currentSlotMachine is ICustomIconAnimation)
            {
                spriteAnimator.Stop();
                ((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                // Icon 0 gets no static clip, while any other icon shows its plain clip and then
                // stops.
                if (Icon != 0)
                    spriteAnimator.Play(Icon.ToString());

                if (spriteAnimator != null)
                    spriteAnimator.Stop();
                LeanTween.cancel(gameObject);
            }
        }
        #endregion
    }
}
