/*
 * Drives one symbol's sprite animator, win frame and optional dim overlay. Setting Icon picks the
 * static or blurred clip. AnimateIcon plays the animate clip once per icon and shows the frame for
 * winning symbols. StopAnimateIcon puts the frame and dim back to hidden. The free spin methods
 * only react to icon 25, and the idle clip is skipped while free spins are counted.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.SlotIconManager;

namespace ValbeTia.SlotMachine
{
    public class Room5500SymbolManager : SymbolManager
    {
        private GameObject dimObject;

        /// <summary>
        /// The frame name is set before the frame is first read, so the frame starts hidden. The
        /// dim child is optional; when it is missing, EnableDim does nothing.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            this.SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }

            Transform dim = transform.Find("DimBg");
            if (dim != null)
            {
                dimObject = dim.gameObject;
            }
        }

        public override int Icon
        {
            get
            {
                return base.Icon;
            }
            set
            {
                // Clearing the flag lets the next AnimateIcon play the animate clip again for the
                // new icon.
                isAnimationPlayed = false;
                _selectedIcon = value;
                // When DoOnSetIcon returns false, the clip is named after the icon number. For
                // example, icon 7 while blurred plays "7-Blur", and when not blurred it plays "7".
                if (!DoOnSetIcon())
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(_selectedIcon + (_isBlur ? "-Blur" : ""));
                }
            }
        }

        public void EnableDim(bool isEnable = true)
        {
            if (dimObject != null)
            {
                dimObject.SetActive(isEnable);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off, the symbol is reset and the finish callback runs at
            // once, so the win frame is never shown.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }

            // Only the first call after a reset plays the animate clip and passes the animator to
            // the finish callback. Later calls report finish without the animator.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                EnableDim(false);
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon();
            }

            // The frame is shown for winning symbols on every call, including repeated ones.
            if (isWinningSymbol)
            {
                GetFrame().SetActive(true);
            }
        }


        public void AnimateIdleIcon()
        {
            GetFrame().SetActive(true);
            EnableDim(false);
            // The static clip is replayed only when freeSpinTotalCount is zero. The frame and dim
            // still change in free spins.
            if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
            {
                spriteAnimator.Play( Icon + "");
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            // If the slot machine handles icon animation itself, it is asked to reset this symbol
            // to defaultPosition. Otherwise the animator falls back to the static clip and all
            // LeanTweens on this object are cancelled.
            if (currentSlotMachine as ICustomIconAnimation != null)
            {
                ICustomIconAnimation tempSeven = (ICustomIconAnimation)currentSlotMachine;
                tempSeven.HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                    spriteAnimator.Play(Icon + "");
                }

                LeanTween.cancel(this.gameObject);
            }

            // Both paths leave the dim off and the frame hidden.
            EnableDim(false);
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0.0f)
        {
            // Only the local z of the symbol object changes; x and y are kept.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        public override void HighLightFreeSpin()
        {
            if (Icon == 25)
            {
                spriteAnimator.Play(Icon + "");
            }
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
                EnableDim(false);
            }
        }

    }
}
