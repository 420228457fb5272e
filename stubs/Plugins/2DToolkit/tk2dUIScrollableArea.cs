// Stand-in for the 2D Toolkit plug-in's tk2dUIScrollableArea: a horizontal scroll view. Its Value (0 to 1) places
// the content container along the length of content that does not fit the visible area; no input device drags it.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;
    public tk2dUIItem backgroundUIItem;
    [SerializeField] float contentLength = 1f;
    [SerializeField] float visibleAreaLength = 1f;
    float value;

    public float ContentLength { get => contentLength; set { contentLength = value; Value = this.value; } }
    public float VisibleAreaLength { get => visibleAreaLength; set { visibleAreaLength = value; Value = this.value; } }

    public float Value
    {
        get => value;
        set
        {
            this.value = Mathf.Clamp01(value);
            if (contentContainer == null) return;
            Vector3 p = contentContainer.transform.localPosition;
            p.x = -this.value * Mathf.Max(0f, contentLength - visibleAreaLength);
            contentContainer.transform.localPosition = p;
        }
    }
}
