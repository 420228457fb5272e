/*
 * A lightning beam drawn from launcherTransform to a target: ShotTarget sets the target, and each
 * frame the beam is moved to the launcher, turned toward the target and stretched to reach it. It
 * hides itself once the target is null, which includes a destroyed Unity object, since such an
 * object compares equal to null.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;
        public RectTransform lightningTransform;
        Transform targetTransform;
        Canvas parentCanvas;
        bool flipC;
        private void Awake()
        {
            // The canvas scale converts world distances into the beam's RectTransform height.
            parentCanvas = GetComponentInParent<Canvas>();
        }
        // Start is called before the first frame update
        void Start()
        {
            this.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                this.gameObject.SetActive(false);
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
                this.gameObject.SetActive(false);
            }
        }

        void UpdateLightningEffect()
        {
            this.gameObject.SetActive(true);

            this.gameObject.transform.position = launcherTransform.position;

            if (!flipC) {
                Vector2 direction = targetTransform.position - launcherTransform.position;
                // Atan2 gives the direction's angle from the x axis; subtracting 90 points the
                // object's up axis at the target. The height is the distance over the canvas
                // scale, times 0.85: 5 world units at scale 0.01 give 500 × 0.85 = 425.
                this.gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, (direction.magnitude / parentCanvas.transform.localScale.y) * 0.85f);
            }
            else
            {
                Vector2 direction = targetTransform.position - launcherTransform.position;
                // The extra 180 degrees turn the beam a further half turn in the flipped case.
                this.gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90 - 180);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, (direction.magnitude / parentCanvas.transform.localScale.y) * 0.85f);
            }
        }
    }
} 
