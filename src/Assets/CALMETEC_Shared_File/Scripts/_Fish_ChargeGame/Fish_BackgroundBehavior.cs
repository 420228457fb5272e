/*
 * Switches the scene's background by a 1-based index. It shows the matching entry of bg, fades the
 * water and logo layers out on the first switch, and drives the taco map, crocodile and
 * per-background animators. It also schedules a title animation and asks the music controller for
 * the matching track. CheckBackground and ChangeBackground share the water flag: ChangeBackground
 * fades the layers back in and re-arms it, so the next CheckBackground fades them out again. All
 * delayed actions are queued on this GameObject, so a later switch cancels any still pending.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject logoBg;
        public GameObject tacoBg;
        public GameObject dimBg;
        public GameObject dimBg2;
        public GameObject crocodileBg;
        public GameObject[] bonusBg;
        public float bgTransitionTime = 0.1f;
        /// <summary>
        /// True while the water and logo layers are shown; CheckBackground fades them out only when
        /// this is set.
        /// </summary>
        bool water = true;
        public GameObject[] titleObj;

        public void CheckBackground(int i, float time)
        {
            // Negative indices leave everything untouched; values above 100 are folded down, so
            // 103 is handled as 3.
            if (i < 0)
            {
                return;
            }
            if (i > 100)
            {
                i -= 100;
            }

            // Drops tweens and delayed calls from an earlier switch, so a stale title or animator
            // restart cannot fire on the new background.
            LeanTween.cancel(gameObject);
            foreach (var curBgObj in bg)
            {
                curBgObj.SetActive(false);
            }
            bg[i - 1].SetActive(true);

            if (water)
            {
                water = false;
                LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float t) =>
                {
                    waterBg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                    logoBg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
            }

            if (i == 3)
            {
                tacoBg.GetComponent<TacoMapController>().ShowMap();
            }
            else
            {
                tacoBg.GetComponent<TacoMapController>().HideMap();
            }

            // Background 4 freezes its animator and resumes it after time seconds.
            if (i == 4)
            {
                if (bg[i - 1].GetComponent<Animator>() != null)
                {
                    bg[i - 1].GetComponent<Animator>().speed = 0f;
                }
                LeanTween.delayedCall(gameObject, time, () =>
                {
                    if (bg[i - 1].GetComponent<Animator>() != null)
                    {
                        bg[i - 1].GetComponent<Animator>().speed = 1f;
                    }
                });
            }

            if (crocodileBg != null)
            {
                crocodileBg.SetActive(false);
                if (i == 5)
                {
                    crocodileBg.SetActive(true);
                    crocodileBg.GetComponent<Animator>().Play("stop");
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        crocodileBg.GetComponent<Animator>().Play("start");
                    });
                }
            }

            // Titles are scheduled only for 1, 3, 4 and 5 and only when time is positive; idx is
            // copied for the closure.
            if (i == 1 || i == 3 || i == 4 || i == 5)
            {
                int idx = i;
                if (time > 0)
                {
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        showTitle(idx);
                    });
                }
            }

            var fmc = FindObjectOfType<FishMusicController>();
            if (fmc != null)
            {
                // Music tracks are 0-based, one less than the background index.
                fmc.SetBgm(i - 1);
            }
        }

        public void showTitle(int i)
        {
            titleObj[i - 1].GetComponent<Animator>().Play("start");
        }

        public void CheckBackground(int i)
        {
            // Defaults the delay to 300 seconds before the title plays and frozen animations
            // restart.
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {
            water = true;
            LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate((float t) =>
            {
                waterBg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                logoBg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
            });

            if (dimBg2 != null)
            {
                dimBg2.SetActive(false);
            }
        }
    }
}
