/*
 * Shows and hides this room's free-spin and bonus pop-ups. It also sets their sprites and counters
 * for the current language and feature state. Awake puts every pop-up in its hidden state
 * (transparent background, zero scale) before the base class starts. The Show methods fade the
 * shared background sprite and scale the pop-out objects in or out. HandleLanguage reads
 * spinManager's enter, exit and bonus flags to decide which clouds, offsets and totals to display.
 * When free spins are being entered, PressFreeSpinButton plays a flower effect and waits 2.5 s
 * before running the base button handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1600PopUp : PopUpManagerV1 {

        /// <summary>
        /// The enter and exit cloud groups are toggled by scale (one or zero), not by deactivation,
        /// in HandleLanguage.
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

        [Header("Bonus Pop Up")]
        public GameObject bonusPopOutObject;
        public GameObject flowerParticle;
        public AudioClip flowerSFX;

        protected override void Awake()
        {
            // The hidden state is set before base.Awake runs, so the pop-ups start invisible:
            // background alpha 0 and pop-out scale zero.
            freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;

            if (bonusPopOutObject != null)
            {
                bonusPopOutObject.transform.localScale = Vector3.zero;
            }

            base.Awake();
        }

        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            // Showing stops the background music, fades the background alpha from 0 to 0.5 over
            // 0.5 s and grows the pop-out to full size. Hiding resets both at once, with no tween.
            if (isShow)
            {
                audioMixerManager.StopAudioSourceBGM();
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f)
                .setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });

                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
            }
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f)
                .setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.one, 0.5f);
                }
            }
            else
            {
                // Hiding fades the background from alpha 1 to 0 over 0.3 s, shrinks the bonus
                // pop-out and shows the play controls again.
                LeanTween.value(popUpBackground, 1f, 0f, 0.3f)
                .setOnUpdate((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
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
            // CN uses the "_CN" variant of each sprite name, and every other locale uses the plain
            // name.
            if (data.localeCode == LocaleCode.CN)
            {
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

            // Only the first flag that is true is handled, checked in this order: entering free
            // spins, exiting free spins, exiting bonus. When entering, the "you win" sprite is
            // shifted to x = -0.355; when exiting, it is centred at x = 0.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale =  Vector3.one;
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
                youWinGO.transform.localPosition = new Vector3(0, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);
                if (freeSpinWinAmount != null)
                {
                    // The format puts in group separators and always shows at least one digit,
                    // e.g. 1234567 becomes "1,234,567" and 0 becomes "0".
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }

            else if (spinManager.exitBonusMode)
            {
                var totalWin = spinManager.slotdata.totalWin;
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

        /// <summary>
        /// This override has an empty body, so no enter-features sound plays from this method in
        /// this room.
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {
        }

        public override void PressFreeSpinButton()
        {
            // When entering free spins, the pop-up is hidden at once and the flower particle and
            // sound play. The base handling runs only after the 2.5 s delay. flowerParticle has no
            // null check, so it must be assigned.
            if (spinManager.enterFreeSpinMode)
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                flowerParticle.SetActive(true);
                if (flowerSFX != null)
                {
                    audioMixerManager.PlaySfx(flowerSFX);
                }
                StartCoroutine(delayfunc(() => {
                    base.PressFreeSpinButton();
                }));
            }
            else
            {
                flowerParticle.SetActive(false);
                base.PressFreeSpinButton();
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so the callback fires after 2.5 s only if the
        /// coroutine is not stopped first, for example by deactivating the GameObject.
        /// </summary>
        IEnumerator delayfunc(System.Action oncomplete) {
            yield return new WaitForSeconds(2.5f);
            oncomplete();
        }
    }
}
