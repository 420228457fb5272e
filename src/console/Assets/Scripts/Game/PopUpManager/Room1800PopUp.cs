/*
 * Drives the free-spin and bonus pop-ups: it holds the pop-up in a hidden state, off to the side
 * with a transparent background and zero scale, and shows it by fading the background to half
 * alpha and scaling it in. Language handling swaps localized sprites and fills in texts for
 * whichever mode the spin manager reports. Pressing the free-spin or collect button at free-spin
 * entry plays a five-second transition before the base handler runs.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1800PopUp : PopUpManagerV1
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

        public GameObject freespinTranstionObj;

        public AudioClip freespinPopUpSfx;
        public AudioClip freespinTransSfx;

        public GameObject englishObject;
        public GameObject chineseObject;
        public GameObject popUpCollectBtn;
        
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keep exactly one click handler on the
        /// collect button, however many times the object is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }
        }

        /// <summary>
        /// Puts the pop-up into its hidden state before the base setup runs: background alpha 0,
        /// content scale zero, and its grandparent moved to x = 10. ShowFreeSpinPopup and
        /// PressFreeSpinButton restore these same three values when they hide it.
        /// </summary>
        protected override void Awake()
        {
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            popOutObject.transform.localScale = Vector3.zero;
            popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
            base.Awake();
        }

        /// <summary>
        /// The delay and exitMode arguments are not used. Showing stops the background music, fades
        /// the background from 0 to 0.5 alpha over half a second, scales the content in and moves
        /// it back to the origin.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (isShow)
            {
                audioMixerManager.StopAudioSourceBGM();
                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource, false);
                }
                
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                popOutObject.transform.parent.parent.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
            }
        }

        /// <summary>
        /// Only the background is handled here. Hiding fades it from full alpha down to 0 over 0.3
        /// seconds and shows the play controller again.
        /// </summary>
        protected override void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
            }
            else
            {
                LeanTween.value(popUpBackground, 1f, 0f, 0.3f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                SM_PlayControllerManager.Show(true);
            }
        }
        
        /// <summary>
        /// Only CN gets the Chinese sprites, and every other locale uses the English ones. The mode
        /// checks are exclusive, with free-spin entry tested before exit and exit before bonus.
        /// </summary>
        protected override void HandleLanguage(ValbeTia.Utils.LanguageData data)
        {
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }

            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                // Free-spin entry shows the entry clouds, hides the exit clouds and shifts the
                // "you win" title left; exit mode swaps the clouds and centres the title.
                youWinGO.transform.localPosition = new Vector3(-0.304f, 0f, youWinGO.transform.localPosition.z);
                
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
                youWinGO.transform.localPosition = new Vector3(0f, 0.02f, youWinGO.transform.localPosition.z);
                
                if (freeSpinWinAmount != null)
                {
                    // The custom format adds group separators and always keeps one digit, so
                    // 1234567 becomes "1,234,567" and 0 becomes "0".
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }

                if (freespinTranstionObj != null)
                {
                    // The transition object is hidden, but its first child is switched back on
                    // because PressFreeSpinButton turned it off after the previous transition.
                    freespinTranstionObj.SetActive(false);
                    freespinTranstionObj.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (spinManager.exitBonusMode)
            {
                long totalWin = spinManager.slotdata.totalWin;
                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = totalWin.ToString("###,###,###,##0");
                }
            }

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
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }

        /// <summary>
        /// At free-spin entry the pop-up is hidden at once, the transition sound and particles
        /// play, and the base handler runs only after five seconds. The early return stops the base
        /// handler from also running immediately. In every other mode the base handler runs
        /// straight away.
        /// </summary>
        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);

                if (freespinTransSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinTransSfx, audioMixerManager.asMultiSource, false);
                }

                if (freespinTranstionObj != null)
                {
                    freespinTranstionObj.SetActive(true);
                    freespinTranstionObj.GetComponent<ParticleSystem>().Play();
                }
                
                StartCoroutine(delayfunc(5f, () =>
                {
                    if (freespinTranstionObj != null)
                    {
                        freespinTranstionObj.transform.GetChild(0).gameObject.SetActive(false);
                    }
                    
                    // Stopping the effects here cuts the transition sound off before the base
                    // handler moves on.
                    audioMixerManager.StopAudioSourceSFX();
                    base.PressFreeSpinButton();
                }));
                
                return;
            }
            
            base.PressFreeSpinButton();
        }

        /// <summary>
        /// Invokes the callback after the given number of seconds of scaled game time. Unity stops
        /// the coroutine if this object is deactivated first, and then the callback never runs.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete.Invoke();
        }

        /// <summary>
        /// Only EN and CN switch the locale objects; any other locale leaves both as they were.
        /// </summary>
        public override void ChangeLanguage (ValbeTia.Utils.LanguageData data)
        {
            base.ChangeLanguage(data);
            switch (data.localeCode) {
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
