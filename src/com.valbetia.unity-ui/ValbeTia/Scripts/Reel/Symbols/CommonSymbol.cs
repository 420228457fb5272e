/*
 * Turns the base symbol's state changes into visuals for a UI Image: tint, sprite animation, a
 * pulse-scale tween, highlight objects, sorting layer and hit sounds. Awake records the Image's
 * original sprite, colour and size and the Canvas sorting order, so that Idle can restore them
 * later. Each state change comes through OnTriggerState after ReelObjectSymbol.TriggerState has
 * handled blocking, canvas sorting and events. The playingAnimation and scaling flags are shared
 * between the animation callback and the tween chain. They decide when the symbol may drop back to
 * its default sorting layer.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Utils;
using static ValbeTia.SlotMachine.UnityUI.Utils.SpriteSwappingAnimation;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    public class CommonSymbol : ReelObjectSymbol {
        public enum SymbolType {
            Common,
            Wild,
            FreeSpin,
            Jackpot,
        }

        [SerializeField] private SymbolType symbolType;
        [SerializeField] private Color dormantColor = Color.gray;
        /// <summary>
        /// Used when SetHighlightLayer(false) runs. It stays 1 unless a Canvas is already present
        /// at Awake.
        /// </summary>
        private int defaultLayer = 1;
        [SerializeField] private AnimationProperties activateAnimation;
        [SerializeField] private AnimationProperties revealOnCrucialAnimation;
        [SerializeField] private AnimationProperties highlightAnimation;
        [SerializeField] private GameObject[] highlightActivateObjects;
        [SerializeField] private Vector2 revealOnCrucialReelScaling;
        [SerializeField] private Vector2 revealScaling;
        [Header("Component Reference")]
        [SerializeField] private SlotMachineAudioController audioController;
        private Color defaultColor;
        private Vector2 defaultSize;
        private UIImageAnimation animationComponent;
        private Image imageComponent;
        private Sprite defaultImage;
        private bool inited;
        private bool playingAnimation;
        private bool scaling;

        private void Awake() {
            inited = true;
            CaptureDefaultProperties();
            animationComponent = gameObject.GetComponent<UIImageAnimation>();
            if (animationComponent == null) {
                animationComponent = gameObject.AddComponent<UIImageAnimation>();
            }
            if (gameObject.GetComponent<Canvas>() != null) {
                defaultLayer = gameObject.GetComponent<Canvas>().sortingOrder;
            }
            // Reads imageComponent.sprite, so CaptureDefaultProperties must have found an Image in
            // this object or its children.
            animationComponent.SetAnimationPropertieses(new []
                {activateAnimation, highlightAnimation, revealOnCrucialAnimation}, imageComponent.sprite);
        }

        private void CaptureDefaultProperties() {
            imageComponent = GetComponentInChildren<Image>();
            if (imageComponent == null) {
                return;
            }
            defaultImage = imageComponent.sprite;
            defaultColor = imageComponent.color;
            defaultSize = imageComponent.GetComponent<RectTransform>().sizeDelta;
        }

        /// <summary>
        /// Every state first switches all highlight objects off; only Highlight turns them back on.
        /// States without a case, such as Generated, get just that reset.
        /// </summary>
        protected override void OnTriggerState(ReelSymbolState state, string extraKey) {
            base.OnTriggerState(state, extraKey);
            for (var i = 0; i < highlightActivateObjects.Length; i++) {
                highlightActivateObjects[i].SetActive(false);
            }
            switch (state) {
                case ReelSymbolState.Activate:
                    imageComponent.color = defaultColor;
                    PlayAnimation(activateAnimation);
                    break;
                case ReelSymbolState.Dormant:
                    imageComponent.color = dormantColor;
                    break;
                case ReelSymbolState.Highlight:
                    imageComponent.color = defaultColor;
                    PlayAnimation(highlightAnimation);
                    for (var i = 0; i < highlightActivateObjects.Length; i++) {
                        highlightActivateObjects[i].SetActive(true);
                    }
                    break;
                // Idle is the only state that stops the animation and restores the sprite and size
                // captured at Awake.
                case ReelSymbolState.Idle:
                    StopAnimation();
                    imageComponent.color = defaultColor;
                    imageComponent.sprite = defaultImage;
                    imageComponent.GetComponent<RectTransform>().sizeDelta = defaultSize;
                    break;
                case ReelSymbolState.OnReveal:
                    imageComponent.color = defaultColor;
                    ExecuteScaleCircle(revealScaling);
                    // Only Wild symbols play a hit sound on a plain reveal. On a crucial reel,
                    // only FreeSpin and Jackpot symbols do.
                    if (symbolType == SymbolType.Wild) {
                        PlayAudio(AudioEntity.SymbolHit, "Wild");
                    }
                    break;
                case ReelSymbolState.PreColossal:
                    imageComponent.color = defaultColor;
                    break;
                case ReelSymbolState.RevealOnCrucialReel:
                    imageComponent.color = defaultColor;
                    PlayAnimation(revealOnCrucialAnimation);
                    ExecuteScaleCircle(revealOnCrucialReelScaling);
                    if (symbolType == SymbolType.FreeSpin) {
                        PlayAudio(AudioEntity.SymbolHit, "FreeSpin");
                    } else if (symbolType == SymbolType.Jackpot) {
                        PlayAudio(AudioEntity.SymbolHit, "Jackpot");
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs only for properties with a non-empty key and a non-zero frame rate.
        /// playingAnimation stays true until the animation's completion callback clears it.
        /// </summary>
        private void PlayAnimation(AnimationProperties targetProperties) {
            if (!inited) {
                CaptureDefaultProperties();
            }
            if (targetProperties.key != "" && targetProperties.frameRate != 0) {
                playingAnimation = true;
                animationComponent.TriggerAnimation(targetProperties.key,
                    () => { playingAnimation = false; });
            }
        }

        private void StopAnimation() {
            animationComponent.StopAnimation();
        }

        /// <summary>
        /// Requires a Canvas on this GameObject. Highlighting overrides sorting with
        /// HighlightSortingOrder; un-highlighting turns the override off and restores defaultLayer.
        /// </summary>
        public void SetHighlightLayer(bool toHighlight) {
            var sortingOrder = toHighlight ? HighlightSortingOrder : defaultLayer;
            gameObject.GetComponent<Canvas>().overrideSorting = toHighlight;
            gameObject.GetComponent<Canvas>().sortingOrder = sortingOrder;
        }

        public void PlayAudio(AudioEntity entity, string key) {
            if (audioController == null) { return; }
            audioController.PlayAudio(entity, key, 1f, false, false);
        }

        /// <summary>
        /// A zero size disables the pulse. While a pulse is running, further calls are ignored
        /// rather than queued.
        /// </summary>
        private void ExecuteScaleCircle(Vector2 size) {
            if (size == Vector2.zero || scaling) {
                return;
            }
            scaling = true;
            SetHighlightLayer(true);
            // Scales up to the given size over 0.15 s, then back to one over 0.15 s. The layer is
            // lowered only if no animation is still running, so an ongoing highlight stays on top.
            LeanTween.scale(gameObject, size, 0.15f).setOnComplete(() => {
                LeanTween.scale(gameObject, Vector2.one, 0.15f).setOnComplete(() => {
                    scaling = false;
                    if (!playingAnimation) {
                        SetHighlightLayer(false);
                    }
                });
            });
        }
    }
}
