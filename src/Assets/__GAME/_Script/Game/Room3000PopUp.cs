/*
 * Drives the free-spin and bonus popups for this room: the popup is hidden by a fully transparent
 * background, a zero-scaled pop-out object and its grandparent moved to x = 10. Showing it fades
 * the background to half alpha, scales the pop-out up and moves it back to x = 0. Hiding resets
 * those same three values. HandleLanguage swaps each sprite between its "_CN" and default name and
 * fills the title texts, depending on which free-spin or bonus flag spinManager has set. The
 * collect button's click is routed to PressFreeSpinButton while the component is enabled.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game {
    public class Room3000PopUp : PopUpManagerV1 {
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
        public AudioClip freespinPopUpSfx;
        public GameObject englishObject;
        public GameObject chineseObject;
        public GameObject popUpCollectBtn;

        /// <summary>
        /// Each enable adds the click handler and each matching disable removes it, so the handler
        /// is registered only once per active period even if the object is toggled repeatedly.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();
            if (popUpCollectBtn != null) {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }
        }

        protected override void OnDisable() {
            base.OnDisable();
            if (popUpCollectBtn != null) {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }
        }

        /// <summary>
        /// Puts the popup into its hidden layout before base.Awake runs, so it starts invisible and
        /// off to the side rather than showing for a frame.
        /// </summary>
        protected override void Awake() {
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            popOutObject.transform.localScale = Vector3.zero;
            // Moves the pop-out's grandparent, not the pop-out itself, so the object needs at
            // least two ancestors; the z value is kept so draw depth does not change.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, popOutObject.transform.parent.parent.localPosition.z);
            base.Awake();
        }

        /// <summary>
        /// delay and exitMode are accepted but not used by this version; the value of isShow alone
        /// picks between the hide and show paths.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false) {
            if (!isShow) {
                if (freespinPopUpSfx != null) {
                    // The multi-source SFX stop only happens when a popup clip is assigned, which
                    // matches the show path that only plays it under the same condition.
                    audioMixerManager.StopMultiSourceSfx();
                }
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f,
                    popOutObject.transform.parent.parent.localPosition.z);
            } else {
                // Background music is stopped before the popup sound starts so the two do not
                // overlap.
                audioMixerManager.StopAudioSourceBGM();
                if (freespinPopUpSfx != null) {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
                }
                // Tweens alpha from 0 to 0.5 over 0.5 seconds, so the background ends half
                // transparent rather than opaque.
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                // The position jumps to x = 0 at once while the scale tween grows the pop-out from
                // zero over 0.5 seconds.
                popOutObject.transform.parent.parent.localPosition = new Vector3(0f, 0f, popOutObject.transform.parent.parent.localPosition.z);
            }
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false) {
            if (isShow) {
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
            } else {
                // The hide fade runs from full alpha down to 0 over 0.3 seconds, and the play
                // controls are shown again at the same time the fade starts.
                LeanTween.value(popUpBackground, 1f, 0f, 0.3f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                SM_PlayControllerManager.Show(true);
            }
        }

        /// <summary>
        /// popUpCollectBtn is used here without a null check, so it must be assigned whenever this
        /// runs.
        /// </summary>
        protected override void HandleLanguage(LanguageData data) {
            if (data.localeCode == LocaleCode.CN) {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            } else {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
            }
            if (data.localeCode == LocaleCode.CN) {
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
            } else {
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
            }
            if (data.localeCode == LocaleCode.CN) {
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
            } else {
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
            }
            if (data.localeCode == LocaleCode.CN) {
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            } else {
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
            }
            if (data.localeCode == LocaleCode.CN) {
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            } else {
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }

            // The flags are tested in order and only the first one that is set applies, so when
            // enter mode is set the exit and bonus texts are left untouched.
            if (spinManager.enterFreeSpinMode) {
                // Clouds are switched by scale rather than by activation: one to full scale, the
                // other to zero.
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(-0.26f, 0.054f, youWinGO.transform.localPosition.z);
                if (titleFreeSpinNumber != null) {
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (titleFreeSpinCount != null) {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }
            } 
            else if (spinManager.exitFreeSpinMode) {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(0f, 0.02f, youWinGO.transform.localPosition.z);
                if (freeSpinWinAmount != null) {
                    // The format inserts group separators and keeps at least one digit: 1234567
                    // gives "1,234,567" and 0 gives "0".
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            // bonus
            else if (spinManager.exitBonusMode) {
                long totalWin = spinManager.slotdata.totalWin;
                if (textBonus != null) {
                    textBonus.GetComponent<tk2dTextMesh>().text = totalWin.ToString("###,###,###,##0");
                }
            }

            // Runs in every mode, after the branch above, and skips any empty slots in the array.
            for (int j = 0; j < titleContinue.Length; j++) {
                if (titleContinue[j] != null) {
                    titleContinue[j].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        protected override void PlayEnterFeaturesSFX() {
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }
        
        /// <summary>
        /// In enter mode the popup is hidden instantly, with no tween, before the base handler
        /// continues. In other modes the popup layout is left as it is.
        /// </summary>
        public override void PressFreeSpinButton() {
            if (spinManager.enterFreeSpinMode) {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f); 
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f,
                    popOutObject.transform.parent.parent.localPosition.z);
            }
            base.PressFreeSpinButton();
        }
        
        IEnumerator delayfunc(float time, System.Action oncomplete) {
            yield return new WaitForSeconds(time);
            oncomplete();
        }
        
        /// <summary>
        /// The base class handles its language change first. Only EN and CN toggle the two language
        /// roots; any other locale leaves both as they were.
        /// </summary>
        public override void ChangeLanguage(LanguageData data) {
            base.ChangeLanguage(data);

            switch (data.localeCode) {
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
