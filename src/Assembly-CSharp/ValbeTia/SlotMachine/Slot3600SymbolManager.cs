/*
 * Drives how each room 3600 symbol looks. A winning symbol plays its sprite animation and then
 * gets either an overlay child or the win frame, depending on its icon number. Wild icons can play
 * a transition, and symbols are tinted white or gray to show which ones won. AnimateIcon turns
 * overlays and the frame on, and StopAnimateIcon turns all of them off again. The
 * isAnimationPlayed flag stops AnimateIcon and the wild transition from restarting a clip that
 * already ran.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using TMPro;

namespace ValbeTia.SlotMachine
{
    public class Slot3600SymbolManager : SymbolManager
    {
        private GameObject _animateSymbol;
        private GameObject animateSymbol
        {
            get
            {
                // The child is looked up until it is found; while it is missing, the getter
                // returns null and searches again on the next access.
                if (_animateSymbol == null)
                {
                    var symbol = this.transform.Find("Room3600AnimationSymbolPrefab");
                    if (symbol != null)
                    {
                        _animateSymbol = symbol.gameObject;
                    }
                }
                return _animateSymbol;
            }
        }

        public override void Awake()
        {
            base.Awake();
            // SYMBOL_FRAME is set before the first GetFrame call, and the frame starts hidden
            // until a win shows it.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;


            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // The '<Icon>-Animate' clip plays only while isAnimationPlayed is false, so Icon 7
            // plays '7-Animate' once; after that, calls only report completion with a null
            // animator.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
                OnFinishAnimateIcon(null);

            if (animateSymbol != null)
            {
                // Icon 2 gets no extra visual, and 201 to 203 switch on the overlay child with the
                // same name, so Icon 202 activates child '202'; any other icon shows the win
                // frame.
                switch (Icon)
                {
                    case 2:
                        break;
                    case 201:
                    case 202:
                    case 203:
                        animateSymbol.transform.Find("" + Icon).gameObject.SetActive(true);
                        break;
                    default:
                        GetFrame().SetActive(true);
                        break;
                }
            }
        }
        /// <summary>
        /// Works like AnimateIcon, but it never sets isAnimationPlayed and leaves the overlay and
        /// frame alone, so the clip replays on every call while the flag is false.
        /// </summary>
        public void AnimateIconWithoutFrame()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
                OnFinishAnimateIcon(null);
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
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }
        public void PlayWildTransitionAnimation()
        {
            // Runs only for Icon 1 and only once; the completion handler removes itself before
            // switching the symbol to Icon 61 (11+50), so it cannot fire twice.
            if (!isAnimationPlayed && Icon == 1)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play("1-Transition");
                isAnimationPlayed = true;
                spriteAnimator.AnimationCompleted = (arg1, arg2) =>
                {
                    spriteAnimator.AnimationCompleted = null; 
                    Icon = 11+50;
                };
            }
        }
        public void PlayFrameAnimation()
        {
            // Turning the frame off and on again fires its OnDisable and OnEnable, which restarts
            // it even if it was already showing.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }
        public override void HighLightWinAndSpecialSymbol()
        {
            // Because && binds tighter than ||, the symbol stays white if any one of these holds:
            // Icon 2 in free spins, Icon 3 in bonus mode, Icon 5 while a jackpot is set with a
            // positive amount, or the symbol is part of a win.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 2
            || currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3
            || (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0
                && Icon == 5)
            || isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
    }
}
