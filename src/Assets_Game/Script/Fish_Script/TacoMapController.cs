/*
 * Shows or hides the object and, while it is shown, turns it about z in 60-degree steps. Each step
 * tweens to the rotate angle over 2 seconds, then idles for 8 seconds through a value tween. The
 * next step starts only if rotateC is still set.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class TacoMapController : MonoBehaviour
    {
        private int rotate = 60;

        public void ShowMap()
        { 
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            gameObject.SetActive(true);
            rotateC = true;
            rotate = 60;
            RotateBackground();
            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void HideMap()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            gameObject.SetActive(false);
            rotateC = false;
            rotate = 60;
        }

        bool rotateC = false;
        /// <summary>
        /// Ids of the running step and idle tweens, so Show, Hide and each new step can cancel
        /// them.
        /// </summary>
        int tweenId;
        int tweenRId;
        void RotateBackground()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            tweenId = LeanTween.rotateLocal(this.gameObject, new Vector3(0, 0 , rotate), 2f).setOnComplete(() => {

                // After the 360 step the rotation and angle reset, so the targets cycle 60, 120,
                // ... 360, then 60 again.
                if (rotate == 360)
                {
                    gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }

                rotate += 60;
                tweenRId = LeanTween.value(this.gameObject, 0f, 1f, 8f).setOnComplete(() => {
                    if (rotateC)
                    { 
                        RotateBackground();
                    }
                }).id;
            }).id;
        }
    }
}
