/*
 * Builds and drives a slot room's free-spin popup. Awake parks the popup hidden: background alpha
 * 0, panel scale 0, and the panel's grandparent moved to x = 10. ShowFreeSpinPopup then either
 * reveals that panel for the exit case, or, on entry, plays a transition that shows shuffled
 * symbol icons and calls PressFreeSpinButton after a delay. HandleLanguage and ChangeLanguage read
 * the locale and the enter/exit flags on spinManager to choose sprites, texts and which language
 * objects are active. The collect button's click handler is added while the component is enabled
 * and removed when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3400PopUp : PopUpManagerV1
    {
        /// <summary>
        /// Cloud sets for the enter and exit layouts; HandleLanguage shows one by scaling it to one
        /// and the other to zero.
        /// </summary>
        public GameObject cloudListEnter, cloudListExit;

        public GameObject popUpBackground;
        public GameObject popOutObject;
        public GameObject youWinGO, freeSpinGO, congratzGO;

        public tk2dTextMesh freeSpinWinAmount;
        public tk2dTextMesh titleFreeSpinNumber;
        public EasyFontTextMesh titleFreeSpinCount;

        /// <summary>
        /// Seconds from the start of the entry transition until it is hidden and the free-spin
        /// button is pressed automatically.
        /// </summary>
        public float delayHideFreeSpinPopUp = 4.5f;
        public AudioClip freespinPopUpSfx;

        public GameObject englishObject;
        public GameObject chineseObject;

        public GameObject popUpCollectBtn;

        [Serializable]
        public class LanguageGameObject
        {
            public GameObject englishGO;
            public GameObject chineseGO;
        }

        [Space(10)]
        public LanguageGameObject[] languageGameObject;

        public GameObject freespinTransition;
        public tk2dTextMesh[] freespinWonObj;
        public GameObject[] freespinRandomObj;
        public GameObject freespinResultObj;

        //Animation
        public List<Sprite> iconSmybolSprite;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable adds the handler again, so the matching removal in OnDisable keeps one
            // click from calling PressFreeSpinButton more than once.
            if (popUpCollectBtn != null)
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (popUpCollectBtn != null)
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
        }

        protected override void Awake()
        {
            // These hidden starting values are set before base.Awake runs, and the hide branch of
            // ShowFreeSpinPopup restores them. Code that reveals the panel assumes it starts at
            // scale zero and x = 10.
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;
            // Moves the panel's grandparent off to x = 10 and keeps its z, so depth ordering is
            // unchanged while it is parked.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, popOutObject.transform.parent.parent.localPosition.z);
            base.Awake();
        }


        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            // Remove bonus popup to avoid any error
            if (bonusPopUp != null)
            {
                // Collapses and deactivates any bonus popup, so only the free-spin popup is on
                // screen.
                bonusPopUp.transform.localScale = Vector3.zero;
                bonusPopUp.SetActive(false);
            }

            // The popup is activated at scale zero. Each branch below then decides what actually
            // becomes visible.
            freeSpinPopUp.transform.localScale = Vector3.zero;
            freeSpinPopUp.SetActive(true);

            if (isShow)
            {
                if (exitMode == true)
                {
                    audioMixerManager.StopAudioSourceBGM();

                    if (freespinPopUpSfx != null)
                    {
                        audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
                    }

                    // Tweens a value from 0 to 0.5 over half a second and writes it as the
                    // background alpha, so the backdrop fades in to half opacity.
                    LeanTween.value(
                        popUpBackground,
                        0f,
                        0.5f,
                        0.5f).setOnUpdate((float t) =>
                        {
                            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                        });

                    // Both branches scale the panel to one over 0.5 s and put its grandparent back
                    // at x = 0, undoing the offset set in Awake.
                    if (spinManager.enterFreeSpinMode)
                    {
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
                    freespinTransition.SetActive(true);
                    Room3400AudioManager.GetInstance<Room3400AudioManager>().PlayMultiSfx(Room3400AudioManager.GetInstance<Room3400AudioManager>().freespinTrans, audioMixerManager.asMultiSource, true);
                    // The random-spin sound is scheduled 2.5 s after the transition sound starts,
                    // and the call is tied to this GameObject.
                    LeanTween.delayedCall(this.gameObject, 2.5f, () => Room3400AudioManager.GetInstance<Room3400AudioManager>().PlaySfx(Room3400AudioManager.GetInstance<Room3400AudioManager>().freespinRandomSpin));

                    // The result starts at -1 and is set below only for a type code above 100.
                    int freeSpinResult = -1;
                    int freeSpinToDisplay = ((Room3400SpinManager)spinManager).FreeSpinType();

                    // Codes above 200 map to index code − 201 (for example, 203 gives 2). Codes
                    // 101–200 map to code − 101 + 4 (for example, 101 gives 4 and 103 gives 6).
                    // Codes of 100 or less leave -1, and the result image keeps its current
                    // sprite.
                    if (freeSpinResult == -1 && freeSpinToDisplay > 200)
                    {
                        freeSpinResult = freeSpinToDisplay - 201;
                    }
                    else if (freeSpinResult == -1 && freeSpinToDisplay > 100)
                    {
                        freeSpinResult = freeSpinToDisplay - 101 + 4;
                    }

                    if (freeSpinResult != -1)
                    {
                        // The index selects from the unshuffled iconSmybolSprite list, so the
                        // result image does not depend on the shuffle below.
                        freespinResultObj.GetComponent<Image>().sprite = iconSmybolSprite[freeSpinResult];
                    }

                    // The shuffle works on a copy, which leaves the order of iconSmybolSprite
                    // unchanged for later result lookups.
                    List<Sprite> list = new List<Sprite>(iconSmybolSprite);

                    for (int i = 0; i < list.Count; i++)
                    {
                        Sprite temp = list[i];
                        // Random.Range with int arguments excludes its upper bound, so randomIndex
                        // falls in [i, Count − 1]. This is a Fisher–Yates shuffle, and
                        // freespinRandomObj must have at least as many entries as there are
                        // sprites.
                        int randomIndex = UnityEngine.Random.Range(i, list.Count);
                        list[i] = list[randomIndex];
                        list[randomIndex] = temp;
                        freespinRandomObj[i].GetComponent<Image>().sprite = list[i];
                    }

                    // The last random slot is then overwritten with the first shuffled sprite, so
                    // that slot repeats the image at slot 0.
                    freespinRandomObj[freespinRandomObj.Length - 1].GetComponent<Image>().sprite = list[0];

                    // With the default 4.5 s, the transition is hidden and the free-spin button is
                    // pressed about 2 s after the random-spin sound starts, without any player
                    // input.
                    LeanTween.delayedCall(this.gameObject, delayHideFreeSpinPopUp, () =>
                    {
                        freespinTransition.SetActive(false);
                        PressFreeSpinButton();

                    });
                }
            }
            else
            {
                // Stopping the multi-source is gated on the same clip check that started playback
                // in the exit branch.
                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.StopMultiSourceSfx();
                }

                // Restores the same hidden state that Awake sets up, so the next show animates
                // from scale zero again.
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, popOutObject.transform.parent.parent.localPosition.z);
            }
        }

        protected override void HandleLanguage(LanguageData data)
        {
            // Only CN selects the _CN sprite names. Every other locale code falls through to the
            // English sprites.
            if (data.localeCode == LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
            

            // Only one of the three layouts is filled in, checked in order: entering free spins,
            // then exiting free spins, then exiting bonus. If none of these flags is set, only the
            // continue titles are updated.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;

                youWinGO.transform.localPosition = new Vector3(-0.304f, 0, youWinGO.transform.localPosition.z);
                if (titleFreeSpinNumber != null)
                {
                    // The same remaining free-spin count is written here and into both
                    // freespinWonObj meshes. freespinWonObj must have at least two elements, or
                    // indexing it throws.
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (titleFreeSpinCount != null)
                {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }

                if (freespinWonObj[0] != null)
                {
                    freespinWonObj[0].text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (freespinWonObj[1] != null)
                {
                    freespinWonObj[1].text = spinManager.slotdata.FreeSpinRemains.ToString();
                }
            }
            else if (spinManager.exitFreeSpinMode)
            {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3(0, 0.02f, youWinGO.transform.localPosition.z);
                if (freeSpinWinAmount != null)
                {
                    // The custom format adds group separators, so 1234567 shows as 1,234,567. The
                    // trailing 0 makes zero display as "0" instead of an empty string.
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
            }
            else if (spinManager.exitBonusMode)
            {
                // On bonus exit, the displayed amount is the slot's totalWin, not the free-spin
                // total used above.
                long winAmount = spinManager.slotdata.totalWin;

                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = winAmount.ToString("###,###,###,##0");
                }
            }

            // The continue titles are set on every call, whatever the mode, and null entries are
            // skipped.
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
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }

        /// <summary>
        /// Both branches defer to the base behaviour. The transition in ShowFreeSpinPopup also
        /// calls this method when its delay ends.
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

        //Callback
        IEnumerator delayfunc(float time, Action oncomplete)
        {
            yield return new WaitForSeconds(time);

            oncomplete();
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // The base class updates its language state first, then the per-locale objects here
            // are switched.
            base.ChangeLanguage(data);

            if (languageGameObject != null)
            {
                foreach (LanguageGameObject item in languageGameObject)
                {
                    // Locales other than EN and CN leave both objects of each pair as they were.
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            item.chineseGO.SetActive(false);
                            item.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            item.englishGO.SetActive(false);
                            item.chineseGO.SetActive(true);
                            break;
                    }
                }
            }

            // The single English and Chinese objects follow the same rule: one is shown for EN or
            // CN, and nothing changes for any other locale.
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
