/*
 * Customizes symbol display for this room. Awake names the frame "WinFrame" and hides it.
 * AnimateIcon plays the icon's "-Animate" clip once and shows the frame on winning symbols.
 * StopAnimateIcon clears the played flag, resets the sprite and hides the frame. During free
 * spins, icon 25 stays bright and animates while every other icon is dimmed.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
    public class Room6100SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            // The frame starts hidden; AnimateIcon shows it for winning symbols and
            // StopAnimateIcon hides it again.
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off, the symbol is reset and completion is still
            // reported, with null, so the finish callback runs either way.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed makes the clip start only once; later calls before StopAnimateIcon
            // only report completion with null.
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

            if (isWinningSymbol)
            {
                GetFrame().SetActive(true);
            }
        }


        public override void StopAnimateIcon()
        {

            // Clearing the flag lets the next AnimateIcon call start the clip again.
            isAnimationPlayed = false;
            // A slot machine implementing ICustomIconAnimation resets the symbol itself; otherwise
            // the sprite goes back to the clip named by the icon number, and tweens on this object
            // are cancelled.
            if (currentSlotMachine is ICustomIconAnimation)
            {
                ((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                spriteAnimator.Play(Icon.ToString());
                if(spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                }
                
                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetNormalColor()
        {
            GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        }

        public void SetLayerAndPosition(float posZ = 0)
        {
            // Only z changes; x and y keep their current local values.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        public override void HighLightFreeSpin()
        {
            Color C = new Color(1.0f, 1.0f, 1.0f, 1);

            // Icon 25 keeps full color while any other icon gets half RGB, so only icon 25 stands
            // out.
            if (Icon == 25)
            {
                C = new Color(1f, 1f, 1f, 1.0f);
            }
            else
            {
                C = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            GetSymbolObject().GetComponent<tk2dSprite>().color = C;
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            // Only icon 25 animates in free spins; other icons are left unchanged.
            if (Icon == 25)
            {
                spriteAnimator.Play("25-Animate");
            }
        }
    }
}
