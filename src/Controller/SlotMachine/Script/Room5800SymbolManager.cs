/*
 * Drives one reel symbol's display on top of the shared SymbolManager: it hides a win frame at
 * startup, plays the icon's "-Animate" clip and shows the frame for winning symbols, and resets
 * both on stop. The isAnimationPlayed flag links AnimateIcon and StopAnimateIcon, so a clip
 * restarts only after a stop has cleared the flag. During free spins, icon 402 keeps full color
 * and gets its own animation, while every other icon is dimmed.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room5800SymbolManager : SymbolManager
    {

        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";

            // The frame starts hidden; AnimateIcon shows it again only when the symbol is a
            // winning one.
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off in the machine's options, the symbol is reset but the
            // finish callback still runs.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }

            // The first call after a stop restarts the clip from its first frame and hands the
            // animator to the finish callback; later calls skip the replay and use the overload
            // without it.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;

                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon();
            }

            if (isWinningSymbol)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            
            // Machines that implement the custom animation interface reset the symbol themselves,
            // given its default position and false; otherwise the sprite clip and any LeanTween
            // tweens on this object are cancelled here.
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(this.gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                }

                LeanTween.cancel(this.gameObject);
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0f)
        {
            // Only z changes; x and y keep their current local values, so with the default
            // argument the symbol moves to z = 0.
            this.GetSymbolObject().transform.localPosition = new Vector3(this.GetSymbolObject().transform.localPosition.x, this.GetSymbolObject().transform.localPosition.y, posZ);
        }

        public void SetIconColorToWhite()
        {
            if(this.GetSymbolObject() != null)
            {
                this.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
        }

        public override void HighLightFreeSpin()
        {
            Color newColor = new Color(1f, 1f, 1f, 1f);
            // Icon 402 stays white (1, 1, 1, 1); any other icon becomes (0.5, 0.5, 0.5, 1), half
            // brightness at full opacity.
            switch (Icon)
            {
                
                case 402:
                    newColor = Color.white;
                    break;
                default:
                    newColor = new Color(0.5f, 0.5f, 0.5f, 1f);
                    break;
            }
            GetSymbolObject().GetComponent<tk2dSprite>().color = newColor;
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            // Only icon 402 has a free-spin clip; other icons are left unchanged.
            switch (Icon)
            {
                case 402:
                    spriteAnimator.Play("402-Animate");
                    break;
            }
        }
    }
}
