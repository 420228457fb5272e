/*
 * On iPhone players only, shrinks the assigned RectTransform's width by 125 units when the screen
 * aspect ratio lies between 2.1 and 2.2.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class IPXScreenHelper : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;

        private void Awake()
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return;
            }

            float width = Screen.width;
            float height = Screen.height;
            float ratio = width / height;
            
            // Example: 2436 by 1125 gives about 2.17, inside the range; a 16:9 screen gives about
            // 1.78 and is left unchanged.
            if (ratio >= 2.1 && ratio <= 2.2)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x - 125, rectTransform.sizeDelta.y);
            }
        }
    }
}
