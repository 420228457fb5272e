/*
 * Resizes this RectTransform to follow the screen's height-to-width ratio, rounded to two
 * decimals. The size is set once in Start and again in FixedUpdate whenever the rounded ratio
 * changes. Ratios from 2.1 to 2.2 take the newType path, which makes the height 110 smaller.
 */
using UnityEngine;

namespace CybeTra.Game
{
    public class SizePositionView : MonoBehaviour
    {
        float defaultRatio = 0;
        RectTransform currentTransform;

        void Start()
        {
            currentTransform = GetComponent<RectTransform>();
            // Rounding to hundredths turns 1920x1080 into 1.78 and 2400x1080 into 2.22.
            var screenRatio = Mathf.Round(1f * Screen.height / (1f * Screen.width) * 100) / 100;
            defaultRatio = screenRatio;
            if (screenRatio >= 2.1 && screenRatio <= 2.2)
            {
                setScreenSize(defaultRatio, true);
            }
            else
            {
                setScreenSize(defaultRatio);
            }
        }

        void FixedUpdate()
        {
            var screenRatio = Mathf.Round(1f * Screen.height / (1f * Screen.width) * 100) / 100;
            if (defaultRatio != screenRatio)
            {
                defaultRatio = screenRatio;
                if (defaultRatio >= 2.1 && defaultRatio <= 2.2)
                {
                    setScreenSize(defaultRatio, true);
                }
                else
                {
                    setScreenSize(defaultRatio);
                }
            }
        }

        void setScreenSize(double defaultRatio, bool newType = false)
        {
            int x = 0, y = 0;
            // Scales a 720x1280 base by the ratio relative to 1.78. For example, 2.16 gives
            // 1.2135, so x = 873 and y = 1553, or 1443 with newType. Screens wider than 1.78 keep
            // the base size.
            double ratio = defaultRatio / 1.78;
            if (ratio < 1)
            {
                currentTransform.sizeDelta = new Vector2(720, 1280);
                return;
            }
            x = (int)(720 * ratio);
            y = (int)(1280 * ratio);
            if (newType)
            {
                currentTransform.sizeDelta = new Vector2(x, y - 110);
            }
            else
            {
                currentTransform.sizeDelta = new Vector2(x, y);
            }
        }
    }
}
