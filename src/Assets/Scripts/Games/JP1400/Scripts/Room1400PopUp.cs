/*
 * Controls the room 1400 free spin and bonus popups: it hides them at startup, fades and scales
 * them in and out with LeanTween, and swaps their sprites and text by locale and spin state. Awake
 * sets background alpha 0 and pop-out scale zero before the base Awake runs, and the show methods
 * tween from that hidden state. Showing the free spin popup goes through checkIsEnterFreeSpin.
 * When free spin mode is being entered, it plays a sound, an animation object and a camera shake
 * before the popup appears. HandleLanguage reads the spinManager mode flags to choose which
 * clouds, positions and amounts to display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1400PopUp : PopUpManagerV1
    {
        public GameObject cloudListEnter;

        public GameObject cloudListExit;

        public GameObject popUpBackground;

        public GameObject popOutObject;

        public GameObject youWinGO;

        public GameObject freeSpinGO;

        public GameObject congratzGO;

        public tk2dTextMesh freeSpinWinAmount;

        public tk2dTextMesh titleFreeSpinNumber;

        public EasyFontTextMesh titleFreeSpinCount;

        [Header("Bonus Pop Up")]
        public GameObject bonusPopOutObject;

        [Header("FreeSpinAnimationObject")]
        public GameObject animationObj;

        public AudioClip animatesoundsfx;

        protected override void Awake()
        {
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            // Zero alpha and zero scale are the hidden state that the show methods tween from.
            popUpBackground.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            popOutObject.transform.localScale = Vector3.zero;

            // The bonus pop-out is optional, so every use of it is null-checked.
            if (bonusPopOutObject != null)
            {
                bonusPopOutObject.transform.localScale = Vector3.zero;
            }

            base.Awake();
        }


        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // The fade and scale run only inside the callback. On free spin entry they start
                // after the 4 s intro, and otherwise they start at once.
                checkIsEnterFreeSpin(() =>
                {
                    audioMixerManager.StopAudioSourceBGM();
                    // The background fades from alpha 0 to 0.5, not to full opacity, over 0.5 s
                    // while the pop-out scales up at the same time.
                    LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                        popUpBackground.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, t));
                    LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                });
            }
            else
            {
                // Hiding is instant, with no tween.
                popUpBackground.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
            }
        }

        protected virtual void checkIsEnterFreeSpin(System.Action oncomplete = null)
        {
            if (spinManager.enterFreeSpinMode)
            {
                // The sound plays at once, the animation object appears after 1 s, and the shake
                // lasts 3 s, so oncomplete runs about 4 s after this call.
                audioMixerManager.PlaySfx(animatesoundsfx);
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    animationObj.SetActive(true);
                    // Each 0.2 s clamped loop moves the camera 0.01 left and 0.01 up from where it
                    // started, which repeats as a small shake.
                    LeanTween.move(Camera.main.gameObject, new Vector3(Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp();
                    LeanTween.delayedCall(this.gameObject, 3f, () =>
                    {
                        animationObj.SetActive(false);
                        // The camera's tweens are cancelled first so the shake cannot overwrite
                        // the reset. The camera then returns to the fixed position (0, 0, -10),
                        // not to a position saved before the shake.
                        LeanTween.cancel(Camera.main.gameObject);
                        Camera.main.gameObject.transform.position = new Vector3(0,0,-10);
                        oncomplete();
                    });
                });
            }
            else
            {
                oncomplete();
            }

        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // Showing the bonus popup fades the background to alpha 0.5, like the free spin
                // popup, without the free spin intro.
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, t));

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.one, 0.5f);
                }

            }
            else
            {
                // Closing fades the background from alpha 1 to 0 over 0.3 s, shows the play
                // controller and shrinks the bonus pop-out to zero.
                LeanTween.value(popUpBackground, 1f, 0f, 0.3f).setOnUpdate((float t) =>
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, t));
                SM_PlayControllerManager.Show(true);

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.zero, 0.3f);
                }
            }
        }

        protected override void HandleLanguage(ValbeTia.Utils.LanguageData data)
        {
            //Replace all background graphics/ buttons.
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
            {
                // The CN locale uses sprite names with the _CN suffix, and every other locale uses
                // the unsuffixed names.
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
            }

            // At most one mode branch runs, checked in the order enter free spin, exit free spin,
            // exit bonus. If no flag is set, only the sprites and continue titles change.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                // The you-win graphic moves to x -0.355 when entering free spins and back to x 0
                // when exiting. Its y and z stay unchanged.
                youWinGO.transform.localPosition = new Vector3(-0.355f, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);
                
                
                if (titleFreeSpinNumber != null)
                {
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (titleFreeSpinCount != null)
                {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }
            }
            else if (spinManager.exitFreeSpinMode)
            {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(0, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);

                if (freeSpinWinAmount != null)
                {
                    // The format groups digits in thousands, so 1234567 shows as "1,234,567", and
                    // the trailing 0 makes zero show as "0".
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            else if (spinManager.exitBonusMode)
            {
                long amount = spinManager.slotdata.totalWin;

                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = amount.ToString("###,###,###,##0");
                }
            }

            // Null entries in titleContinue are skipped, and the others all receive the same
            // localized continue text.
            for (int i = 0; i < titleContinue.Length; i++)
            {
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        protected override void PlayEnterFeaturesSFX()
        {
            // Plays the enterFreeSpinSfx clip taken from the audio mixer manager's clip set.
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }
    }
}
