/*
 * Animates this room's symbols. It names the win frame child WinFrame, plays each icon's
 * "<Icon>-Animate" clip once, shows the frame for icons 101 to 199, and gives icon 25 its own
 * free-spin animation.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot4100SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            // WinFrame is the same child name that Room4200LineManager hides in
            // StopAllAdditionalIconAnimation.
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            if(GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed keeps the clip from restarting on later calls, which only report
            // finish with a null animator; nothing here resets the flag.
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

            // The frame is shown for icons 101–199 even when the clip was not restarted.
            if (Icon > 100 && Icon < 200)
                GetFrame().SetActive(true);
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        /// <summary>
        /// Turning the frame off and on again makes its OnEnable behaviour run again.
        /// </summary>
        public void PlayFrameAnimation()
        {
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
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
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                // Sets z to -0.6 outright, whereas the line manager shifts icons by -0.6 from
                // their current z.
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,
                    gameObject.transform.localPosition.y, -0.6f);
            }
        }
    }
}
