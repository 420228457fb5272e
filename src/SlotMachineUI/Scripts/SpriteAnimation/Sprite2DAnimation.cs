/*
 * Supplies the SpriteRenderer-specific steps for the SpriteSwappingAnimation base class: finding
 * the renderer, reporting its starting sprite and size, and writing a new sprite or size.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class Sprite2DAnimation : SpriteSwappingAnimation
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        protected override void OnInit()
        {
            // When no renderer is assigned in the Inspector, falls back to a SpriteRenderer on the
            // same GameObject.
            if(spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        protected override Vector2 CaptureDefaultSize()
        {
            // Without a renderer, a zero size and a null sprite are reported as the defaults.
            if(spriteRenderer != null)
            {
                return spriteRenderer.size;
            }
            return Vector2.zero;
        }

        protected override Sprite CaptureDefaultSprite()
        {
            if (spriteRenderer != null)
            {
                return spriteRenderer.sprite;
            }
            return null;
        }

        protected override void ExecuteApplySprite(Sprite targetSprite)
        {
            // Expects a renderer to be present; unlike the capture methods, there is no null check
            // here.
            spriteRenderer.sprite = targetSprite;
        }

        protected override void ExecuteSetSize(Vector2 targetSize)
        {
            spriteRenderer.size = targetSize;
        }
    }
}
