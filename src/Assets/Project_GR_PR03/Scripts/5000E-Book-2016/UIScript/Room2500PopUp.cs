/*
 * Runs the free-spin and bonus popups for a slot room. Awake hides both popups by scaling them to
 * zero and parks the grandparent of popOutObject at x = 10; each Show method tweens its popup's
 * scale, and SetParentPosition moves that container to the origin or back to x = 10.
 * HandleLanguage picks CN or default sprites, then fills texts according to which spinManager mode
 * flag is set. The collect button, hooked up while the component is enabled, calls
 * PressFreeSpinButton, which on entering free spins hides the popup and fades in a transition
 * overlay before passing on to the base class.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2500PopUp : PopUpManagerV1
    {
        /// <summary>
        /// HandleLanguage scales one of these to one and the other to zero, so only the cloud set
        /// for entering or for leaving free spins shows.
        /// </summary>
        public GameObject cloudListEnter, cloudListExit;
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
        public GameObject englishObject, chineseObject;
        public GameObject popUpCollectBtn;
        public GameObject bonusYouWin;
        public GameObject bonusCongratz;
        public GameObject bonusMask;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (popUpCollectBtn != null)
            {
                // Each enable adds this handler and each disable removes it, so a component that
                // is toggled on and off still ends up with one subscription and one call per
                // click.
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

        protected override void Awake()
        {
            // Everything here runs before base.Awake, so both popups start at zero scale, with a
            // fully transparent background.
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            // x = 10 is the hidden spot for the shared container; SetParentPosition(true) brings
            // it back to x = 0.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
            if (freeSpinPopUp != null)
            {
                freeSpinPopUp.transform.localScale = Vector3.zero;
            }
            if (bonusPopUp != null)
            {
                bonusPopUp.transform.localScale = Vector3.zero;
            }
            base.Awake();
        }

        /// <summary>
        /// The popup stays active even when hiding; it is only scaled down to zero. The delay and
        /// exitMode arguments are not read in this override.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            freeSpinPopUp.SetActive(true);
            if (isShow)
            {
                audioMixerManager.StopAudioSourceBGM();

                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
                }
                // The background alpha runs from 0 to 0.5 over 0.5 s, so at its fullest the
                // backdrop is half transparent.
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });

                LeanTween.scale(freeSpinPopUp, Vector3.one, 0.5f);
            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                // Hiding sets the alpha to 0 at once and does not fade it, while the scale still
                // shrinks over 0.5 s.
                LeanTween.scale(freeSpinPopUp, Vector3.zero, 0.5f);
            }
            SetParentPosition(isShow);
        }

        /// <summary>
        /// The mask is turned on at the start of every call and turned off again only on hide,
        /// which is also when the play controls come back through
        /// SM_PlayControllerManager.Show(true).
        /// </summary>
        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            bonusPopUp.SetActive(true);
            bonusMask.SetActive(true);
            if (isShow)
            {
                LeanTween.scale(bonusPopUp, Vector3.one, 0.5f);
            }
            else
            {
                bonusMask.SetActive(false);
                LeanTween.scale(bonusPopUp, Vector3.zero, 0.5f);
                SM_PlayControllerManager.Show(true);
            }
            SetParentPosition(isShow);
        }

        protected void SetParentPosition(bool isShow)
        {
            if (isShow)
            {
                popOutObject.transform.parent.parent.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
            }
        }

        /// <summary>
        /// The mode branches are checked in order: enter free spins, then exit free spins, then
        /// exit bonus, and only the first flag that is set is handled. In the "###,###,###,##0"
        /// format, 1234567 becomes "1,234,567", and 0 becomes "0" because the last place is a 0.
        /// </summary>
        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                titleBonus.GetComponent<tk2dSprite>().SetSprite("totalwin_CN");
            }
            else
            {
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("collect");
                titleBonus.GetComponent<tk2dSprite>().SetSprite("totalwin");
            }

            if (spinManager.enterFreeSpinMode)
            {

                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                // On entry the "you win" object moves to x = -0.3, and on exit it goes to x = 0;
                // its own z is kept both times.
                youWinGO.transform.localPosition = new Vector3(-0.3f, 0.1f, youWinGO.transform.localPosition.z);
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
                youWinGO.transform.localPosition = new Vector3(0f, 0.1f, youWinGO.transform.localPosition.z);
                if (freeSpinWinAmount != null)
                {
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
            // Null entries in titleContinue are skipped, and every other entry gets the localized
            // continue text.
            for (int a = 0; a < titleContinue.Length; a++)
            {
                if (titleContinue[a] != null)
                {
                    titleContinue[a].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }


        }

        /// <summary>
        /// This override is empty, so this popup plays no enter-features sound here.
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {

        }

        /// <summary>
        /// When entering free spins, the backdrop alpha and the container position are reset at
        /// once, the transition overlay fades from 0 to 1 over 0.5 s, and sound effects stop before
        /// the base handler runs. In any other mode, the overlay is set straight to alpha 0 first.
        /// </summary>
        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
                if (freespinTranstionObj != null)
                {
                    LeanTween.value(freespinTranstionObj, 0, 1f, 0.5f).setOnUpdate((float a) =>
                    {
                        freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, a);
                    });
                }
                audioMixerManager.StopAudioSourceSFX();
                base.PressFreeSpinButton();
            }
            else
            {
                if (freespinTranstionObj != null)
                {
                    freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0f);
                }
                base.PressFreeSpinButton();
            }
        }

        /// <summary>
        /// Waits the given number of seconds and then calls oncomplete; it only works when run
        /// through StartCoroutine.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }
    }
}
