/*
 * Adjusts a UI Image from events: its size, its sprite with a size taken from that sprite, its
 * fill amount, and an alpha fade. Awake falls back to an Image on the same object when none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summary> Helper for image control </summary> */
    public class ImageComponentHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private Vector2 customSizeOffset = Vector2.one;

        #endregion

        private void Awake() {
            if(this.imageComponent == null) {
                this.imageComponent = GetComponent<Image>();
            }
        }

        public void SetDeltaSize(Vector2 size) {
            this.imageComponent.rectTransform.sizeDelta = size;
        }

        public void ReplaceImageAndApplySize(Sprite targetSprite) {
            this.imageComponent.sprite = targetSprite;
            // Size is the sprite's pixel rect scaled per axis; a 64×32 sprite with offset (2, 0.5)
            // becomes 128×16, and the default (1, 1) keeps the native size.
            this.imageComponent.rectTransform.sizeDelta = new Vector2(targetSprite.rect.size.x * this.customSizeOffset.x, targetSprite.rect.size.y * this.customSizeOffset.y);
        }

        public void ApplyFillAmount(float value) {
            this.imageComponent.fillAmount = value;
        }

        public void ColorFadeOut(float duration) {
            // Tweens alpha from its current value to 0, rereading RGB on each update so color
            // changes made meanwhile are kept.
            LeanTween.value(this.gameObject, this.imageComponent.color.a, 0, duration)
                .setOnUpdate(value => {
                    this.imageComponent.color = new Color(this.imageComponent.color.r, this.imageComponent.color.g, this.imageComponent.color.b, value);
                });
        }

    }
}
