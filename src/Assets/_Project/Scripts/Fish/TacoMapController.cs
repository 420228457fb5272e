/*
 * Turns the map in 60° steps while shown: each step rotates over 2 s and then waits 8 s,
 * restarting itself until HideMap clears rotateC.
 */
using UnityEngine;

namespace MinoDex.Fish
{
  public class TacoMapController : MonoBehaviour
  {
    bool rotateC;
    int rotate = 60;

    int tweenId;
    int tweenRId;

    public void ShowMap()
    {
      // Cancelling first stops any running step or wait, so calling ShowMap again does not start a
      // second loop.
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

    void RotateBackground()
    {
      LeanTween.cancel(tweenId);
      LeanTween.cancel(tweenRId);

      // Example: targets go 60, 120, and so on up to 360. After 360 the rotation resets to
      // identity and rotate becomes 60, so the next step tweens from 0 to 60 rather than back from
      // 360.
      tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2f).setOnComplete(() => 
      {
        if (rotate == 360){
          gameObject.transform.localRotation = Quaternion.identity;
          rotate = 0;
        }

        rotate += 60;
        tweenRId = LeanTween.value(gameObject, 0, 1, 8f).setOnComplete(()=>{
          if (rotateC)
            RotateBackground();
        }).id;
      }).id;
    }
  }
}
