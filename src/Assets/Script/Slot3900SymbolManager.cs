/*
 * Controls how one reel cell's symbol animates in this room. AnimateIcon plays the sprite clip
 * named after the icon plus "-Animate" and then lights an overlay that depends on the id: a child
 * of the animation object named after the icon, the win frame, or nothing. The overlay object is
 * looked up lazily by name under this transform. StopAnimateIcon switches off every overlay child
 * and the frame and resets the symbol's scale and tweens.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
    public class Slot3900SymbolManager : SymbolManager
    {
        public string animatePrefabName;
        private GameObject _animateSymbol;
        /// <summary>
        /// Searched for on each read until found, then cached; it stays null while no child has
        /// that name.
        /// </summary>
        private GameObject animateSymbol
        {
            get 
            {
                if (_animateSymbol == null)
                {
					Transform tfSymAnim = this.transform.Find (animatePrefabName);
					if (tfSymAnim != null) 
						_animateSymbol = tfSymAnim.gameObject;
                }
                return _animateSymbol; 
            }
        }

        /// <summary>
        /// The frame and overlay names are set after base.Awake, replacing any inspector value of
        /// animatePrefabName, and the frame starts hidden.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            animatePrefabName = "Room3900AnimationSymbolPrefab";
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            // No per-icon animation plays during a big win.
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }
            // isAnimationPlayed stops the clip from restarting on repeated calls; later calls only
            // report completion.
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

            if (animateSymbol != null)
            {
                int iconId = Icon;
                // ExtraFreeSpin and ids 201 to 205 get no overlay. Ids 1 and 10 to 16 turn on the
                // overlay child named by the id, so icon 12 turns on child "12". Any other id
                // shows the win frame.
                switch (iconId)
                {
                    case (int)SlotIcon.ExtraFreeSpin:
                    case 201:
                    case 202:
                    case 203:
                    case 204:
                    case 205:
                        break;
                    case 1:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                        break;
                    default:
                        GetFrame().SetActive(true);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Runs the same checks and clip as AnimateIcon but adds no overlay or frame. It does not
        /// set isAnimationPlayed, so each call restarts the clip.
        /// </summary>
        public void AnimateIconWithoutFrame()
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon();
            }
        }
            
        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();

            if (animateSymbol != null)
            {
                for (int i = 0; i < animateSymbol.transform.childCount; i++)
                {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            // Scale returns to 1 and tweens on the symbol object are cancelled, undoing any scale
            // tween left running.
            GetSymbolObject().transform.localScale = new Vector3(1f, 1f, 1f);
            LeanTween.cancel(GetSymbolObject());

            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        private void AnimateLowPaySymbol()
        {
        }
        
        public override void AnimateFreeSpinIcon()
        {
            // Only Wild and ids 20 to 29 react, and unlike AnimateIcon there is no big-win or
            // option check.
            if(Icon == (int)SlotIcon.Wild || (Icon >= 20 && Icon < 30))
            {
                spriteAnimator.Play(Icon + "-Animate");
            }
        }
        
    }


}
