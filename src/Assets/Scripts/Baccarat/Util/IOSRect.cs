/*
 * On start, when the main camera is wider than 2:1, pulls this object's RectTransform in by the
 * same amount from its left and right edges.
 */
using UnityEngine;
using CybeTra.Util;

namespace CybeTra.Util
{
    public class IOSRect : MonoBehaviour
    {
        void Start()
        {
            float aspectRatio = (float)Camera.main.aspect;

            // if currentDeviceRatio is greater, then our currentReferenceRatio, then we should clamp it to sides
            if (aspectRatio > 2.0f) {
            
                RectTransform rectTransform = GetComponent<RectTransform>();
                float width = rectTransform.rect.width;
                // For width 2000 and aspect 2.5, this gives 1608, so size is 196 on each side.
                double newHeight = width / aspectRatio * 2.01;
                float size = (float)(width - newHeight) / 2.0f;
                // Both edges move inward by size, and the vertical offsets keep their values.
                rectTransform.offsetMin = new Vector2(size , rectTransform.offsetMin.y);
                rectTransform.offsetMax = new Vector2(-size , rectTransform.offsetMax.y);
            }
        }
    }
}
