/*
 * Shows and hides the room's free-spin and bonus pop-ups over a semi-transparent backdrop, and
 * parks their shared holder off to the side while they are hidden. Awake hides everything before
 * the base class starts. ShowFreeSpinPopup and ShowBonusPopup first collapse the other pop-up,
 * then tween the backdrop alpha and the pop-up scale, and move the holder through
 * SetParentPosition. HandleLanguage swaps sprite frames between Chinese and default variants, then
 * fills counts and win amounts according to whichever mode flag on spinManager is set. The collect
 * button routes to PressFreeSpinButton only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2100PopUp : PopUpManagerV1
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
        public GameObject englishObject;
        public GameObject chineseObject;
        public GameObject popUpCollectBtn;
        public GameObject bonusYouWin;
        public GameObject bonusCongratz;



        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribing here and unsubscribing in OnDisable keep exactly one handler attached
            // across enable cycles; both steps are skipped when popUpCollectBtn is unassigned.
            if (popUpCollectBtn != null) popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            if (popUpCollectBtn != null) popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
        }

        protected override void Awake()
        {
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            // The holder is popOutObject's grandparent; x = 10 puts it out of view until
            // SetParentPosition(true) returns it to the origin.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
            if (freeSpinPopUp != null) freeSpinPopUp.transform.localScale = Vector3.zero;
            if (bonusPopUp != null) bonusPopUp.transform.localScale = Vector3.zero;
            // The base Awake runs last, so it already sees the hidden starting state.
            base.Awake();
        }

        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            // Collapsing and deactivating the bonus pop-up ensures the two pop-ups are never
            // visible together.
            if (bonusPopUp != null)
            {
                bonusPopUp.transform.localScale = Vector3.zero;
                bonusPopUp.SetActive(false);
            }
            // The pop-up is activated even on the hide path, so the scale-down tween runs on an
            // active object.
            freeSpinPopUp.SetActive(true);
            if (isShow)
            {
                audioMixerManager.StopAudioSourceBGM();
                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource, false);
                }
                // The backdrop fades from alpha 0 to 0.5 over 0.5 s, so it ends half-transparent
                // rather than opaque.
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                LeanTween.scale(freeSpinPopUp, Vector3.one, 0.5f);
            }
            else
            {
                // Hiding clears the backdrop instantly instead of fading it.
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                LeanTween.scale(freeSpinPopUp, Vector3.zero, 0.5f);
            }
            // The holder moves at once rather than after the tween, so on hide it jumps to x = 10
            // while the pop-up is still shrinking.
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
        /// Mirrors ShowFreeSpinPopup for the bonus pop-up, except that hiding fades the backdrop
        /// and calls SM_PlayControllerManager.Show(true).
        /// </summary>
        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (freeSpinPopUp != null)
            {
                freeSpinPopUp.transform.localScale = Vector3.zero;
                freeSpinPopUp.SetActive(false);
            }
            bonusPopUp.SetActive(true);
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                LeanTween.scale(bonusPopUp, Vector3.one, 0.5f);
            }
            else
            {
                // Hiding fades the backdrop alpha from 1 down to 0 over 0.3 s.
                LeanTween.value(popUpBackground, 1f, 0f, 0.3f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
                });
                LeanTween.scale(bonusPopUp, Vector3.zero, 0.5f);
                SM_PlayControllerManager.Show(true);
            }
            SetParentPosition(isShow);
        }
        protected override void HandleLanguage(LanguageData data)
        {
            // The CN locale selects frames with a "_CN" suffix; every other locale uses the plain
            // frame names and shows englishObject instead of chineseObject.
            if(data.localeCode == LocaleCode.CN)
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
            // Only the first mode flag that is true is handled, checked in this order: entering
            // free spins, exiting free spins, exiting the bonus.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                // The "you win" title sits 0.42 units further left in enter mode than in exit
                // mode, on the same y and keeping its current z.
                youWinGO.transform.localPosition = new Vector3(-0.42f, -0.19f, youWinGO.transform.localPosition.z);
                if (titleFreeSpinNumber != null) titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                if (titleFreeSpinCount != null) titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
            }
            else if (spinManager.exitFreeSpinMode)
            {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(0f, -0.19f, youWinGO.transform.localPosition.z);
                // This format inserts thousands separators and keeps a single digit for zero, for
                // example 1234567 becomes "1,234,567" and 0 becomes "0".
                if (freeSpinWinAmount != null) freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
            else if (spinManager.exitBonusMode)
            {
                long bonusamount = spinManager.slotdata.totalWin;
                if(textBonus!= null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = bonusamount.ToString("###,###,###,##0");
                }
            }
            // Null entries in titleContinue are skipped, so partially assigned arrays are
            // tolerated.
            for (int i = 0; i < titleContinue.Length; i++)
            {
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        /// <summary>
        /// Replaces the base enter-feature sound with the clip's enterFreeSpinSfx.
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, false);
        }

        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                // When entering free spins, the backdrop is cleared and the holder is parked
                // before the base handler runs, so the pop-up disappears immediately.
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
                if (freespinTranstionObj != null)
                {
                    // The transition sprite's alpha tweens from 0 to 1 over 0.5 s to cover the
                    // switch into free spins.
                    LeanTween.value(freespinTranstionObj, 0f, 1f, 0.5f).setOnUpdate((float a) =>
                    {
                        freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, a);
                    });
                }
                // Stopping the sound effects first cuts off the pop-up sound before the base press
                // logic continues.
                audioMixerManager.StopAudioSourceSFX();
                base.PressFreeSpinButton();
            }
            else
            {
                // Outside enter mode, the transition sprite is made fully transparent at once
                // before the base handler runs.
                if (freespinTranstionObj != null) freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 0f);
                base.PressFreeSpinButton();
            }
        }

        /// <summary>
        /// A coroutine that waits the given seconds of scaled game time and then invokes
        /// oncomplete; it only runs when started with StartCoroutine.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }
    }
}
