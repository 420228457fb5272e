/*
 * Turns the map in 60-degree steps. Each step tweens over 2 seconds, then an 8-second value tween
 * waits, so a full turn takes 60 seconds.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
    public class TacoMapController : MonoBehaviour {
        private int tweenId;
        private int tweenRId;
        private int rotate = 60;
        bool rotateC;

        public void ShowMap() {
            // Both stored tweens are cancelled so that an earlier loop does not keep running next
            // to a new one.
            LeanTween.cancel(this.tweenId);
            LeanTween.cancel(this.tweenRId);
            gameObject.SetActive(true);
            rotateC = true;
            rotate = 60;
            RotateBackground();
            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void HideMap() {
            LeanTween.cancel(this.tweenId);
            LeanTween.cancel(this.tweenRId);
            gameObject.SetActive(false);
            rotateC = false;
            rotate = 60;
        }

        private void RotateBackground() {
            LeanTween.cancel(this.tweenId);
            LeanTween.cancel(this.tweenRId);
            tweenId = LeanTween.rotateLocal(this.gameObject, new Vector3(0, 0, rotate), 2f).setOnComplete(() => {
                // After the 360-degree step, the rotation resets to identity and rotate resets to
                // 0, so the next target is 60 again.
                if (rotate == 360) {
                    gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }
                rotate += 60;
                this.tweenRId = LeanTween.value(gameObject, 0f, 1f, 8).setOnComplete(() => {
                    // HideMap clears rotateC, which ends the loop after the current wait.
                    if (rotateC) {
                        RotateBackground();
                    }
                }).id;
            }).id;
        }
    }
}
