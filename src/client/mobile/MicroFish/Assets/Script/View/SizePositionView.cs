/*
 * Resizes this object's RectTransform to follow the screen's aspect ratio, using a 1280x720 base
 * scaled by how far the ratio exceeds 2.1. Start sets the size once, and FixedUpdate repeats it
 * whenever the rounded ratio changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class SizePositionView : MonoBehaviour
    {
        private float defaultRatio;
        private RectTransform currentTransform;
        // Use this for initialization
        void Start()
        {
            currentTransform = this.GetComponent<RectTransform>();
            // Rounds width/height to two decimals, e.g. 2340x1080 gives 2.17.
            float ratio = Mathf.Round(((1.0f * Screen.width) / (1.0f * Screen.height)) * 100) / 100;

            Debug.Log(Screen.height + " / " + Screen.width);

            defaultRatio = ratio;

            if (ratio >= 2.1 && ratio <= 2.2)
            {
                setScreenSize(defaultRatio, true);
            }
            else
            {
                setScreenSize(defaultRatio);
            }
        }

        private void FixedUpdate()
        {
            float ratio = Mathf.Round(((1.0f * Screen.width) / (1.0f * Screen.height)) * 100) / 100;

            // Resizing only when the rounded ratio changes avoids resetting sizeDelta on every
            // step.
            if (defaultRatio != ratio)
            {
                defaultRatio = ratio;

                if (ratio >= 2.1 && ratio <= 2.2)
                {
                    setScreenSize(defaultRatio, true);
                }
                else
                {
                    setScreenSize(defaultRatio);
                }
            }
        }

        private void setScreenSize(double defaultRatio, bool newType = false)
        {
            int width = 0;
            int height = 0;

            Debug.Log(defaultRatio);
            double percentage = defaultRatio / 2.1;
            Debug.Log(percentage);
            // Below 2.1 the base 1280x720 is used; e.g. 1920x1080 gives 1.78.
            if (percentage < 1)
            {
                currentTransform.sizeDelta = new Vector2(1280, 720);
            }
            else
            {
                // Casts truncate: 2400x1080 gives 2.22, a percentage of about 1.057, so 1353x761.
                width = (int)((1280) * percentage);
                height = (int)(720 * percentage);

                Debug.Log(width);

                if (newType)
                {
                    // Ratios inside the 2.1 to 2.2 band lose 150 from the width: 2.17 gives 1322
                    // less 150, so 1172x744.
                    currentTransform.sizeDelta = new Vector2(width - 150, height);
                }
                else
                {
                    currentTransform.sizeDelta = new Vector2(width, height);
                }

            }
        }
    }
}
