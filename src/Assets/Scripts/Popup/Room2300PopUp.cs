/*
 * Drives this room's free spin, bonus and collect popups. Awake starts everything hidden: the
 * popups are scaled to zero, the background is transparent and popOutObject's grandparent is moved
 * off to x 10. ShowFreeSpinPopup fades and scales the popup in or out and moves that grandparent
 * back to the origin or away again. HandleLanguage swaps sprites by locale and fills the counters
 * for whichever of the enter free spin, exit free spin or exit bonus states spinManager reports.
 * PressFreeSpinButton is subscribed to the collect button while the component is enabled and hands
 * over to the base class after its own transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2300PopUp : PopUpManagerV1
    {
        /// <summary>
        /// Cloud groups shown by scale: HandleLanguage sets one to scale one and the other to zero,
        /// depending on entering or leaving free spins.
        /// </summary>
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
        /// <summary>
        /// Sprite faded in when the player continues into free spins and reset to transparent
        /// otherwise.
        /// </summary>
        public GameObject freespinTranstionObj;
        public AudioClip freespinPopUpSfx;



        //For Language
        public GameObject englishObject;
        public GameObject chineseObject;

        public GameObject popUpCollectBtn;

        //For Bonus PopUp
        public GameObject bonusYouWin;
        public GameObject bonusCongratz;

        /// <summary>
        /// Adding the handler here and removing it in OnDisable keeps exactly one subscription per
        /// enable cycle, so the button never fires PressFreeSpinButton twice.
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
        /// Hides everything before base.Awake runs. freeSpinPopUp is dereferenced for its position
        /// before the null check below, so it must be assigned.
        /// </summary>
        protected override void Awake()
        {
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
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
        /// Activates the popup in both cases, so hiding it only shrinks it to zero scale. Showing
        /// stops the background music, plays the popup sound if set, fades the background alpha
        /// from 0 to 0.5 and scales the popup to one, each over 0.5 seconds. Hiding clears the
        /// alpha at once.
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

                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
                LeanTween.scale(freeSpinPopUp, Vector3.one, 0.5f);
            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                LeanTween.scale(freeSpinPopUp, UnityEngine.Vector3.zero, 0.5f);
            }

            SetParentPosition(isShow);
        }

        /// <summary>
        /// Shown puts the popup container at the origin; hidden parks it at x 10, matching the
        /// hidden state set in Awake.
        /// </summary>
        protected void SetParentPosition(bool isShow)
        {
            if (isShow)
            {
                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
            }
        }


        /// <summary>
        /// Enter free spin mode is tested first, so it takes priority if several mode flags are
        /// set. Totals use the format "###,###,###,##0", e.g. 1234567 becomes "1,234,567" and 0
        /// becomes "0".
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

                englishObject.SetActive(false);
                chineseObject.SetActive(true);

                bonusYouWin.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                bonusCongratz.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");

                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");

                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");

                chineseObject.SetActive(false);
                englishObject.SetActive(true);

                bonusYouWin.GetComponent<tk2dSprite>().SetSprite("youwin");
                bonusCongratz.GetComponent<tk2dSprite>().SetSprite("congratulation");
            }

            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;

                // Shifts the win title 0.3 to the left in enter mode, leaving room for the spin
                // count; exit mode sets x back to 0. Both keep the existing z.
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
                youWinGO.transform.localPosition = new Vector3(0, 0.1f, youWinGO.transform.localPosition.z);

                if (freeSpinWinAmount != null)
                {
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            else if (spinManager.exitBonusMode)
            {
                long winAmount = spinManager.slotdata.totalWin;
                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = winAmount.ToString("###,###,###,##0");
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


        /// <summary>
        /// Empty override, so no enter-feature sound is played from here; ShowFreeSpinPopup plays
        /// freespinPopUpSfx instead.
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {
            //do nothing
        }

        /// <summary>
        /// When entering free spins, the background is cleared, the container is parked at x 10,
        /// the transition sprite's alpha is faded from 0 to 1 over 0.5 seconds and popup sounds are
        /// stopped before the base handler runs. In any other state, the transition sprite is only
        /// made transparent before the base handler runs.
        /// </summary>
        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
                if (freespinTranstionObj != null)
                {
                    LeanTween.value(freespinTranstionObj, 0, 1, 0.5f).setOnUpdate((float a) => {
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
                    freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);
                }
                base.PressFreeSpinButton();
            }

        }

        /// <summary>
        /// Coroutine that waits the given seconds of scaled time and then invokes the callback,
        /// which must not be null.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }
    }

}
