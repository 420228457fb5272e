/*
 * Stretches a lightning graphic from a launcher to a target. ShotTarget sets the target and the
 * flip flag. Update keeps re-aiming while the target exists and hides the object once it is gone,
 * since destroyed Unity objects compare equal to null. Start hides the object the first time it
 * runs.
 */
using UnityEngine;
namespace MinoDex.Fish4 {
    public class Fish_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;
        public RectTransform lightningTransform;

        Transform targetTransform;
        Canvas parentCanvas;
        
        bool flipC;

        private void Awake()
        {
            parentCanvas = GetComponentInParent<Canvas>();
        }

        private void Start()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void ShotTarget(Transform target,bool flip)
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

        private void UpdateLightningEffect()
        {
            gameObject.SetActive(true);

            gameObject.transform.position = launcherTransform.position;

            if (flipC == false)
            {

                Vector2 direction = (Vector2)targetTransform.position - (Vector2)launcherTransform.position;
                // Atan2 measures from the +x axis while the graphic points along its local +y,
                // hence minus 90: a target straight above gives 90 - 90 = 0 degrees.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
                // The world distance is divided by the canvas scale to get canvas units and then
                // shortened by lightningAmount: a distance of 2 at scale 0.01 gives 200 units, and
                // 200 times 0.85 is 170.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, (direction.magnitude / parentCanvas.transform.localScale.y) * lightningAmount);
            }
            else
            {
                Vector2 direction = (Vector2)targetTransform.position - (Vector2)launcherTransform.position;
                // Flipped mode turns the same angle a further 180 degrees; the height is
                // unchanged.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90 - 180);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, (direction.magnitude / parentCanvas.transform.localScale.y) * lightningAmount);
            }
        }
        public float lightningAmount = 0.85f;
    }


}
