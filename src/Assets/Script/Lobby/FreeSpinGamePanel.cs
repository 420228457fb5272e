/*
 * Runs the pick-a-stone free spin bonus animation with LeanTween. `ResetAsset` puts every image
 * back to its pre-pick size and alpha and re-arms the `clickable` flag. After that, the yeti bob
 * loop starts, either from `Start` or when `ShowFreeSpinGamePopUp` reopens the panel. The first
 * stone clicked clears `clickable`, so the other two picks are ignored. The picked stone fades out
 * and its hidden image fades in. About 2.5 s after the click, `DisplayFreeSpinInfo` fades the
 * pre-pick screen away and swaps `beforePick` for `afterPick`. `AnimateCongratz` then grows the
 * win images and fades in the prize text.
 */
using System;
using System.Security.AccessControl;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.FreeSpinGamePanel
{ 
/*
 * this is the freeSpinGamePanel Script
 * Used to animate the free spin game
*/
public class FreeSpinGamePanel : MonoBehaviour {
        // Public GameObject
        public GameObject freeSpinGamePanelObject;

        /// <summary>
        /// `beforePick` holds the stone-choice screen and `afterPick` the result screen. Only one
        /// of them is shown at a time, swapped in `DisplayFreeSpinInfo` and restored in
        /// `ResetAsset`.
        /// </summary>
        public GameObject beforePick;
        public GameObject yetiEnter;

        public GameObject yetiWin;
        public GameObject afterPick;

        public GameObject freeSpinTxtImg;
        public GameObject bonusTxtImg;
        public GameObject descriptionImgTxt;

        /// <summary>
        /// Each `StoneN` is the clickable cover that fades out when picked. `StoneNImg` is the
        /// image beneath it, kept at alpha 0 until its stone is chosen.
        /// </summary>
        public GameObject Stone1;
        public GameObject Stone1Img;

        public GameObject Stone2;
        public GameObject Stone2Img;

        public GameObject Stone3;
        public GameObject Stone3Img;

        public GameObject congratzImg;

        public GameObject youWinImg;
        public GameObject amountFreeSpinImg;

        // Private bool
        private bool clickable;

        // Called when when scene loaded
        private void Start() {
            // Resetting before the bob loop starts means the panel always opens from the pre-pick
            // state with `clickable` set to true.
            ResetAsset();
            FreeSpinBonusPopUp();
        }

        // Called when when scene loaded
        // to animate the bonus Popup
        private void FreeSpinBonusPopUp() {
            // The height ping-pongs between 424 and 410 over 1 s each way, with the width fixed at
            // 341, which gives a gentle bob. The loop has no end, so it keeps running until
            // something outside this class cancels it.
            LeanTween.value(yetiEnter, new Vector2(341, 424), new Vector2(341, 410), 1).setOnUpdate((Vector2 sizeDelta) => {
                yetiEnter.GetComponent<RectTransform>().sizeDelta = sizeDelta;
            }).setLoopPingPong();
        }

        // To show the object freeSpinGamePanel
        // but before show it will call FreeSpinBonusPopUp again
        // to make sure fresh animate when loaded
        public void ShowFreeSpinGamePopUp() {
            ResetAsset();
            // Stones are re-enabled because a previous pick left one of them deactivated after its
            // fade.
            Stone1.SetActive(true);
            Stone2.SetActive(true);
            Stone3.SetActive(true);
            freeSpinGamePanelObject.SetActive(true);
            FreeSpinBonusPopUp();
        }

        // Action when click for the first Stone
        public void StonePick() {
            // Only the first pick after `ResetAsset` proceeds; clearing the flag blocks double
            // clicks and picks on the other two stones.
            if (!clickable) {
                return;
            }
            clickable = false;

            // The cover fades from alpha 1 to 0 over 1 s and is then deactivated. Its image then
            // fades in over 0.5 s, while each update forces the other two stone images to alpha 0.
            LeanTween.value(Stone1, 1f, 0f, 1).setOnUpdate((float alpha) => {
                Stone1.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }).setOnComplete(() => {
                Stone1.SetActive(false);
                LeanTween.value(Stone1Img, 0, 1, 0.5f).setOnUpdate((float alphaColor1) => {
                    Stone1Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alphaColor1);
                    Stone2Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    Stone3Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                });
            });

            // This timer runs separately from the fade chain. The chain takes 1 s + 0.5 s = 1.5 s,
            // so the info fade starts about 1 s after the stone image is fully shown.
            LeanTween.delayedCall(gameObject, 2.5f, () => DisplayFreeSpinInfo(1));
        }

        // Action when click for the second Stone
        public void StonePick2() {
            if (!clickable) {
                return;
            }
            clickable = false;

            // Same sequence as the first stone, but for stone 2: its cover fades and `Stone2Img`
            // is revealed while images 1 and 3 stay hidden.
            LeanTween.value(Stone2, 1f, 0f, 1).setOnUpdate((float alpha) => {
                Stone2.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }).setOnComplete(() => {
                Stone2.SetActive(false);
                LeanTween.value(Stone2Img, 0, 1, 0.5f).setOnUpdate((float alphaColor1) => {
                    Stone2Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alphaColor1);
                    Stone1Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    Stone3Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                });
            });

            // The index passed here tells `DisplayFreeSpinInfo` which revealed stone image to fade
            // out along with the rest.
            LeanTween.delayedCall(gameObject, 2.5f, () => DisplayFreeSpinInfo(2));
        }

        // Action when click for the third Stone
        public void StonePick3() {
            if (!clickable) {
                return;
            }
            clickable = false;

            // Same sequence for stone 3, with images 1 and 2 held at alpha 0.
            LeanTween.value(Stone3, 1f, 0f, 1).setOnUpdate((float alpha) => {
                Stone3.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }).setOnComplete(() => {
                Stone3.SetActive(false);
                LeanTween.value(Stone3Img, 0, 1, 0.5f).setOnUpdate((float alphaColor1) => {
                    Stone3Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alphaColor1);
                    Stone2Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    Stone1Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                });
            });

            LeanTween.delayedCall(gameObject, 2.5f, () => DisplayFreeSpinInfo(3));
        }

        // Called to show the free Spin Information
        private void DisplayFreeSpinInfo(int stone) {
            // Over 0.5 s alpha goes from 1 to 0 on the title, yeti, bonus text, description and
            // all three covers. The only stone image faded is the picked one, because the other
            // two are already at 0. Any `stone` value other than 1 or 2 is treated as 3.
            LeanTween.value(freeSpinTxtImg, 1, 0, 0.5f).setOnUpdate((float alpha) => {
                if (stone == 1) {
                    freeSpinTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    yetiEnter.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    bonusTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    descriptionImgTxt.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone1.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone2.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone3.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone1Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                } else if (stone == 2) {
                    freeSpinTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    yetiEnter.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    bonusTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    descriptionImgTxt.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone1.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone2.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone3.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone2Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                } else {
                    freeSpinTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    yetiEnter.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    bonusTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    descriptionImgTxt.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone1.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone2.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone3.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                    Stone3Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                }
            }).setOnComplete(() => {
                // The screen swap waits for the fade to finish, so the result screen appears only
                // after the pick screen is invisible.
                beforePick.SetActive(false);
                afterPick.SetActive(true);
                AnimateCongratz();
            });
        }

        // Called to animate Congratz
        private void AnimateCongratz() {
            // After a 0.01 s delay, `yetiWin` is shown and its height grows from 327 to 462 over
            // 0.1 s, starting from the size `ResetAsset` sets.
            LeanTween.delayedCall(gameObject, 0.01f,
                () => {
                    yetiWin.SetActive(true);
                    LeanTween.value(yetiWin, new Vector2(399, 327), new Vector2(399, 462), 0.1f)
                        .setOnUpdate((Vector2 sizeDelta) => {
                            yetiWin.GetComponent<RectTransform>().sizeDelta = sizeDelta;
                        });
                });

            // At 0.1 s the congratulation image appears and its height grows from 144 to 311 over
            // 0.5 s with a bounce ease. Only when that finishes do the win text and spin amount
            // fade in over 0.2 s. The whole result sequence therefore lasts about 0.8 s.
            LeanTween.delayedCall(gameObject, 0.1f,
                () => {
                    congratzImg.SetActive(true);
                    LeanTween.value(congratzImg, new Vector2(502, 144), new Vector2(502, 311), 0.5f)
                        .setOnUpdate((Vector2 sizeDelta) => {
                            congratzImg.GetComponent<RectTransform>().sizeDelta = sizeDelta;
                        }).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
                            LeanTween.value(youWinImg, 0, 1, 0.2f).setOnUpdate((float alpha) => {
                                youWinImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                amountFreeSpinImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                            });
                        });
                });
        }

        // to reset the asset
        private void ResetAsset() {
            clickable = true;
            beforePick.SetActive(true);

            // These sizes equal the start values of the tweens in `AnimateCongratz`, so a replay
            // grows from the same collapsed sizes as the first run.
            congratzImg.GetComponent<RectTransform>().sizeDelta = new Vector2(502, 144);
            yetiWin.GetComponent<RectTransform>().sizeDelta = new Vector2(399, 327);
            youWinImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
            amountFreeSpinImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
            congratzImg.SetActive(false);
            yetiWin.SetActive(false);
            afterPick.SetActive(false);

            // The pre-pick elements go back to fully opaque, undoing the fade in
            // `DisplayFreeSpinInfo`.
            freeSpinTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            yetiEnter.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            bonusTxtImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            descriptionImgTxt.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            Stone1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            Stone2.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            Stone3.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);

            // Stone images start transparent; a pick fades one of them in.
            Stone1Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
            Stone2Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
            Stone3Img.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        }
    }
}
