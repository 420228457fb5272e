/*
 * Symbol cell behaviour for room 5401 on top of SymbolManager. It names the win frame child
 * "WinFrame" and drives the sprite animator with clips named from the icon id, such as
 * "<id>-Animate", "<id>-Dim" or the bare id. It also gives the spin manager helpers to recolour a
 * symbol, hide it by scale and change its depth. Icon 801301 never gets a frame from AnimateIcon,
 * and icon 25 is the symbol lit during free-spin highlighting.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class Room5401SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            // The frame name is set after base.Awake, and any frame found is hidden at start.
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off, the icon stops and reports finished at once.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }
            // isAnimationPlayed lets the clip start only once. Later calls just report finished
            // until StopAnimateIcon clears the flag.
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
            // Winning cells show their frame, except icon 801301.
            if (isWinningSymbol && Icon != 801301)
            {
                GetFrame().SetActive(true);
            }
        }

        public void AnimateDimIcon()
        {
            spriteAnimator.Play(Icon + "-Dim");
        }

        public void AnimateIdleIcon()
        {
            GetFrame().SetActive(true);
            spriteAnimator.Play(Icon.ToString());
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            // A machine with custom icon animation handles the reset itself. Otherwise the
            // animator returns to the static clip named by the id and any LeanTween on this object
            // is cancelled. The frame is hidden either way.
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
                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0)
        {
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x,
                GetSymbolObject().transform.localPosition.y, posZ);
        }

        /// <summary>
        /// Icon 25 returns to its static clip at full white, and every other icon is tinted to half
        /// grey (0.5).
        /// </summary>
        public override void HighLightFreeSpin()
        {
            if (Icon == 25)
            {
                spriteAnimator.Play(Icon.ToString());
            }
            Color color = new Color(0f, 0f, 0f, 1f);
            if (Icon == 25)
            {
                color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }

            GetSymbolObject().GetComponent<tk2dSprite>().color = color;
        }

        public void SetIconColorToWhite()
        {
            if (GetSymbolObject() != null)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
        }

        /// <summary>
        /// A scale of zero hides the symbol and one restores it. Nothing happens when there is no
        /// symbol object.
        /// </summary>
        public void HideSym(bool isHide = true)
        {
            Vector3 scaleSize = Vector3.zero;

            if (GetSymbolObject() != null)
            {
                if (!isHide)
                {
                    scaleSize = Vector3.one;
                }
                GetSymbolObject().transform.localScale = scaleSize;
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }
            // Only icon 25 animates in free-spin highlighting.
            if (Icon == 25)
            {
                spriteAnimator.Play("25-Animate");
            }
        }
    }
}
