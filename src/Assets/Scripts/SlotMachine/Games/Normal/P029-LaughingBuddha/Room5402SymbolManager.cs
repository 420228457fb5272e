/*
 * Drives how one reel symbol looks in this room: it plays sprite clips named from the Icon value
 * plus a suffix, shows or hides a win frame, tints and scales the symbol sprite, and sets its
 * depth. Awake hides the frame. AnimateIcon shows it, and StopAnimateIcon hides it again and
 * clears isAnimationPlayed, so repeated AnimateIcon calls play the animate clip only once between
 * stops.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room5402SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();

            // The frame starts hidden; only AnimateIcon makes it visible.
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation switched off, the symbol is reset and the finish handler still
            // runs, but with no animator passed.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();

                OnFinishAnimateIcon();

                return;
            }
            else
            {
                // The animate clip is started only on the first call after a stop; later calls
                // just report the finish.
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

                GetFrame().SetActive(true);
            }
        }

        public void AnimateDimIcon()
        {
            spriteAnimator.Play(Icon + "-Dim");
        }

        public void AnimateIdleIcon()
        {
            spriteAnimator.Play(Icon.ToString());
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            // A machine implementing ICustomIconAnimation handles the reset itself, so the
            // animator is not stopped and no tweens are cancelled here.
            if (currentSlotMachine is ICustomIconAnimation)
            {
                ((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                    spriteAnimator.Play(Icon.ToString());
                }

                // Cancels any LeanTween running on this symbol object.
                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0)
        {
            // Only z changes; for example (1, 2, 5) with posZ 0 becomes (1, 2, 0).
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        public override void HighLightFreeSpin()
        {
            if (Icon == (short)RoomSymbolList.SCATTER)
            {
                spriteAnimator.Play(Icon.ToString());
            }

            // The scatter keeps full white and restarts its idle clip, while every other icon is
            // dimmed to half brightness (0.5 RGB, alpha 1).
            Color _color = new Color(1, 1, 1, 1);

            if (Icon == (short)RoomSymbolList.SCATTER)
            {
                _color = new Color(1, 1, 1, 1);
            }
            else
            {
                _color = new Color(0.5f, 0.5f, 0.5f, 1);
            }

            GetSymbolObject().GetComponent<tk2dSprite>().color = _color;
        }

        public void SetIconColorToWhite()
        {
            if (GetSymbolObject() != null)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
        }

        public void HideSym(bool isHide = true)
        {
            // isHide true scales the symbol to zero, and false restores (1, 1, 1). Nothing changes
            // if there is no symbol object.
            Vector3 startValue = Vector3.zero;

            if (GetSymbolObject() != null)
            {
                if (!isHide)
                {
                    startValue = Vector3.one;
                }

                GetSymbolObject().transform.localScale = startValue;
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
            }
            else
            {
                 // Only the scatter plays a clip here, under a fixed name rather than one built
                 // from Icon.
                 if (Icon == (short)RoomSymbolList.SCATTER)
                {
                    spriteAnimator.Play("25-Animate");
                }
            }
        }
    }
}
