/*
 * Per-symbol display behaviour for one slot room, built on a base symbol manager. It plays named
 * sprite clips for win, free-spin, big-win and locked states, brightens or dims symbols to
 * highlight results, and shows a frame object around winning symbols. Each animate method first
 * checks the machine's playIconAnimation option. When that option is off, it falls back to
 * StopAnimateIcon, which undoes the sorting order, color, tweens and frame that the other methods
 * set. Clip names join the icon number and a suffix, so icon 61 with "-Locked" gives "61-Locked".
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    using Debug = UnityEngine.Debug;
    using ValbeTia.SlotMachine.Sound;

    public class Room5100SymbolManager : SymbolManager
    {
        private int colorTween = 0;
        private Room5100SpinManager spinManager5100;

        public override void Awake()
        {
            spinManager5100 = GameObject.FindObjectOfType<Room5100SpinManager>();
            base.Awake();
            // SYMBOL_FRAME is assigned after base.Awake runs. The frame, if found, then starts
            // hidden so it appears only when AnimateIcon handles a winning symbol.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed stops repeated calls from restarting the clip, and only
            // StopAnimateIcon clears it. OnFinishAnimateIcon is called either way: with the
            // animator on the first play, and with null after that.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                
                // A raised sorting order draws the animating symbol above its neighbours;
                // StopAnimateIcon lowers it back to 0.
                GetSymbolObject().GetComponent<tk2dSprite>().SortingOrder = 1;
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }

            if (Icon == 1)
            {
                GameAudioManager.GetInstance<Room5100AudioManager>().PlaySymbolSfx(5);
            }

            // The frame is shown for winning symbols even when the clip had already played on an
            // earlier call.
            if (isWinningSymbol)
                GetFrame().SetActive(true);
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            LeanTween.cancel(colorTween);
            GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            // Free-spin icons keep their raised sorting order after stopping, so the order set by
            // AnimateFreeSpinIcon or HighLightFreeSpin stays in place.
            if (Icon != (int) IconType.FREE_SPIN)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().SortingOrder = 0;
            }
            // Machines that implement ICustomIconAnimation get the default position and reset the
            // symbol themselves. Otherwise the animator and any tweens on this object are stopped
            // here.
            if (currentSlotMachine is ICustomIconAnimation)
            {
                (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                    spriteAnimator.Stop();
                LeanTween.cancel(gameObject);
            }
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public void SetLayerAndPosition(float posZ = 0.0f)
        {
            // Only z changes here; x and y are kept. The default argument puts the symbol object
            // back at depth 0.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        public override void HighLightWinAndSpecialSymbol()
        {
            // A symbol stays full color if it is a winner or matches the active feature: the
            // free-spin icon in free-spin mode, the bonus icon in bonus mode, or the jackpot icon
            // whenever the slot data holds any jackpot type other than NONE. Every other symbol is
            // dimmed to gray.
            if ((currentSlotMachine.spinManager.currentMode == (int)SpinManager.Type.FreeSpin && Icon == (int)SymbolManager.IconType.FREE_SPIN)
                || (currentSlotMachine.spinManager.currentMode == (int)SpinManager.Type.BonusGame && Icon == (int)SymbolManager.IconType.BONUS)
                || (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && Icon == (int)SymbolManager.IconType.JACKPOT)
                || isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            if (Icon == (int)IconType.FREE_SPIN)
            {
                spriteAnimator.Play(Icon + "-Animate");
                spriteAnimator.transform.GetComponent<tk2dSprite>().SortingOrder = 1;
                // Besides the raised sorting order, the whole symbol object moves to z -0.6.
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.6f);
            }
        }

        public override void HighLightFreeSpin()
        {
            // Free-spin symbols stay white and play their animate clip. All other symbols drop to
            // half brightness, 0.5 per channel, with full alpha.
            Color color = new Color(1f, 1f, 1f, 1f);

            if (Icon == (int)IconType.FREE_SPIN)
            {
                color = new Color(1f, 1f, 1f, 1f);
                spriteAnimator.Play(Icon + "-Animate");
                spriteAnimator.transform.GetComponent<tk2dSprite>().SortingOrder = 1;
            }
            else
            {
                color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }

            GetSymbolObject().GetComponent<tk2dSprite>().color = color;
        }

        public void AnimateWildBigWinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            // Icons other than 1 and 61 are left as they are, and no clip is played.
            if (Icon == 1 || Icon == 61)
            {
                spriteAnimator.Play(Icon + "-BigWin");
            }
        }

        public void AnimateWildLockedIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            if (Icon == 61)
            {
                spriteAnimator.Play(Icon + "-Locked");
            }
        }
    }
}
