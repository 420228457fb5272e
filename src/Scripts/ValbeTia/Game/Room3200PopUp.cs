/*
 * Drives a slot room's free-spin and bonus popups: it fades a background sprite, scales the popup
 * content in and out with LeanTween, and swaps sprites, texts and language objects to match the
 * locale. Awake puts the popup into its hidden state: the background is transparent, popOutObject
 * has zero scale, and its grandparent sits at x = 10. ShowFreeSpinPopup(false) restores that same
 * state, while showing moves the grandparent to x = 0. The free-spin and bonus popups exclude each
 * other, since showing one deactivates the other. HandleLanguage also fills in counts and win
 * amounts from spinManager's current mode, and OnEnable and OnDisable add and remove the button
 * click handlers in matching pairs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3200PopUp : PopUpManagerV1
    {
        /// <summary>
        /// HandleLanguage sets this list to scale one and cloudListExit to scale zero when entering
        /// free spins, and the reverse when leaving them.
        /// </summary>
        public GameObject cloudListEnter;
        public GameObject cloudListExit;
        public GameObject popUpBackground;
        /// <summary>
        /// The popup is hidden and shown by moving this object's grandparent between x = 10 and x =
        /// 0, keeping its z, and by scaling this object between zero and one.
        /// </summary>
        public GameObject popOutObject;
        public GameObject youWinGO;
        public GameObject freeSpinGO;
        public GameObject congratzGO;
        /// <summary>
        /// Filled with freeSpinsTotalCoinsWin in the format "###,###,###,##0", so 1234567 reads
        /// "1,234,567" and 0 reads "0" because of the final 0 placeholder.
        /// </summary>
        public tk2dTextMesh freeSpinWinAmount;
        public tk2dTextMesh titleFreeSpinNumber;
        public EasyFontTextMesh titleFreeSpinCount;
        public AudioClip freespinPopUpSfx;
        public GameObject englishObject;
        public GameObject chineseObject;
        public GameObject popUpCollectBtn;
        public GameObject bonusTitleObj;
        public GameObject bonusYouWonObj;

        /// <summary>
        /// Pairs an English object with a Chinese one so that ChangeLanguage can activate exactly
        /// one of the two per locale.
        /// </summary>
        [System.Serializable]
        public class LanguageGameObject
        {
            public GameObject englishGO;
            public GameObject chineseGO;
        }

        [Space(10)]
        public LanguageGameObject[] languageGameObject;

        /// <summary>
        /// Each += here has a matching -= in OnDisable, so enabling the object repeatedly never
        /// stacks handlers. A button that is assigned must carry a tk2dUIItem component.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }

            if (popUpBonusButton != null)
            {
                popUpBonusButton.GetComponent<tk2dUIItem>().OnClick += PressBonus;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }

            if (popUpBonusButton != null)
            {
                popUpBonusButton.GetComponent<tk2dUIItem>().OnClick -= PressBonus;
            }
        }

        /// <summary>
        /// The hidden state is set before base.Awake runs, and it holds the same three values that
        /// ShowFreeSpinPopup(false) writes back.
        /// </summary>
        protected override void Awake()
        {

            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
            popOutObject.transform.localScale = Vector3.zero;
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, popOutObject.transform.parent.parent.localPosition.z);
            base.Awake();
        }
        
        /// <summary>
        /// The bonus popup is shrunk and deactivated first, then freeSpinPopUp is activated at zero
        /// scale. The visible growth comes from popOutObject, not from freeSpinPopUp itself.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (bonusPopUp != null)
            {
                bonusPopUp.transform.localScale = Vector3.zero;
                bonusPopUp.SetActive(false);
            }
            freeSpinPopUp.transform.localScale = Vector3.zero;
            freeSpinPopUp.SetActive(true);

            if (isShow)
            {
                audioMixerManager.StopAudioSourceBGM();

                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
                }

                // Tweens background alpha from 0 to 0.5 over 0.5 s, rewriting the whole colour
                // with white RGB on each update.
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);

                });

                if (spinManager.enterFreeSpinMode)
                {
                    // The grandparent jumps to x = 0 at once while popOutObject grows from zero to
                    // full size over 0.5 s, so the content scales up in place.
                    LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                    popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, popOutObject.transform.parent.parent.localPosition.z);
                }
                else
                {
                    LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                    popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, popOutObject.transform.parent.parent.localPosition.z);
                }
            }
            else
            {
                // The multi-source effects are stopped only when a popup clip is configured. The
                // reset below is instant, with no tween.
                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.StopMultiSourceSfx();
                }

                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, popOutObject.transform.parent.parent.localPosition.z);
            }
        }

        /// <summary>
        /// Mirrors ShowFreeSpinPopup: the free-spin popup is shrunk and deactivated, and bonusPopUp
        /// is activated at zero scale before any tween runs.
        /// </summary>
        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (freeSpinPopUp != null)
            {
                freeSpinPopUp.transform.localScale = Vector3.zero;
                freeSpinPopUp.SetActive(false);
            }
            bonusPopUp.transform.localScale = Vector3.zero;
            bonusPopUp.SetActive(true);
            if (isShow)
            {

                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);

                });

                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, popOutObject.transform.parent.parent.localPosition.z);

                // Unlike the free-spin path, the bonus popup scales itself rather than
                // popOutObject.
                LeanTween.scale(bonusPopUp, Vector3.one, 0.5f);
            }
            else
            {
                // The hide path fades alpha from 1 to 0 over 0.3 s and shrinks bonusPopUp over 0.5
                // s. The grandparent is still placed at x = 0 in this path.
                LeanTween.value(popUpBackground, 1f, 0, 0.3f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);

                });

                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, popOutObject.transform.parent.parent.localPosition.z);
                LeanTween.scale(bonusPopUp, Vector3.zero, 0.5f);
                // Called right away, not when the tweens above complete.
                SM_PlayControllerManager.Show(true);
            }
        }

        /// <summary>
        /// CN picks the sprite names ending in "_CN", and any other locale falls through to the
        /// plain names. Every referenced sprite object and button must be assigned, since none is
        /// null-checked here.
        /// </summary>
        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");

                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                bonusTitleObj.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                bonusYouWonObj.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");

                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
                bonusTitleObj.GetComponent<tk2dSprite>().SetSprite("congratulation");
                bonusYouWonObj.GetComponent<tk2dSprite>().SetSprite("youwin");
            }

            // The modes are tested in order (entering free spins, then exiting them, then exiting
            // bonus), so only the first true flag's texts are updated. When none is set, only the
            // continue titles below change.
            if (spinManager.enterFreeSpinMode)
            {
                //EnterFreeSpin

                //SetListIcon
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(-0.304f, 0, youWinGO.transform.localPosition.z);
                if (titleFreeSpinNumber != null)
                {
                    // Shows the remaining free spins taken from spinManager's slot data.
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (titleFreeSpinCount != null)
                {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }
            }
            else if (spinManager.exitFreeSpinMode)
            {
                //ExitFreeSpin

                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(0, 0.02f, youWinGO.transform.localPosition.z);
                //SetFreeSpinText


                if (freeSpinWinAmount != null)
                {
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            else if (spinManager.exitBonusMode)
            {
                // Uses totalWin as the bonus amount, formatted the same way as the free-spin
                // total, e.g. 50000 becomes "50,000".
                long bonusWinValue = spinManager.slotdata.totalWin;
                if (textBonus != null) textBonus.GetComponent<tk2dTextMesh>().text = bonusWinValue.ToString("###,###,###,##0");
            }

            // Every non-null entry of titleContinue gets the localized text, and null slots are
            // skipped.
            int len = titleContinue.Length;
            for (int i = 0; i < len; i++)
            {
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        protected override void PlayEnterFeaturesSFX()
        {
            // Plays the shared enter-free-spin clip from the mixer's clip set through the
            // single-effect path.
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }

        /// <summary>
        /// OnEnable also wires popUpCollectBtn to this method, so collect and continue both end in
        /// the base handler.
        /// </summary>
        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                base.PressFreeSpinButton();
            }
            else
            {
                base.PressFreeSpinButton();
            }
        }

        /// <summary>
        /// Waits the given seconds and then invokes oncomplete, which must not be null.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }

        /// <summary>
        /// The base class handles the language change first, then this method toggles the local
        /// objects. In each case the old language's object is deactivated before the new one is
        /// activated.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            // Each entry needs both objects assigned. Locale codes other than EN and CN leave them
            // as they were.
            if (languageGameObject != null)
            {
                foreach (LanguageGameObject o in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case ValbeTia.Utils.LocaleCode.EN:
                            o.chineseGO.SetActive(false);
                            o.englishGO.SetActive(true);
                            break;
                        case ValbeTia.Utils.LocaleCode.CN:
                            o.englishGO.SetActive(false);
                            o.chineseGO.SetActive(true);
                            break;
                    }
                }
            }

            // englishObject and chineseObject must be assigned, since they are toggled without a
            // null check. Other locale codes leave them unchanged.
            switch (data.localeCode)
            {
                case ValbeTia.Utils.LocaleCode.EN:
                    chineseObject.SetActive(false);
                    englishObject.SetActive(true);
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    englishObject.SetActive(false);
                    chineseObject.SetActive(true);
                    break;
            }
        }
    }
}
