/*
 * Shows one of the bg objects picked by a one-based number, plays the matching music track, and
 * for some numbers shows a title after a delay. ChangeBackground plays the entry transition and
 * sets a flag, and the next CheckBackground plays the exit transition and clears it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public float bgTransitionTime = 0.1f;

        public GameObject[] bg;
        public GameObject[] titleObj;
        public GameObject switchBackground;
        public GameObject firstLoading;

        private bool switchBg;
        public FishSfxController sfx;

        public void Awake()
        {
            firstLoading.SetActive(true);
        }

        public void CheckBackground(int i, float time)
        {
            firstLoading.SetActive(false);
            if (i < 0) return;
            // After the 100 offset is dropped, i must lie between 1 and bg.Length, so 103 selects
            // bg[2] and music track 2.
            if (i > 100) i -= 100;
            // Cancels a title still pending from an earlier call, so only the latest background's
            // title appears.
            LeanTween.cancel(gameObject);
            foreach (GameObject g in bg)
            {
                g.SetActive(false);
            }

            bg[i - 1].SetActive(true);
            if (switchBg)
            {
                switchBg = false;
                Animator sbAni = switchBackground.GetComponent<Animator>();
                sbAni.Play("ExitSwitchBackground");
            }

            switch (i)
            {
                case 1:
                case 3:
                case 4:
                case 5:
					var _i = i;
                    // A time of zero or less shows no title.
                    if (time > 0)
					LeanTween.delayedCall(gameObject, time, () =>
                    {
						showTitle(_i);
                    });
                    break;
                default:
                    break;
            }

            FishMusicController music = GameObject.FindObjectOfType<FishMusicController>();
            if(music != null)
            {
                music.SetBgm(i - 1);
            }
        }

        public void showTitle(int i)
        {
            titleObj[i - 1].SetActive(true);
            sfx.PlayTitle(i - 1);
            Handheld.Vibrate();
            // The hide is scheduled on the title object, so the cancel in CheckBackground does not
            // stop it.
            LeanTween.delayedCall(titleObj[i - 1], 6.5f, () =>
            {
                titleObj[i - 1].SetActive(false);
            });
        }

        public void CheckBackground(int i)
        {
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {
            switchBg = true;
            Animator sbAni = switchBackground.GetComponent<Animator>();
            sbAni.Play("EntrySwitchBackground");
        }

    }
}
