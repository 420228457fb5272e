/*
 * Swaps a SpriteRenderer between a configured target color and the color it had when Awake ran,
 * and reports each change through an optional ColorEvent. The renderer comes from the inspector,
 * or from this object in Awake, or from SeekComponent, which Reset calls when the component is
 * added or reset in the editor.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;

    public class SpriteRendererColorSetter : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer spriteRenderer = default;
        [SerializeField] private Color targetColor = new Color(80, 80, 80, 255);
        [SerializeField] private ColorEvent onColorSetted = null;

        private Color originalColor;

        /// <summary>
        /// Unity calls Reset in the editor, so the renderer field is filled in automatically when
        /// the component is first added.
        /// </summary>
        void Reset()
        {
            this.SeekComponent();
        }

        void Awake()
        {
            if (this.spriteRenderer == null)
                this.spriteRenderer = this.GetComponent<SpriteRenderer>();

            // The original color is captured only once, here; ResumeColor restores the color seen
            // at Awake, not whatever color was present before the last ExecuteSetColor.
            this.originalColor = this.spriteRenderer.color;
        }

        public void ExecuteSetColor()
        {
            this.SetColor(this.targetColor);
        }

        public void ResumeColor()
        {
            this.SetColor(this.originalColor);
        }

        /// <summary>
        /// GetComponentInParent checks this object first and then its ancestors; only if nothing is
        /// found does the search go down through the parent's hierarchy, which covers siblings.
        /// </summary>
        public void SeekComponent()
        {
            this.spriteRenderer = GetComponentInParent<SpriteRenderer>();

            if (this.spriteRenderer == null)
                this.spriteRenderer = transform.parent.GetComponentInChildren<SpriteRenderer>();
        }

        void SetColor(Color targetedColor)
        {
            this.spriteRenderer.color = targetedColor;
            // Listeners are notified after the color has been applied, and they receive the same
            // color value.
            if (this.onColorSetted != null)
                this.onColorSetted.Invoke(targetedColor);
        }
    }
}
