/*
 * Swaps a reel symbol's UI image to a blurred sprite while the symbol spins, then restores its
 * original sprite and size. Awake caches the starting sprite and size, picks the spin-time size,
 * and subscribes to the symbol's state callbacks. Each later state change applies one of the two
 * looks, and states other than Idle, ExitSpin and Spining leave the image as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class BlurSymbolSwitchHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObjectSymbol symbolObject;

        [SerializeField]
        private Image imageComponent;
        [SerializeField]
        private Sprite blurSprite;

        [SerializeField]
        private Vector2 overrideSize;

        /// <summary>
        /// These are cached in Awake before any state change, so they hold the look the image had
        /// at load time.
        /// </summary>
        private Sprite defaultSprite;
        private Vector2 defaultSize;

        private Vector2 applySize;

        // Use this for initialization
        void Awake()
        {
            if(symbolObject == null) { symbolObject = GetComponent<ReelObjectSymbol>(); }
            if (imageComponent == null) { imageComponent = GetComponent<Image>(); }

            defaultSprite = imageComponent.sprite;
            defaultSize = imageComponent.rectTransform.sizeDelta;

            if(overrideSize != Vector2.zero)
            {
                applySize = overrideSize;
            }
            else
            {
                // With no override, the image takes the blur sprite's own pixel size. For example,
                // a 128x256 sprite sets sizeDelta to (128, 256).
                applySize = blurSprite.rect.size;
            }

            symbolObject.RegisterCallback(OnStateChange);
        }

        private void OnStateChange(ReelObjectSymbol symbolObj, ReelSymbolState state)
        {
            if (state == ReelSymbolState.Idle || state == ReelSymbolState.ExitSpin)
            {
                imageComponent.sprite = defaultSprite;
                imageComponent.rectTransform.sizeDelta = defaultSize;
                imageComponent.rectTransform.ForceUpdateRectTransforms();
            }
            else if(state == ReelSymbolState.Spining)
            {
                imageComponent.sprite = blurSprite;
                imageComponent.rectTransform.sizeDelta = applySize;
                imageComponent.rectTransform.ForceUpdateRectTransforms();
            }
        }
    }
}
