/*
 * Runs this room's free-spin and bonus popups by fading a shared background sprite and scaling the
 * popup objects in and out with LeanTween, and localizes their images and figures. Awake puts both
 * popups into their hidden state before the base class wakes, and ShowFreeSpinPopup and
 * ShowBonusPopup move between that hidden state and the shown one. HandleLanguage picks CN or
 * plain sprites and fills in the numbers for whichever mode the spin manager reports: entering
 * free spins, leaving free spins, or leaving bonus mode. ChangeLanguage switches between the
 * English and Chinese object groups.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1700PopUp : PopUpManagerV1
    {
        /// <summary>
        /// cloudListEnter and cloudListExit are shown or hidden through their scale in
        /// HandleLanguage, one at a time.
        /// </summary>
        public GameObject cloudListEnter, cloudListExit, popUpBackground, popOutObject, youWinGO, freeSpinGO, congratzGO;
        public tk2dTextMesh freeSpinWinAmount, titleFreeSpinNumber;
        public EasyFontTextMesh titleFreeSpinCount;
        [Header("Bonus Pop Up")]
        public GameObject bonusPopOutObject;

        [Header("Customization")]
        public GameObject popUpAnimation;
        public GameObject englishObject;
        public GameObject chineseObject;

        protected override void Awake()
        {
            // Hidden state: background alpha 0, popups scaled to zero, the animation object off,
            // and the free-spin popup's grandparent moved to local x 10. The show branch of
            // ShowFreeSpinPopup reverses the alpha, scale and grandparent position.
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;

            if (bonusPopOutObject != null) bonusPopOutObject.transform.localScale = Vector3.zero;
            if (popUpAnimation != null) popUpAnimation.SetActive(false);
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);

            // Runs after the reset above, so the base Awake starts with the popups already hidden.
            base.Awake();
        }

        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // Stops the background music, then over 0.5 s fades the background up to alpha 0.5
                // and scales the popup to full size. The grandparent jumps back to its local
                // origin at once.
                audioMixerManager.StopAudioSourceBGM();
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });
                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                // Hiding is instant with no tween, restoring the values Awake set.
                popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
            }
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // Same fade of the background to half alpha as the free-spin popup.
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.one, 0.5f);
                }
            }
            else
            {
                // Fades the background from alpha 1 down to 0 over 0.3 s, shows the play
                // controller, and shrinks the bonus popup to zero over the same 0.3 s.
                LeanTween.value(popUpBackground, 1, 0f, 0.3f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });
                SM_PlayControllerManager.Show(true);
                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.zero, 0.3f);
                }
            }
        }

        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                // CN uses sprite names with the _CN suffix; every other locale uses the plain
                // names.
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
            }
            // The mode flags are checked in order: entering free spins takes priority over leaving
            // them, and leaving bonus mode is handled only when neither free-spin flag is set.
            if (spinManager.enterFreeSpinMode)
            {
                // Only the entry cloud group is visible, and the you-win image moves to local x
                // -0.355; the remaining free-spin count is written as a plain number.
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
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
                youWinGO.transform.localPosition = new Vector3(0f, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);

                if (freeSpinWinAmount != null)
                {
                    // The format groups thousands, and its final 0 makes a zero total print as 0;
                    // for example, 1234567 becomes 1,234,567 under an English culture.
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            else if (spinManager.exitBonusMode)
            {
                // Leaving bonus mode shows slotdata.totalWin in the same format.
                var bonusWon = spinManager.slotdata.totalWin;
                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = bonusWon.ToString("###,###,###,##0");
                }
            }

            //Title Text

            for (int i = 0; i < titleContinue.Length; i++)
            {
                // Every assigned continue label gets data.titleContinue, whatever the mode.
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        public override void PressFreeSpinButton()
        {
            // Stops sound effects before the base handler runs.
            audioMixerManager.StopAudioSourceSFX();
            base.PressFreeSpinButton();
        }

        protected override void PlayEnterFeaturesSFX()
        {
            // Plays the enter-free-spin clip from the mixer's clip set.
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // After the base handling, only EN and CN switch object groups; any other locale code
            // leaves both groups as they were.
            base.ChangeLanguage(data);
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    chineseObject.SetActive(false);
                    englishObject.SetActive(true);
                    break;
                case LocaleCode.CN:
                    englishObject.SetActive(false);
                    chineseObject.SetActive(true);
                    break;
            }
        }
    }
}
