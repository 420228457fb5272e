/*
 * Shows and hides a map object, and while it is shown turns it about Z in 60-degree steps. Each
 * step is a 2 s rotation followed by an 8 s value tween used only as a timer, and the next step
 * starts only while rotateC is true. Both tween ids are cancelled before any start, so only one
 * loop runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class TacoMapController : MonoBehaviour
    {
        int rotate = 60;
        bool rotateC = false;
        int tweenId;
        int tweenRId;
        public void ShowMap()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            this.gameObject.SetActive(true);
            rotateC = true;

            rotate = 60;

            RotateBackground();
            this.gameObject.transform.localRotation = Quaternion.identity;
        }

        public void HideMap()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            this.gameObject.SetActive(false);
            rotateC = false;

            rotate = 60;
        }

        void RotateBackground()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            tweenId = LeanTween.rotateLocal(this.gameObject, new Vector3(0f, 0f, rotate), 2f).setOnComplete(() => {

                // After the step to 360 the rotation is reset to identity and rotate restarts, so
                // the targets go 60, 120, … 360 and then 60 again.
                if (rotate == 360)
                {
                    this.gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }
                rotate += 60;

                tweenRId = LeanTween.value(gameObject, 0f, 1f, 8f).setOnComplete(() =>
                {
                    if (rotateC == true)
                    {
                        RotateBackground();
                    }

                }).id;
            }).id;
        }
    }
}
