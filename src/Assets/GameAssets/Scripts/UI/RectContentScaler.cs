/*
 * Places and sizes a UI element as fractions of its parent's rect, so it follows whatever size the
 * parent has. Awake checks for its own RectTransform and a RectTransform parent, then calls Resize
 * once. Resize centers the anchors so that position and size map straight onto parent pixels,
 * stores the result, restores the original anchors and reapplies both under them.
 * CaptureProperties derives the ratios back from the current layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    // OBJECTIVE - Scaling object to perfect fit parent with defining rate only, copared to UISCaler that just fit up screen
    // and this involes of scaling with pos, you should apply in editor's parent in most of cases
    public class RectContentScaler : MonoBehaviour
    {
        /// <summary>
        /// Offset of the element from the parent's center, as a fraction of parent width and
        /// height; (0.25, 0) on an 800-wide parent puts it 200 units right.
        /// </summary>
        [SerializeField]
        private Vector2 posRatio;

        /// <summary>
        /// Size as a fraction of the parent; (0.5, 1) on an 800x600 parent gives 400x600.
        /// </summary>
        [SerializeField]
        private Vector2 sizeRatio;

        private RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();

            if (rectTransform == null)
            {
                Debug.LogError(string.Format(" On {0} no rect transform detected!", gameObject.name));
            }

            if (transform.parent == null || transform.parent.GetComponent<RectTransform>() == null)
            {
                Debug.LogError(string.Format(" On {0}, invalid structure!, this object should under a paretn with rect transform!", gameObject.name));
            }

            Resize();
        }

        private void Resize()
        {
            Vector2 prevMin = rectTransform.anchorMin;
            Vector2 prevMax = rectTransform.anchorMax;

            // With both anchors at one point, sizeDelta equals the real size, so the ratio values
            // can be written directly.
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);

            RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();

            rectTransform.localPosition = new Vector2(parentRectTransform.rect.width * posRatio.x, parentRectTransform.rect.height * posRatio.y);
            rectTransform.sizeDelta = new Vector2(parentRectTransform.rect.width * sizeRatio.x, parentRectTransform.rect.height * sizeRatio.y);

            Vector3 fittedPos = rectTransform.localPosition;
            Vector2 fittedSize = rectTransform.sizeDelta;

            rectTransform.anchorMin = prevMin;
            rectTransform.anchorMax = prevMax;

            // Under the restored anchors sizeDelta no longer equals the size, so the wanted size
            // goes through SetSizeWithCurrentAnchors.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fittedSize.x);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fittedSize.y);
            rectTransform.localPosition = fittedPos;
        }

        // this is for EDITOR ONLY!
        private void CaptureProperties()
        {
            RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();

            rectTransform = GetComponent<RectTransform>();

            // Reverses Resize; a parent of zero width or height yields infinite or NaN ratios.
            posRatio = new Vector2(rectTransform.localPosition.x / parentRectTransform.rect.width, rectTransform.localPosition.y / parentRectTransform.rect.height);
            sizeRatio = new Vector2(rectTransform.rect.width / parentRectTransform.rect.width, rectTransform.rect.height / parentRectTransform.rect.height);
        }
    }
}
