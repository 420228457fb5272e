/*
 * Exposes SpriteRenderer settings to Unity events: the sprite, the alpha and how the sprite
 * interacts with SpriteMasks.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteRendererHelper : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            if(spriteRenderer == null)
            {
                // Falls back to a SpriteRenderer on this object.
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        public void SetSprite(Sprite sprite)
        {
            spriteRenderer.sprite = sprite;
        }

        public void SetAlpha(float alpha)
        {
            // Rebuilds the colour with the current RGB so only transparency changes; 0 is
            // invisible and 1 is opaque.
            this.spriteRenderer.color = new Color(
                this.spriteRenderer.color.r,
                this.spriteRenderer.color.g,
                this.spriteRenderer.color.b,
                alpha
                );
        }

        public void SetMaskInteactionInside()
        {
            // Inside means drawn only where a mask covers the sprite, outside means drawn only
            // where none does, and None ignores masks.
            this.spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }

        public void SetMaskInteractionOutside()
        {
            this.spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }

        public void SetMaskInteractionNone()
        {
            this.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }
    }
}
