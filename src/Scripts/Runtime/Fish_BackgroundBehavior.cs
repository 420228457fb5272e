/*
 * Shows the background chosen by a map id and sets the matching background music. For some maps, a
 * title banner is scheduled after a delay. firstLoading is shown in Awake and hidden by the first
 * CheckBackground. ChangeBackground plays the entry switch animation, and the next CheckBackground
 * plays the exit animation.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
public class Fish_BackgroundBehavior : MonoBehaviour {
    public GameObject[] bg;

    public GameObject[] titleObj;

    public GameObject switchBackground;

    public GameObject firstLoading;

    public float bgTransitionTime = 0.1f;

    private bool switchBg;

    public FishSfxController sfx;

    public void Awake(){
        firstLoading.SetActive(true);
    }

    public void CheckBackground(int i, float time){
        firstLoading.SetActive(false);
        if(i < 0){
            return;
        }

        // Ids above 100 map back into range; for example, 103 becomes 3 and selects bg[2].
        if(i>100){
            i -= 100;
        }

        // Cancels any title still pending from an earlier call, so the previous map's banner
        // cannot appear.
        LeanTween.cancel(gameObject);

        foreach(var e in bg){
            e.SetActive(false);
        }
        bg[i-1].SetActive(true);

        if(switchBg){
            switchBg = false;
            switchBackground.GetComponent<Animator>().Play("ExitSwitchBackground");
        }

        switch(i){
            case 1:
            case 3:
            case 4:
            case 5:
                int index = i;
                // Only maps 1, 3, 4 and 5, with a positive delay, get a title.
                if(time > 0){
                    LeanTween.delayedCall(gameObject, time, () => {
                        showTitle(index);
                    });
                }
                break;
            default:
                break;

        }

        var sc = FindObjectOfType<FishMusicController>();
        if(sc != null){
            sc.SetBgm(i-1);
        }

    }

    public  void showTitle(int i){
        titleObj[i-1].SetActive(true);
        sfx.PlayTitle(i-1);
        Handheld.Vibrate();
        // Hides the banner 5 seconds after it appears.
        LeanTween.delayedCall(titleObj[i-1], 5, () => {
            titleObj[i-1].SetActive(false);
        });
    }

    public void CheckBackground(int i){
        CheckBackground(i,300);
    }

    public void ChangeBackground(){
        switchBg = true;
        switchBackground.GetComponent<Animator>().Play("EntrySwitchBackground");
    }

}
}
