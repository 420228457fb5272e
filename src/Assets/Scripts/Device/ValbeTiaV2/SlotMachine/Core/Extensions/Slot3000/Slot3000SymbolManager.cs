/*
 * Slot3000SymbolManager replaces the base icon animation with a play-once rule. The
 * isAnimationPlayed flag lets AnimateIcon start the icon's "-Animate" clip only once, and
 * StopAnimateIcon clears the flag so the next AnimateIcon call plays the clip again. During a big
 * win AnimateIcon does nothing, and when the machine's custom option turns animation off it stops
 * the icon and reports finish at once.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot3000SymbolManager : SymbolManager
    {

        public override void Awake()
        {
            base.Awake();
        }

        public override void AnimateIcon()
        {
            // While a big win is shown, no clip starts and no finish callback is made.
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
            // After the first play, later calls only report finish with null until StopAnimateIcon
            // resets the flag.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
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

            // A machine that implements ICustomIconAnimation handles the reset itself and receives
            // defaultPosition. Otherwise the bare Icon clip is shown, stopped and reset, and
            // tweens on this object are cancelled.
            if ((currentSlotMachine as SlotIconManager.ICustomIconAnimation) != null)
            {
                spriteAnimator.Stop();
                (currentSlotMachine as SlotIconManager.ICustomIconAnimation).HandleIconCustomAnimation(this.gameObject, defaultPosition, false);
            }
            else
            {
                spriteAnimator.Play(Icon + "");
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                    spriteAnimator.StopAndResetFrame();
                }

                LeanTween.cancel(this.gameObject);
            }

        }

        /// <summary>
        /// Swaps the symbol code and restarts its "-Animate" clip from the first frame, leaving
        /// isAnimationPlayed unchanged.
        /// </summary>
        public void SetExpandWildSymbol(int code)
        {
            Icon = code;
            spriteAnimator.StopAndResetFrame();
            spriteAnimator.Play(Icon + "-Animate");
        }
    }
}
