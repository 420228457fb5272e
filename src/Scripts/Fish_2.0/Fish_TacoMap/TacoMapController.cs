/*
 * Spins the map background in 60° steps while it is shown: each step turns the local z rotation to
 * the next multiple of 60 over 2 s, waits 8 s, and repeats while rotateC is true, so a full turn
 * takes 60 s.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class TacoMapController : MonoBehaviour {

        int rotate = 60;
        bool rotateC = false;
        private int tweenId;
        private int tweenRId;

        public void ShowMap() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            gameObject.SetActive(true);
            this.rotateC = true;
            this.rotate = 60;
            RotateBackground();
            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void HideMap() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            gameObject.SetActive(false);
            this.rotateC = false;
            this.rotate = 60;
        }

        void RotateBackground() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2).setOnComplete(() => {
                // At 360 the rotation snaps to identity, which is the same orientation, and the
                // target resets so the next step aims at 60 again instead of growing past 360.
                if (rotate == 360) {
                    gameObject.transform.localRotation = Quaternion.identity;
                    this.rotate = 0;
                }

                this.rotate += 60;
                tweenRId = LeanTween.value(gameObject, 0, 1, 8).setOnComplete(() => {
                    if (rotateC) {
                        RotateBackground();
                    }
                }).id;
            }).id;
        }
    }
}
