/*
 * Drives one slot symbol's sprite animation and its win frame for room 4900. Setting Icon loads
 * the symbol's still clip, and wild symbols draw a random clip numbered 101 to 105. AnimateIcon
 * plays the win clip once, shows the frame and reports completion. StopAnimateIcon clears the
 * played flag, returns the symbol to rest and hides the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
    public class Room4900SymbolManager : SymbolManager
    {
        private int colorTween = 0;

        public override void Awake()
        {
            base.Awake();
            // Set after base.Awake so that GetFrame looks up the child named WinFrame; the frame
            // starts hidden.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override int Icon
        {
            get { return _selectedIcon; }
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(_selectedIcon.ToString());
                if (Icon == (int)SM_SlotMath.SYMBOL_CODE.SYMBOL_WILD)
                {
                    // Random.Range with int arguments excludes its upper bound, so this yields 101
                    // through 105.
                    spriteAnimator.Play(Random.Range(101, 106).ToString());
                }
            }
        }

        public override void AnimateIcon()
        {
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // A second call before StopAnimateIcon does not replay the clip and reports completion
            // with null instead of the animator.
            if (isAnimationPlayed == false)
            {               
                //play animation...
                spriteAnimator.StopAndResetFrame();
                if (Icon == (int)SM_SlotMath.SYMBOL_CODE.SYMBOL_WILD)
                {
                    spriteAnimator.Play(Random.Range(101, 106).ToString());
                }
                else
                {
                    spriteAnimator.Play(Icon + "-Animate");
                }
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
            GetFrame().SetActive(true);
        }
		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
            // Machines with their own icon animation handle the reset. Otherwise the still clip is
            // loaded and then stopped, and any pending tweens on this object are cancelled.
            if (this.currentSlotMachine is ICustomIconAnimation)
            {
                spriteAnimator.Stop();
                ((ICustomIconAnimation)this.currentSlotMachine).HandleIconCustomAnimation(this.gameObject, this.defaultPosition, false);
            }
            else
            {
                spriteAnimator.Play(Icon.ToString());
                if (spriteAnimator != null)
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

        public void SetLayerAndPosition(float posZ = 0)
        {
            // Only these five named win slots get their symbol's depth changed; every other symbol
            // is left untouched.
            if (gameObject.name == "Slot16-win" || gameObject.name == "Slot17-win" || gameObject.name == "Slot18-win" || gameObject.name == "Slot19-win" || gameObject.name == "Slot20-win")
            {
                GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
            }
        }

        public void PlayFrameAnimation()
        {
            // Turning the frame off and then on makes components that respond to being enabled
            // start again.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }
    }
}
