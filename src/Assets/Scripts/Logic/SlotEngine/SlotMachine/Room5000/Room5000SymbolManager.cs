/*
 * Room5000 symbol behaviour on top of SymbolManager: it uses a WinFrame child as the win frame,
 * plays each symbol's "-Animate" clip once per win cycle, recolours symbols for dimming and
 * free-spin highlighting, and moves named win objects in depth. AnimateIcon and StopAnimateIcon
 * are paired through isAnimationPlayed, which StopAnimateIcon clears so the next AnimateIcon plays
 * again.
 */
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine
{
    public class Room5000SymbolManager : SymbolManager
    {
        private int colorTween;

        /// <summary>
        /// The frame name is set after base setup, and the frame starts hidden when one is found.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// With icon animation off it stops and reports finish with no animator. Otherwise the clip
        /// plays only on the first call after a stop, and repeat calls report finish with no
        /// animator. Winning symbols with ids 101 to 199 also show the frame.
        /// </summary>
        public override void AnimateIcon()
        {
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon  + "-Animate");

                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }

            if (isWinningSymbol)
            {
                if (Icon > 100 && Icon < 200)
                {
                    GetFrame().SetActive(true);
                }
            }
           
        }

        /// <summary>
        /// Restores full white, cancels the colour tween and hides the frame; machines with custom
        /// icon animation handle the reset, and others switch back to the clip named by the id and
        /// stop it.
        /// </summary>
        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            LeanTween.cancel(colorTween);
            GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1f);
            if (currentSlotMachine is ICustomIconAnimation)
            {
                (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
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

        /// <summary>
        /// Acts only on the five objects named Slot16-win to Slot20-win; all others keep their
        /// depth.
        /// </summary>
        public void SetLayerAndPosition(float posZ = 0.0f)
        {
            if (name == "Slot16-win" || name == "Slot17-win" || name == "Slot18-win" || name == "Slot19-win" || name == "Slot20-win")
            {
                GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
            }
        }


        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, each line is one mode-and-symbol pair:
        /// FreeSpin_T in FREE mode, Bonus in BONUS mode, Jackpot when a jackpot type is set, or any
        /// winning symbol stays white, and everything else turns gray.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol()
        {
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == (int)SlotIconManager.IconType.FreeSpin_T ||
                        currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == (int)SlotIconManager.IconType.Bonus ||
                        currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && Icon == (int)SlotIconManager.IconType.Jackpot ||
                        isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
        /// <summary>
        /// FreeSpin symbols animate and move to z -0.6, while FreeSpin_T symbols only animate; with
        /// animation off the symbol is just reset.
        /// </summary>
        public override void AnimateFreeSpinIcon()
        {
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                return;
            }
            
            if (Icon == (int)SlotIconManager.IconType.FreeSpin)
            {
                spriteAnimator.Play(Icon.ToString() + "-Animate");
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.6f);
            }
            if (Icon == (int)SlotIconManager.IconType.FreeSpin_T)
            {
                spriteAnimator.Play(Icon.ToString() + "-Animate");
            }
        }

        /// <summary>
        /// Free-spin symbols stay full white and animate; all others drop to half brightness with
        /// full alpha.
        /// </summary>
        public override void HighLightFreeSpin()
        {
            Color colorHighLight = new Color(1.0f, 1.0f, 1.0f, 1f);
            if (Icon == (int)SlotIconManager.IconType.FreeSpin_T || Icon == (int)SlotIconManager.IconType.FreeSpin)
            {
                colorHighLight = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                spriteAnimator.Play(Icon.ToString() + "-Animate");
            }
            else
            {
                
                colorHighLight = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            GetSymbolObject().GetComponent<tk2dSprite>().color = colorHighLight;
        }

    }
}
