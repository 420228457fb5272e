/*
 * Symbol behaviour for this slot room, extending the shared symbol manager with a win frame, a
 * wild transition and dimming of symbols that are not highlighted. AnimateIcon reports back
 * through OnFinishAnimateIcon, passing the animator only when it starts a new clip. Once
 * isAnimationPlayed is set, later calls report completion at once without replaying.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Slot3100SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();

            // The frame name is set before GetFrame is used, so the frame starts hidden.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            // During a big win, neither an animation nor a completion callback runs.
            if (currentSlotMachine.spinManager.inBigWin == true) return;

            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (isAnimationPlayed == false)
            {
                spriteAnimator.StopAndResetFrame();
                // The clip name is the icon number plus a suffix, e.g. icon 7 plays "7-Animate".
                spriteAnimator.Play(string.Format("{0}-Animate", Icon));
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
                return;
            }

            OnFinishAnimateIcon(null);
        }

        public void PlayWildTransitionAnimation()
        {
            if (isAnimationPlayed == false)
            {
                // Only icon 1 has a transition. When its clip completes, the handler clears itself
                // and switches the icon to 61.
                if (Icon == 1)
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play("1-Transition");
                    isAnimationPlayed = true;
                    spriteAnimator.AnimationCompleted = (arg1, arg2) => {
                        spriteAnimator.AnimationCompleted = null;
                        Icon = 61;
                    };
                }
            }
        }

        public void PlayFrameAnimation()
        {
            // Deactivating first makes the activation take effect even if the frame is already
            // active.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        public override void HighLightWinAndSpecialSymbol()
        {
            // Icon 3 in bonus mode, icon 5 when a jackpot is set, and winning symbols stay white.
            // All others turn gray.
            if ((currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3) ||
                (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && Icon == 5) ||
                isWinningSymbol)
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
