/*
 * Shows the background for the current map. It swaps the active background object, plays a title
 * banner and music when the map changes, and copies the new background's sprite to the default
 * background after a delay. ChangeBackground shows the water and logo overlays again, and
 * CheckBackground hides them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish {
    public class Fish_BackgroundBehavior : MonoBehaviour {
        public GameObject defaultBg;
        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject logoBg;
        public GameObject dimBg;
        public GameObject dimBg2;
        public GameObject[] titleObj;
        public float bgTransitionTime = 0.1f;

        private int currentMapIndex;
        /// <summary>
        /// Set by ChangeBackground and cleared again by CheckBackground.
        /// </summary>
        private bool water = true;

        public GameImpl impl;
        public Sprite[] logoSprite;

        public void Start() {
            // impl.languageCode is used directly as an index into logoSprite, so the array needs
            // one entry per language code.
            logoBg.GetComponent<Image>().sprite = logoSprite[impl.languageCode];
        }

        /// <summary>
        /// Negative map ids are ignored. Ids above 100 are reduced by 100, so 102 becomes 2. The
        /// result is used as a 1-based index into bg, so it must be between 1 and bg.Length.
        /// </summary>
        public void CheckBackground(int i, float time) {
            if (i < 0) {
                return;
            }
            if (i > 100) {
                i = i - 100;
            }
            if (currentMapIndex != i) {
                // A map change to 1 shows title 2 and a change to 2 shows title 3. Other maps show
                // no title.
                if (i == 1) {
                    showTitle(2);
                }
                else if (i == 2) {
                    showTitle(3);
                }
            }
            if (i != currentMapIndex) {
                var fMusicController = FindObjectOfType<FishMusicController>();
                if (fMusicController != null) {
                    // Music tracks are 0-based, so map 2 selects track 1.
                    fMusicController.SetBgm(i - 1);
                }
            }
            // currentMapIndex starts at 0, meaning no background has been shown yet and there is
            // nothing to hide.
            if (currentMapIndex != 0) {
                bg[currentMapIndex - 1].SetActive(false);
            }
            currentMapIndex = i;
            bg[currentMapIndex - 1].SetActive(true);
            // After 4 seconds defaultBg takes the sprite of whichever background is current at
            // that moment, which may differ if CheckBackground ran again meanwhile.
            LeanTween.delayedCall(gameObject, 4f, () => {
                defaultBg.GetComponent<Image>().sprite = bg[currentMapIndex - 1].GetComponent<Image>().sprite;
                });
            if (water) {
                water = false;
            }
            waterBg.SetActive(false);
            logoBg.SetActive(false);
        }

        /// <summary>
        /// Title numbers are 1-based. The delayed CloseAllTitle is attached to the shown title
        /// object and hides every title 2.1 seconds later.
        /// </summary>
        public void showTitle(int i) {
            titleObj[i - 1].SetActive(true);
            var sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null) {
                sfxController.PlayTitle(i - 1);
            }
            LeanTween.delayedCall(titleObj[i - 1], 2.1f, () => {
                CloseAllTitle();
            });
        }

        public void CloseAllTitle() {
            var i = 0;
            for (; i < titleObj.Length; i++) {
                titleObj[i].SetActive(false);
            }
        }

        /// <summary>
        /// Forwards to the two-argument form with 300.
        /// </summary>
        public void CheckBackground(int i) {
            CheckBackground(i, 300);
        }

        public void ChangeBackground() {
            water = true;
            waterBg.SetActive(true);
            logoBg.SetActive(true);
            if (dimBg2 != null) {
                dimBg2.SetActive(false);
            }
        }
    }
}
