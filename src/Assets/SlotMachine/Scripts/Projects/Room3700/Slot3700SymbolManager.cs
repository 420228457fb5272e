/*
 * Controls one reel symbol in this room. It looks up its overlay children by name and caches them:
 * an animation container, and a shield-arrow group inside it. When a symbol wins, it plays either
 * a sprite-animator clip or turns on a container child named after the icon's number, and it shows
 * or hides the win frame. A separate numbered-state method drives the die, survive, appear and
 * reverse animations of the high-pay characters. The chosen arrow index is kept between the state
 * that shows an arrow and the later state that hides it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Slot3700SymbolManager : SymbolManager
    {
        #region Variables and Components

        private GameObject _animateSymbol;

        private GameObject _shieldArrow;

        /// <summary>
        /// Chosen in state 4 of AnimateHighPayIcon and read in state 2 to hide that same arrow
        /// child, so state 4 must run first.
        /// </summary>
        private int randomArrow;

        #endregion

        #region Properties

        /// <summary>
        /// Searched only among this symbol's children. If the child is missing the cache stays
        /// null, so the search runs again on every access.
        /// </summary>
        public GameObject animateSymbol
        {
            get
            {
                if (_animateSymbol == null)
                {
                    Transform animateSymbolTransform = transform.Find("Room3700AnimationSymbolPrefab");
                    if (animateSymbolTransform != null)
                    {
                        _animateSymbol = animateSymbolTransform.gameObject;
                    }
                }

                return _animateSymbol;
            }
        }

        /// <summary>
        /// Returns null while either the container or its ShieldArrow child is missing.
        /// </summary>
        private GameObject shieldArrow
        {
            get
            {
                if (_shieldArrow == null && animateSymbol != null)
                {
                    Transform shieldArrowTransform = animateSymbol.transform.Find("ShieldArrow");
                    if (shieldArrowTransform != null)
                    {
                        _shieldArrow = shieldArrowTransform.gameObject;
                        return _shieldArrow;
                    }
                }
                
                return _shieldArrow;
            }
        }

        #endregion

        public override void Awake()
        {
            base.Awake();
            
            // The frame name is set after base.Awake and before the frame is hidden, so the symbol
            // starts with no visible frame.
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing during a big win. With icon animation disabled, it stops the animation and
        /// reports finish with null. Otherwise only the first call per cycle starts an animation;
        /// later calls just report finish.
        /// </summary>
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
            }
            else
            {
                if (isAnimationPlayed == false)
                {
                    spriteAnimator.StopAndResetFrame();
                    StopAnimateIcon();
                    
                    if (currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        // When entering free spins, the six character icons show the frame and
                        // their overlay child instead of a sprite clip.
                        if (Icon == ((int) Icon3700.BlackChristopher) || Icon == ((int) Icon3700.BlackBrody) || Icon == ((int) Icon3700.BlackAnthoty)
                            || Icon == ((int) Icon3700.RedChristopher) || Icon == ((int) Icon3700.RedBrody) || Icon == ((int) Icon3700.RedAnthoty))
                        {
                            GetFrame().SetActive(true);
                            // The child is found by the icon's integer value written as a string,
                            // so the container's children must use those names.
                            animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                        }
                        else
                        {
                            spriteAnimator.Play(Icon + "-Animate");
                        }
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

                if (animateSymbol != null)
                {
                    // Shields, bombs and wilds show their overlay child, black characters get
                    // nothing extra, and every other icon, red characters included, gets the
                    // frame.
                    switch ((Icon3700)Icon)
                    {
                        case Icon3700.ShieldBlack:
                        case Icon3700.Bomb3700:
                        case Icon3700.Wild3700:
                            animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                            break;
                        case Icon3700.BlackChristopher:
                        case Icon3700.BlackBrody:
                        case Icon3700.BlackAnthoty:
                            break;
                        default:
                            GetFrame().SetActive(true);
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Works like AnimateIcon but never touches the frame or overlays, and it does not set
        /// isAnimationPlayed.
        /// </summary>
        public void AnimateIconWithoutFrame()
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            
            if (currentSlotMachine.customOption.playIconAnimation == false)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
            }
            else
            {
                if (isAnimationPlayed == false)
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(Icon + "-Animate");

                    OnFinishAnimateIcon(spriteAnimator);
                }
                else
                {
                    OnFinishAnimateIcon(null);
                }
            }
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();

            if (animateSymbol != null)
            {
                // This loop also hides ShieldArrow, because it is a child of the container; the
                // lines below turn it back on.
                for (int i = 0; i < animateSymbol.transform.childCount; i++)
                {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            // While entering free spins the frame is kept visible.
            if (GetFrame() != null && !currentSlotMachine.spinManager.enterFreeSpinMode)
            {
                GetFrame().SetActive(false);
            }

            if (shieldArrow != null)
            {
                shieldArrow.SetActive(true);
            }
        }

        public void PlayFrameAnimation()
        {
            // Turning the frame off and back on makes its components go through disable and enable
            // again.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        public override void HighLightWinAndSpecialSymbol()
        {
            // The symbol stays white if it is a winning symbol, or if it is the special symbol for
            // the current case: a bomb in the WHEEL mode, a scatter in the GAMBLEDOOR mode, or a
            // wild when the spin has a jackpot. Every other symbol is dimmed to gray.
            if((currentSlotMachine.spinManager.currentMode == (int)CFreeSpinMode.WHEEL && Icon == (int)Icon3700.Bomb3700)
               || (currentSlotMachine.spinManager.currentMode == (int)CFreeSpinMode.GAMBLEDOOR && Icon == (int)Icon3700.Scatter3700)
               || (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == (int) Icon3700.Wild3700)
               || isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }

        /// <summary>
        /// The state codes are: 1 die, 2 survive, 3 appear, 4 show a random arrow after the spin, 5
        /// reverse, and any other value plays the icon's own appear clip.
        /// </summary>
        public void AnimateHighPayIcon(int state)
        {
            GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            isAnimationPlayed = true;
            switch (state)
            {
                case 1:
                    // A random delay between 0.2 and 1 second. It keeps several symbols from dying
                    // at the same moment; the die sound is picked per character pair.
                    float time = UnityEngine.Random.Range(.2f, 1f);
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        spriteAnimator.Play(Icon + "-Die");
                        switch (Icon)
                        {
                            case (int) Icon3700.BlackChristopher:
                            case (int) Icon3700.RedChristopher:
                                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().chracterDieSfx[0]);
                                break;
                            case (int) Icon3700.BlackBrody:
                            case (int) Icon3700.RedBrody:
                                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().chracterDieSfx[1]);
                                break;
                            case (int) Icon3700.BlackAnthoty:
                            case (int) Icon3700.RedAnthoty:
                                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().chracterDieSfx[2]);
                                break;
                        }
                    });
                    break;
                case 2:
                    // The chosen arrow and the group are hidden 2 seconds later, while the survive
                    // clip starts at once.
                    LeanTween.delayedCall(gameObject, 2f, () =>
                    {
                        shieldArrow.transform.GetChild(randomArrow).gameObject.SetActive(false);
                        shieldArrow.SetActive(false);
                    });
                    spriteAnimator.Play(Icon + "-Survive");
                    break;
                case 3:
                    // appear
                    spriteAnimator.StopAndResetFrame();
                    if (Icon == (int) Icon3700.BlackChristopher || Icon == (int) Icon3700.RedChristopher)
                    {
                        // Only the two Christopher icons have an appear clip here; other icons are
                        // just reset.
                        spriteAnimator.Play("201-Appear");
                    }

                    break;
                case 4:
                    //after spin
                    randomArrow = UnityEngine.Random.Range(0, 3);

                    if (shieldArrow != null)
                    {
                        shieldArrow.SetActive(true);
                    }

                    shieldArrow.transform.GetChild(randomArrow).gameObject.SetActive(true);
                    break;
                case 5:
                    spriteAnimator.StopAndResetFrame();
                    if (Icon == (int) Icon3700.BlackChristopher || Icon == (int) Icon3700.RedChristopher)
                    {
                        spriteAnimator.Play("201-Reverse");
                    }

                    // Clearing the flag lets AnimateIcon play again on the next win.
                    isAnimationPlayed = false;

                    break;
                default:
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(Icon + "-Appear");
                    break;
            }
        }
        
        public override void AnimateFreeSpinIcon()
        {
            // Only the bomb reacts: it shows overlay child "2" and hides the win frame.
            if (Icon == ((int) Icon3700.Bomb3700))
            { 
                animateSymbol.transform.Find("2").gameObject.SetActive(true);
                transform.Find("WinFrame").gameObject.SetActive(false);
            }
        }
        
    }
}
