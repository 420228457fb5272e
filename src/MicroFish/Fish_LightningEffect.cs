/*
 * Stretches and rotates a UI lightning graphic from a launcher to a target transform, redrawing it
 * every frame while the target exists and hiding itself once the target is null or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish{
    public class Fish_LightningEffect : MonoBehaviour{
        public Transform launcherTransform;
        public RectTransform lightningTransform;
        private Transform targetTransform;

        private Canvas parentCanvas;
        bool flipC;
        private void Awake(){
            parentCanvas = GetComponentInParent<Canvas>();
        }

        private void Start(){
            gameObject.SetActive(false);
        }
        private void Update(){
            if(targetTransform != null){
                UpdateLightningEffect();
            }
            else{
                gameObject.SetActive(false);
            }
        }

        public void ShotTarget(Transform target, bool flip){
            targetTransform = target;
            flipC = flip;
            // Drawing immediately shows the bolt this frame instead of waiting for the next
            // Update.
            if(targetTransform != null){
                UpdateLightningEffect();
            }
            else{
                gameObject.SetActive(false);
            }
        }

        private void UpdateLightningEffect(){
            gameObject.SetActive(true);
            gameObject.transform.position = launcherTransform.position;
            if(!flipC){
                Vector2 dir =  (Vector2)(targetTransform.position - launcherTransform.position);
                // Atan2 measures from the x axis, and subtracting 90 aims the graphic's up axis at
                // the target: a direction of (3,4) gives 53.13 - 90 = -36.87 degrees.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg -90); //270
                // The world distance is converted to canvas units and cut to 85 percent, so 5
                // units at canvas scale 0.01 gives 500 * 0.85 = 425.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, dir.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
            else {
                Vector2 dir =  (Vector2)(targetTransform.position - launcherTransform.position);
                // The extra 180 degrees aims the graphic's down axis at the target instead.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90 - 180);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, dir.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }

        }
    }
}
