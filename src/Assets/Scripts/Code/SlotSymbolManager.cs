using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine {
    /// <summary>
    /// One reel symbol; the icon number doubles as the animator state name, and colour, position
    /// and animation are reset between spins.
    /// </summary>
    public class SlotSymbolManager : MonoBehaviour {
        /// <summary>
        /// public variable to trigger animation
        /// </summary>
        public bool isAnimationPlayed;

        /// <summary>
        /// using this for dim the icon, for those that are non-winning, for game after Pharaoh's way
        /// </summary>
        [Tooltip("using this to dim the icon, for those that are non-winning, for game after Pharaoh's way")]
        public bool isWinningSymbol;

        /// <summary>
        /// Animator for the animation attach to the icon
        /// </summary>
        protected Animator spriteAnimator;

        /// <summary>
        /// Holding the default spin position of the icon
        /// </summary>
        protected Vector3 defaultPosition;

        private Vector3 defaultScale;
        private Quaternion defaultRotation;

        /// <summary>
        /// The major script that link to the controller application
        /// </summary>
        protected SlotMachineCore currentSlotMachine;

        private int lineNumber;

        private int[] slotResultPool;

        [Header("Icon Value, (Don't change this)")]
        [SerializeField]
        protected int _selectedIcon;

        /// <summary>
        /// Receives this symbol's animator and the new icon number.
        /// </summary>
        public delegate void SetIconHandler(Animator spriteAnimator, int value);

        public static event SetIconHandler OnSetIcon;

        public virtual void Awake() {
            spriteAnimator = GetSymbolObject().GetComponent<Animator>();
            defaultPosition = gameObject.transform.localPosition;
            defaultScale = gameObject.transform.localScale;
            defaultRotation = gameObject.transform.localRotation;
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            // The pool is the reel's own array reference, not a copy, and stays null when the
            // parent carries no ReelManager, so RandomizeIcon() without a pool depends on that
            // parent.
            if (gameObject.transform.parent.GetComponent<ReelManager>() != null) {
                this.slotResultPool = gameObject.transform.parent.GetComponent<ReelManager>().randomSlotIconPool;
            }

            // The starting icon comes from the sprite name, which must be a plain integer such as
            // "22"; any other name falls back to icon 1. The object needs an Image with a sprite
            // assigned, and this icon must have a parent transform.
            if (!int.TryParse(GetSymbolObject().GetComponent<Image>().sprite.name, out _selectedIcon)) {
                _selectedIcon = 1;
            }
        }

        public virtual GameObject GetSymbolObject() {
            return gameObject;
        }

        public Vector3 OriginalPosition {
            get {
                return defaultPosition;
            }
        }

        /// <summary>
        /// Set the position currentlt to be the default spin position
        /// </summary>
        public void SetPositionAsDefault() {
            // Later resets and custom animations return the icon to this position instead of the
            // one captured in Awake.
            defaultPosition = this.transform.localPosition;
        }

        public Animator GetSpriteAnimator() {
            return spriteAnimator;
        }

        /// <summary>
        /// Set which icon will show, based on the icon name
        /// </summary>
        public virtual int Icon {
            get {
                return _selectedIcon;
            }
            set {
                isAnimationPlayed = false;
                _selectedIcon = value;
                // OnSetIcon is static, so one subscriber takes over icon display for every symbol
                // in the scene; only with no subscriber does the default state named after the
                // number play.
                if (OnSetIcon != null) {
                    OnSetIcon(spriteAnimator, _selectedIcon);
                } else {
                    spriteAnimator.Play(_selectedIcon.ToString());
                }
            }
        }

        protected bool DoOnSetIcon() {
            if (OnSetIcon != null) {
                OnSetIcon(spriteAnimator, _selectedIcon);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the sprite and trigger animation on the icon based on random symbol pool on the reel, for default random slot result pool
        /// </summary>
        public virtual void RandomizeIcon() {
            RandomizeIcon(slotResultPool);
        }

        /// <summary>
        /// Set the sprite and trigger animation on the icon based on random symbol pool on the reel
        /// </summary>
        public virtual void RandomizeIcon(int[] randomPool) {

            StopAnimateIcon();
            // Random.Range with ints excludes the upper bound, so the index is always in
            // 0..Length-1; an empty pool still yields 0 and the next line then throws
            // IndexOutOfRangeException.
            int randomSlotIconIndex = Random.Range(0, randomPool.Length);
            int randomSlotIcon = randomPool[randomSlotIconIndex];
            // Assigns the field rather than Icon, so OnSetIcon is not raised here and the animator
            // state named by the number plays directly; isAnimationPlayed was already cleared by
            // StopAnimateIcon.
            _selectedIcon = randomSlotIcon;
            spriteAnimator.Play(randomSlotIcon.ToString());
        }

        /// <summary>
        /// Animate the icon for which ones that need an animation when stop spinning
        /// </summary>
        public virtual void AnimateIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }
            if (!isAnimationPlayed) {
                spriteAnimator.enabled = false;
                if (Icon == 1) {
                    spriteAnimator.Play("1");
                } else if (Icon == 2) {
                    spriteAnimator.Play("2");
                } else if (Icon == 3) {
                    spriteAnimator.Play("3");
                } else if (Icon == 5) {
                    spriteAnimator.Play("5");
                } else if (Icon == 22) {
                    spriteAnimator.Play("22");
                } else if (Icon == 25) {
                    spriteAnimator.Play("25");
                } else if (Icon == 101) {
                    spriteAnimator.Play("101");
                } else if (Icon == 102) {
                    spriteAnimator.Play("102");
                } else if (Icon == 103) {
                    spriteAnimator.Play("103");
                } else if (Icon == 104) {
                    spriteAnimator.Play("104");
                } else if (Icon == 105) {
                    spriteAnimator.Play("105");
                } else if (Icon == 106) {
                    spriteAnimator.Play("106");
                } else if (Icon == 107) {
                    spriteAnimator.Play("107");
                } else if (Icon == 201) {
                    spriteAnimator.Play("201");
                } else if (Icon == 202) {
                    spriteAnimator.Play("202");
                } else if (Icon == 203) {
                    spriteAnimator.Play("203");
                } else if (Icon == 204) {
                    spriteAnimator.Play("204");
                } else if (Icon == 205) {
                    spriteAnimator.Play("205");
                } else if (Icon == 206) {
                    spriteAnimator.Play("206");
                } else if (Icon == 301) {
                    spriteAnimator.Play("301");
                } else if (Icon == 302) {
                    spriteAnimator.Play("302");
                } else if (Icon == 303) {
                    spriteAnimator.Play("303");
                } else if (Icon == 402) {
                    spriteAnimator.Play("402");
                }
                // Set even for icons with no case above, so later calls skip straight to the
                // custom animation path.
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
                return;
            }
            // Reached only when the icon has already animated once since its last reset; the call
            // with no animator runs the theme's custom animation if canShowCustom is still true.
            OnFinishAnimateIcon();
        }

        public void OnFinishAnimateIcon(Animator spriteAnimator = null) {
            //trigger animation base on the theme's animation need, if callable
            if (currentSlotMachine is ICustomIconAnimation) {
                // A non-null animator marks a call from the animate paths in this class; it blocks
                // the custom animation, and nothing in this class sets canShowCustom back to true.
                if (spriteAnimator != null) { //called by game
                    canShowCustom = false;
                    return;
                }
                if (canShowCustom) {
                    (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, true);
                }
            }
        }

        /// <summary>
        /// Stop Animation on the icon
        /// </summary>
        public void StopIcon() {
            spriteAnimator.enabled = false;
        }

        public void SetSymbolColor(string colorCode = "#FFFFFF") {
            Color skinColor;
            ColorUtility.TryParseHtmlString(colorCode, out skinColor);

            GetSymbolObject().GetComponent<Image>().color = skinColor;
        }

        public void DimNotWinIcon() {
            if (!isWinningSymbol) {
                // Multiplying the sprite by 0.5 greys it while alpha stays 1, so the symbol
                // remains visible.
                GetSymbolObject().GetComponent<Image>().color = new Color(.5f, .5f, .5f, 1f);
            }
        }

        /// <summary>
        /// Highlight the winning and special symbol
        /// </summary>
        public virtual void HighLightWinAndSpecialSymbol() {
            Color wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            
            // Full white keeps a symbol at its own colours. The mode's trigger symbol (2 in FREE,
            // 3 in BONUS, 5 while a jackpot type is set) stays lit even when it is not a winner.
            // Everything else is halved to grey.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 2) {
                wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            } else if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3) {
                wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            } else if (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && Icon == 5) {
                wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            } else if (this.isWinningSymbol) {
                wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            } else {
                wildHighlighColor = new Color(.5f, .5f, .5f, 1f);
            }
            GetSymbolObject().GetComponent<Image>().color = wildHighlighColor;
        }

        /// <summary>
        /// Highlight the free spin symbol
        /// </summary>
        public virtual void HighLightFreeSpin() {
            Color wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            if (Icon == 2) {
                wildHighlighColor = new Color(1f, 1f, 1f, 1f);
            } else {
                wildHighlighColor = new Color(.5f, .5f, .5f, 1f);
            }
            GetSymbolObject().GetComponent<Image>().color = wildHighlighColor;
        }

        /// <summary>
        /// Check whether the symbol is have been animated
        /// </summary>
        /// <returns>is the animation is played</returns>
        public bool IsAnimationPlayed() {
            return isAnimationPlayed;
        }

        /// <summary>
        /// Stop all icon aniimation, in all cases
        /// </summary>
        public virtual void StopAnimateIcon() {
            isAnimationPlayed = false;

            // A custom theme gets the icon and its spin position with animateStatus false so it
            // can undo its own effect. Otherwise LeanTween tweens on this object are cancelled
            // instead.
            if (currentSlotMachine is ICustomIconAnimation) {
                spriteAnimator.enabled = false;
                (currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            } else {
                if (spriteAnimator != null) {
                    spriteAnimator.enabled = false;
                }
                LeanTween.cancel(gameObject);
            }
        }

        /// <summary>
        /// Animate the icon for free spin, in all cases
        /// </summary>
        public virtual void AnimateFreeSpinIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == 2) {
                // Special-symbol animations use the state "<icon>-Animate", separate from the idle
                // state named by the plain number.
                spriteAnimator.Play("2-Animate");
            }
        }

        /// <summary>
        /// Animate the icon for rebate spin, in all cases
        /// </summary>
        public void AnimateRebateIcon() {
            if (Icon == 2) {
                spriteAnimator.Play("2");
                OnFinishAnimateIcon(spriteAnimator);
            }
        }

        /// <summary>
        /// Animate the icon for bonus spin, in all cases
        /// </summary>
        public virtual void AnimateBonusIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == 3) {
                spriteAnimator.Play("3-Animate");
            }
        }

        /// <summary>
        /// Animate the icon for Jackpot, in all cases
        /// </summary>
        public void AnimateJackpotIcon() {
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                return;
            }
            if (Icon == 5) {
                spriteAnimator.Play("5-Animate");
            }
        }

        /// <summary>
        /// Animate the icon for FX Wild of Free Spin
        /// </summary>
        public void AnimateFreeSpinWildIcon() {
            if (Icon == 301) {
                spriteAnimator.Play("301-Animate");
            } else if (Icon == 302) {
                spriteAnimator.Play("302-Animate");
            } else if (Icon == 303) {
                spriteAnimator.Play("303-Animate");
            }
        }

        /// <summary>
        /// Reset the icon back to the default spin position, default color, and also not a winning one
        /// </summary>
        public void ResetPosition() {
            // Scale and rotation come from Awake, but the position is whatever
            // SetPositionAsDefault last stored. Clearing isWinningSymbol means the next
            // DimNotWinIcon greys this symbol.
            this.transform.localPosition = this.defaultPosition;
            this.transform.localScale = this.defaultScale;
            this.transform.localRotation = this.defaultRotation;
            SetSymbolColor("#FFFFFF");
            isWinningSymbol = false;
        }

        /// <summary>
        /// Get the weight/priority of the icon, for auto play purpose, only used on one of the customised theme 
        /// </summary>
        /// <returns></returns>
        public int GetIconWeight() {
            // Side effect: every icon except 4 restarts the animator state named by its number
            // before the weight is returned.
            if (this.Icon != 4) { //4 is like a wild for this case
                spriteAnimator.Play("" + Icon);
            }
            // The weight equals the icon number for the special symbols and is 0 otherwise, e.g.
            // icon 5 gives 5 and icon 4 gives 0.
            switch (Icon) {
                case (1):   //Wild
                    return 1;
                case (2):   //Free Spin
                    return 2;
                case (3):   //Bonus
                    return 3;
                case (5):   //Jackpot
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Get the weight/priority of the icon, for auto play purpose, only used on one of the customised 
        /// </summary>
        /// <returns>weight of the icon</returns>
        public int GetIconWeightOnly() {
            // Same weights as GetIconWeight without touching the animator.
            switch (Icon) {
                case (1):   //Wild
                    return 1;
                case (2):   //Free Spin
                    return 2;
                case (3):   //Bonus
                    return 3;
                case (5):   //Jackpot
                    return 5;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Starts true, so the custom animation can run until an animate path passes its animator.
        /// </summary>
        private bool canShowCustom = true;

        public interface ICustomIconAnimation {
            /// <summary>
            /// animateStatus is true to start the theme's effect and false to stop it.
            /// </summary>
            void HandleIconCustomAnimation(GameObject iconGameObj, Vector3 defaultLocalPosition, bool animateStatus);
        }
    }
}
