using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    // OBJECTIVE: aspect ratio refitter fits between screen, if there is unused pixels among vertical line, it fits horizontally not canvas down!

    public class ScreenBorderAspectRatioSideLockHelper : MonoBehaviour
    {
        [SerializeField]
        private Canvas mainCanvas;

        [SerializeField]
        private Vector2Int targetRatio;

        [SerializeField]
        private int direction = 1; // left is negative, right is possivite!

        void Start()
        {
            if (mainCanvas == null)
            {
                mainCanvas=FindObjectOfType<CanvasScaler>().GetComponent<Canvas>();
            }

            Execute();
        }

        private void Execute()
        {
            RectTransform mainCanvasRectTransform = mainCanvas.GetComponent<RectTransform>();
            float scale = targetRatio.x / (float)targetRatio.y;

            // Only a canvas wider than targetRatio is shifted; a narrower or equal one is left as
            // it is.
            if (mainCanvasRectTransform.rect.width / mainCanvasRectTransform.rect.height > scale)
            {
                // Half the unused width. For a 2400x1080 canvas at 16:9: (2400 - 1920) / 2 = 240.
                float depth = (mainCanvasRectTransform.rect.width - (scale * mainCanvasRectTransform.rect.height)) / 2.0f;

                RectTransform rectTransform = GetComponent<RectTransform>();

                // The sign of direction picks the side; y stays unchanged.
                rectTransform.anchoredPosition = new Vector3(depth * direction, rectTransform.anchoredPosition.y);
            }
        }
    }
}
