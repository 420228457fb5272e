/*
 * SlotIconManager runs one reel cell: it holds the cell's icon code, plays sprite clips named
 * after that code, with "N" for idle and "N-Animate" for a win, and tints the sprite to highlight
 * or dim it. Awake stores the transform defaults, finds the SlotMachineCore in the scene, takes
 * the parent ReelManager's random pool, and reads the starting code from the current sprite name.
 * ReelsLineManager sets isWinningSymbol and calls AnimateIcon and StopAnimateIcon. When the
 * SlotMachineCore implements ICustomIconAnimation, its handler runs after the win clip ends and on
 * stop, and StopAnimateIcon skips the idle clips. The static OnSetIcon event lets a listener take
 * over how a new icon value is drawn.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
    public class SlotIconManager : MonoBehaviour {
        /// <summary>
        /// Stops AnimateIcon from restarting a clip already playing; the Icon setter and
        /// StopAnimateIcon clear it.
        /// </summary>
        public bool isAnimationPlayed = false;
        [Tooltip("using this to dim the icon, for those that are non-winning, for game after Pharaoh's way")]
        public bool isWinningSymbol = false;

        /// <summary>
        /// The machine implements this to add its own motion: animateStatus is true after a win
        /// clip and false when the icon stops.
        /// </summary>
        public interface ICustomIconAnimation {
            void HandleIconCustomAnimation(GameObject iconGameObj, Vector3 defaultLocalPosition, bool animateStatus);
        }

        // the special symbols as the rooms test them: bonus 3, jackpot 5, free spin scatter 25 (Room5000's FreeSpin_T,
        // Room5100's and Room6100's FREE_SPIN), Room5000's free spin reel symbol 201
        public enum IconType { Bonus = 3, Jackpot = 5, FreeSpin_T = 25, FreeSpin = 201, BONUS = Bonus, JACKPOT = Jackpot, FREE_SPIN = FreeSpin_T }

        /// <summary>
        /// defaultPosition, defaultScale and defaultRotation are taken in Awake and restored by
        /// ResetPosition; SetPositionAsDefault can move the stored position, which is also what the
        /// custom handler receives.
        /// </summary>
        protected tk2dSpriteAnimator spriteAnimator;
        protected Vector3 defaultPosition;
        private Vector3 defaultScale;
        private Quaternion defaultRotation;
        protected SlotMachineCore currentSlotMachine;
        private int lineNumber;
        /// <summary>
        /// Set only when the parent has a ReelManager; without one, the parameterless RandomizeIcon
        /// passes null and fails on randomPool.Length.
        /// </summary>
        private int[] slotResultPool;

        [Header("Icon Value, (Don't change this)")]
        [SerializeField]
        protected int _selectedIcon;

        public delegate void SetIconHandler(tk2dSpriteAnimator spriteAnimator, int value);
        /// <summary>
        /// The event is static, so one subscriber changes how the Icon setter draws every instance.
        /// </summary>
        public static event SetIconHandler OnSetIcon;

        // Use this for initialization
        public virtual void Awake() {
            // GetSymbolObject is virtual so a subclass can put the sprite on a child object.
            spriteAnimator = GetSymbolObject().GetComponent<tk2dSpriteAnimator>();
            defaultPosition = gameObject.transform.localPosition;
            defaultScale = gameObject.transform.localScale;
            defaultRotation = gameObject.transform.localRotation;
            // Takes the SlotMachineCore found in the scene rather than one on a parent.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            if (gameObject.transform.parent.GetComponent<ReelManager>() != null) {
                slotResultPool = gameObject.transform.parent.GetComponent<ReelManager>().randomSlotIconPool;
            }
            // The current sprite's name is read as the code, e.g. a sprite named "7" gives 7; a
            // name that is not a number falls back to the WILD code.
            if (!int.TryParse(GetSymbolObject().GetComponent<tk2dSprite>().GetCurrentSpriteDef().name, out _selectedIcon))
                _selectedIcon = (int)SlotIconEnumManager.IconCode.WILD;
        }

        public virtual GameObject GetSymbolObject() {
            return this.gameObject;
        }

        public Vector3 OriginalPosition {
            get {
                return defaultPosition;
            }
        }

        public void SetPositionAsDefault() {
            defaultPosition = this.transform.localPosition;
        }

        public tk2dSpriteAnimator GetSpriteAnimator() {
            return spriteAnimator;
        }

        public virtual int Icon {
            get { return _selectedIcon; }
            // Clearing isAnimationPlayed lets the next AnimateIcon play the win clip for the new
            // code.
            set {
                isAnimationPlayed = false;
                _selectedIcon = value;
                if (OnSetIcon != null) {
                    OnSetIcon(spriteAnimator, _selectedIcon);
                } else {
                    // Without a listener, the clip named after the code is restarted from its
                    // first frame.
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(_selectedIcon.ToString());
                }
            }
        }

        /// <summary>
        /// Reports whether a listener handled the icon, so a subclass can fall back to its own
        /// drawing.
        /// </summary>
        protected bool DoOnSetIcon() {
            if (OnSetIcon != null) {
                OnSetIcon(spriteAnimator, _selectedIcon);
                return true;
            } else {
                return false;
            }
        }

        public void RandomizeIcon() {
            RandomizeIcon(slotResultPool);
        }

        // generate and update icon with random when pool available
        public virtual void RandomizeIcon(int[] randomPool) {
            // Stopping first also clears isAnimationPlayed; the field is then set directly, so
            // OnSetIcon is not raised.
            StopAnimateIcon();

            // Random.Range with ints excludes the upper bound, so index is 0 to Length-1; an empty
            // pool gives 0, and randomPool[0] then throws IndexOutOfRangeException.
            int index = Random.Range(0, randomPool.Length);
            int selectedIcon = randomPool[index];
            this._selectedIcon = selectedIcon;

            spriteAnimator.Play(selectedIcon.ToString());
        }

        public virtual void AnimateIcon() {
            // With icon animation turned off the icon is stopped, yet OnFinishAnimateIcon(null)
            // still runs so the custom handler can act.
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
            if (!isAnimationPlayed) {
                // The frame is reset before the match, so a code not in the chain below ends up on
                // a reset frame with no win clip.
                spriteAnimator.StopAndResetFrame();
                if (Icon == (int)SlotIconEnumManager.IconCode.WILD) {
                    spriteAnimator.Play("1-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.SCATTER) {
                    spriteAnimator.Play("2-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.BONUS) {
                    spriteAnimator.Play("3-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.JACKPOT) {
                    spriteAnimator.Play("5-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ZERO_LINE) {
                    spriteAnimator.Play("22-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE1) {
                    spriteAnimator.Play("101-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE2) {
                    spriteAnimator.Play("102-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE3) {
                    spriteAnimator.Play("103-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE4) {
                    spriteAnimator.Play("104-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE5) {
                    spriteAnimator.Play("105-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE6) {
                    spriteAnimator.Play("106-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE1) {
                    spriteAnimator.Play("201-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE2) {
                    spriteAnimator.Play("202-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE3) {
                    spriteAnimator.Play("203-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE4) {
                    spriteAnimator.Play("204-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE5) {
                    spriteAnimator.Play("205-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE6) {
                    spriteAnimator.Play("206-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_GOLD) {
                    spriteAnimator.Play("301-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_SILVER) {
                    spriteAnimator.Play("302-Animate");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_BRONZE) {
                    spriteAnimator.Play("303-Animate");
                }
                // The flag is set even when no clip matched, so repeat calls skip straight to
                // OnFinishAnimateIcon(null).
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            } else {
                OnFinishAnimateIcon(null);
            }
        }

        /// <summary>
        /// canShowCustom is false while a clip-end callback is pending, so a null call cannot run
        /// the handler ahead of it.
        /// </summary>
        bool canShowCustom = true;
        public void OnFinishAnimateIcon(tk2dSpriteAnimator spriteAnimator = null) {
            if (currentSlotMachine is ICustomIconAnimation) {
                if (spriteAnimator != null) {
                    canShowCustom = false;
                    // Clearing before assigning drops any earlier callback; the new one clears
                    // itself, so the handler runs once per clip.
                    spriteAnimator.AnimationCompleted = null;
                    spriteAnimator.AnimationCompleted = (arg1, arg2) => {
                        (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(this.gameObject, defaultPosition, true);
                        arg1.AnimationCompleted = null;
                        canShowCustom = true;
                    };
                }
                else {
                    if (canShowCustom)
                        (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(this.gameObject, defaultPosition, true);
                }
            }
        }

        public void StopIcon() {
            spriteAnimator.Stop();
        }

        /// <summary>
        /// The default "#FFFFFF" is white, which ResetPosition uses to undo any tint.
        /// </summary>
        public void SetSymbolColor(string colorCode = "#FFFFFF") {
            Color tempColor;
            ColorUtility.TryParseHtmlString(colorCode, out tempColor);
            GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
        }

        /// <summary>
        /// Non-winning icons drop to half brightness; winning icons keep whatever colour they
        /// already have.
        /// </summary>
        public void DimNotWinIcon() {
            if (!isWinningSymbol)
                GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                
        }

        public virtual void HighLightWinAndSpecialSymbol() {
            Color tempColor = new Color(1, 1, 1, 1);
            // The branch order is: scatter in normal mode, bonus in free-spin mode, the jackpot
            // icon when a jackpot type is set and its amount is above 0, then any marked winner;
            // each of these stays white, and every other icon gets the 0.5 grey tint.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.NORMAL_MODE
                && Icon == (int)SlotIconEnumManager.IconCode.SCATTER)
                tempColor = new Color(1, 1, 1, 1);
            else if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.FREESPIN_MODE
                     && Icon == (int)SlotIconEnumManager.IconCode.BONUS)
                tempColor = new Color(1, 1, 1, 1);
            else if (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == (int)SlotIconEnumManager.IconCode.JACKPOT)
                tempColor = new Color(1, 1, 1, 1);
            else if (isWinningSymbol)
                tempColor = new Color(1, 1, 1, 1);
            else
                tempColor = new Color(0.5f, 0.5f, 0.5f, 1);

            GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
        }

        /// <summary>
        /// Leaves only scatter icons at full brightness.
        /// </summary>
        public virtual void HighLightFreeSpin() {
            Color tempColor = new Color(1, 1, 1, 1);
            if (Icon == (int)SlotIconEnumManager.IconCode.SCATTER)
                tempColor = new Color(1, 1, 1, 1);
            else
                tempColor = new Color(0.5f, 0.5f, 0.5f, 1);

            GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
        }

        /// <summary>
        /// Leaves only bonus icons at full brightness.
        /// </summary>
        public virtual void HighLightBonus() {
            Color tempColor = new Color(1, 1, 1, 1);
            if (Icon == (int)SlotIconEnumManager.IconCode.BONUS)
                tempColor = new Color(1, 1, 1, 1);
            else
                tempColor = new Color(0.5f, 0.5f, 0.5f, 1);

            GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
        }

        public bool IsAnimationPlayed() {
            return isAnimationPlayed;
        }

        public virtual void StopAnimateIcon() {
            isAnimationPlayed = false;
            // With a custom machine, the animator is stopped and the handler is told to end its
            // motion; no idle clip is played.
            if (currentSlotMachine is ICustomIconAnimation) {
                spriteAnimator.Stop();
                (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(this.gameObject, defaultPosition, false);
            } else {
                // Playing the idle clip and then stopping it at once leaves the idle frame
                // showing; codes not listed keep their current frame, only stopped.
                if (Icon ==(int) SlotIconEnumManager.IconCode.WILD) {
                    spriteAnimator.Play("1");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.SCATTER) {
                    spriteAnimator.Play("2");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.BONUS) {
                    spriteAnimator.Play("3");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.JACKPOT) {
                    spriteAnimator.Play("5");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ZERO_LINE) {
                    spriteAnimator.Play("22");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE1) {
                    spriteAnimator.Play("101");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE2) {
                    spriteAnimator.Play("102");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE3) {
                    spriteAnimator.Play("103");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE4) {
                    spriteAnimator.Play("104");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE5) {
                    spriteAnimator.Play("105");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_VALUE6) {
                    spriteAnimator.Play("106");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE1) {
                    spriteAnimator.Play("201");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE2) {
                    spriteAnimator.Play("202");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE3) {
                    spriteAnimator.Play("203");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE4) {
                    spriteAnimator.Play("204");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE5) {
                    spriteAnimator.Play("205");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.ABILITY_SCORE6) {
                    spriteAnimator.Play("206");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_GOLD) {
                    spriteAnimator.Play("301");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_SILVER) {
                    spriteAnimator.Play("302");
                } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_BRONZE) {
                    spriteAnimator.Play("303");
                }

                if (spriteAnimator != null) {
                    spriteAnimator.Stop();
                }
                // Cancels any LeanTween tweens still running on this object.
                LeanTween.cancel(this.gameObject);
            }
        }

        /// <summary>
        /// Unlike AnimateIcon, this sets no isAnimationPlayed flag and calls no custom handler.
        /// </summary>
        public virtual void AnimateFreeSpinIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == (int)SlotIconEnumManager.IconCode.SCATTER) {
                spriteAnimator.Play("2-Animate");
            }
        }

        /// <summary>
        /// Plays the idle scatter clip rather than the win clip, then queues the custom handler for
        /// when it finishes.
        /// </summary>
        public void AnimateRebateIcon() {
            if (Icon == (int)SlotIconEnumManager.IconCode.SCATTER) {
                spriteAnimator.Play("2");
                OnFinishAnimateIcon(spriteAnimator);
            }
        }

        public virtual void AnimateBonusIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == (int)SlotIconEnumManager.IconCode.BONUS) {
                spriteAnimator.Play("3-Animate");
            }
        }

        public void AnimateJackpotIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == (int)SlotIconEnumManager.IconCode.JACKPOT) {
                spriteAnimator.Play("5-Animate");
            }
        }

        /// <summary>
        /// Plays the chest clips without checking playIconAnimation.
        /// </summary>
        public void AnimateFreeSpinWildIcon() {
            if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_GOLD) {
                spriteAnimator.Play("301-Animate");
            } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_SILVER) {
                spriteAnimator.Play("302-Animate");
            } else if (Icon == (int)SlotIconEnumManager.IconCode.CHEST_BRONZE) {
                spriteAnimator.Play("303-Animate");
            }
        }

        public void ResetPosition() {
            this.transform.localPosition = defaultPosition;
            this.transform.localScale = defaultScale;
            this.transform.localRotation = defaultRotation;

            SetSymbolColor("#FFFFFF");
            // Clearing the flag means later dimming treats the icon as non-winning until it is
            // marked again.
            isWinningSymbol = false;
        }

        /// <summary>
        /// As a side effect this restarts the idle clip for the code, except for EMPTY_ICON; it
        /// returns the code itself for WILD, SCATTER, BONUS or JACKPOT and 0 for any other icon.
        /// </summary>
        public int GetIconWeight() {
            spriteAnimator.StopAndResetFrame();
            if (Icon != (int)SlotIconEnumManager.IconCode.EMPTY_ICON)
                spriteAnimator.Play(Icon.ToString());

            switch (Icon) {
                case (int)SlotIconEnumManager.IconCode.WILD:
                    return ((int)SlotIconEnumManager.IconCode.WILD);

                case (int)SlotIconEnumManager.IconCode.SCATTER:
                    return ((int)SlotIconEnumManager.IconCode.SCATTER);

                case (int)SlotIconEnumManager.IconCode.BONUS:
                    return ((int)SlotIconEnumManager.IconCode.BONUS);

                case (int)SlotIconEnumManager.IconCode.JACKPOT:
                    return ((int)SlotIconEnumManager.IconCode.JACKPOT);
            }
            return 0;
        }

        /// <summary>
        /// Gives the same result as GetIconWeight without touching the animator.
        /// </summary>
        public int GetIconWeightOnly() {
            switch (Icon) {
                case (int)SlotIconEnumManager.IconCode.WILD:
                    return ((int)SlotIconEnumManager.IconCode.WILD);

                case (int)SlotIconEnumManager.IconCode.SCATTER:
                    return ((int)SlotIconEnumManager.IconCode.SCATTER);

                case (int)SlotIconEnumManager.IconCode.BONUS:
                    return ((int)SlotIconEnumManager.IconCode.BONUS);

                case (int)SlotIconEnumManager.IconCode.JACKPOT:
                    return ((int)SlotIconEnumManager.IconCode.JACKPOT);
            }
            return 0;
        }
    }
}
