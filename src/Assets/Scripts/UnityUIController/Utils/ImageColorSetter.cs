/*
 * Tints an Image with a target colour and can later put back the colour it had before.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ImageColorSetter : MonoBehaviour
    {
        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private Color targetColor;

        Color originalColor;
        bool originalColorCaptured;

        void Awake()
        {
            if (imageComponent == null) { imageComponent = GetComponent<Image>(); }

            // Capturing in Awake saves the load-time colour. Later ExecuteSetColor calls find the
            // flag already set and keep that colour, so ResumeColor returns to it even after
            // repeated tints.
            CaptureOriginalColor();
        }

        public void ExecuteSetColor()
        {
            CaptureOriginalColor();

            imageComponent.color = targetColor;
        }

        public void ResumeColor()
        {
            imageComponent.color = originalColor;
        }

        void CaptureOriginalColor()
        {
            if (!originalColorCaptured)
            {
                originalColor = imageComponent.color;

                originalColorCaptured = true;
            }
        }
    }
}
