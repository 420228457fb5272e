/*
 * Renders sprite animations onto a UI Image, using the Image's sprite and its RectTransform
 * sizeDelta as the targets of the base class's sprite and size hooks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UIImageAnimation : SpriteSwappingAnimation
    {
        [SerializeField]
        private Image imageComponent;

        protected override void OnInit()
        {
            // Falls back to an Image on the same GameObject when none is assigned in the
            // inspector.
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }
        }

        protected override Vector2 CaptureDefaultSize()
        {
            // Without an Image, the default size is zero and the default sprite is null.
            if (imageComponent != null)
            {
                return imageComponent.rectTransform.sizeDelta;
            }
            return Vector2.zero;
        }

        protected override Sprite CaptureDefaultSprite()
        {
            if (imageComponent != null)
            {
                return imageComponent.sprite;
            }
            return null;
        }

        protected override void ExecuteSetSize(Vector2 targetSize)
        {
            imageComponent.rectTransform.ForceUpdateRectTransforms();
            imageComponent.rectTransform.sizeDelta = targetSize;
        }

        protected override void ExecuteApplySprite(Sprite targetSprite)
        {
            imageComponent.sprite = targetSprite;
        }
    }
}
