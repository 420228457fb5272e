/*
 * Draws a UI lightning beam from a launcher to a target by moving this object onto the launcher,
 * rotating it toward the target and stretching the child rect to the distance. ShotTarget stores
 * the target and flip flag and updates at once, and Update repeats that every frame while a target
 * is set. A null target (including a destroyed Unity object) hides the object. Awake caches the
 * parent Canvas, whose y scale turns world distance into canvas units.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;
        public RectTransform lightningTransform;
        private Transform targetTransform;
          private Canvas parentCanvas;
        private bool flipC = false;

        private void Awake()
        {
            parentCanvas = GetComponentInParent<Canvas>();
        }

        void Start()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Unity's null check is also true once the target object has been destroyed, so the
            // beam hides itself then.
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void ShotTarget(Transform target, bool flip)
        {
            targetTransform = target;
            flipC = flip;
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        // 更新閃電效果的位置和大小
        private void UpdateLightningEffect()
        {
            gameObject.transform.position = launcherTransform.position; // 跟隨射擊物件的位置
            if (!flipC)
            {
                Vector2 direction = targetTransform.position - launcherTransform.position; // 計算方向向量
                // Atan2 gives the angle from the +x axis, and the 90 subtracted turns the rect's
                // up axis toward the target, e.g. direction (1,0) gives 0 - 90 = -90 degrees,
                // pointing up to the right.
                transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
                // World distance divided by canvas scale gives canvas units, e.g. distance 10 at
                // scale 0.01 is 1000, times 0.85 is 850.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, direction.magnitude / parentCanvas.transform.localScale.y * 0.85f); // 調整高度
            }
            else
            {
                Vector2 direction = targetTransform.position - launcherTransform.position; // 計算方向向量
                // The extra 180 degrees points the rect's up axis away from the target instead.
                transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90 - 180);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, direction.magnitude / parentCanvas.transform.localScale.y * 0.85f); // 調整高度
            }

            gameObject.SetActive(true);
        }
    }
}
