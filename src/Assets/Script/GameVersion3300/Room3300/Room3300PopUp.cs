/*
 * Drives this room's free-spin popups on top of the shared popup manager. Entering free spins
 * starts a timed coroutine: it shows the popup, plays the transition, turns on symbol locking and
 * finally calls PressFreeSpinButton itself. Exiting shows the total free-spin win and plays the
 * same panel sounds. The collect button's click is tied to PressFreeSpinButton while the component
 * is enabled. Bonus popups and HandleLanguage do nothing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using System;
using ValbeTia.SlotMachine.Sound;
using UnityEngine.SceneManagement;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3300PopUp : PopUpManagerV1
    {
        [Header("Room 3300")]
        public GameObject featurePopUpHolder;
        public GameObject enterFreeSpinObject;
        public GameObject exitFreeSpinObject;
        [Space(10)]
        public tk2dTextMesh totalFreeSpinNumber;
        public tk2dTextMesh freeSpinWinAmountNumber;
        public AudioClip freespinPopUpSfx;

        public GameObject popUpCollectBtn;
        public GameObject freeSpinTransition;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (popUpCollectBtn != null)
            {
                // Subscribed on enable and removed on disable, so a disable and re-enable never
                // leaves two handlers attached.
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
            // Resets the holder position and hides all popups before base setup, so they start
            // hidden whatever state the scene saved.
            featurePopUpHolder.transform.localPosition = Vector3.zero;
            enterFreeSpinObject.SetActive(false);
            exitFreeSpinObject.SetActive(false);
            freeSpinTransition.SetActive(false);
            base.Awake();
        }

        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0.0F, bool exitMode = false)
        {
            if (isShow)
            {
                if (exitMode)
                {
                    // Formats with group separators, for example 1234567 gives "1,234,567" and 0
                    // gives "0".
                    freeSpinWinAmountNumber.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");

                    // Turning the object off and on again restarts its Animator from the default
                    // state, so the popup replays even if it is already showing.
                    exitFreeSpinObject.SetActive(false);
                    exitFreeSpinObject.SetActive(true);
                    PlayPopUpSound();

                    return;
                }
                StartCoroutine(EnterFreeSpinEnumerator());
            }
            else
            {                
                // Hide is only played if the exit popup is showing, and the object is turned off
                // three seconds later so the animation can finish.
                if(exitFreeSpinObject.activeSelf)
                {
                    exitFreeSpinObject.GetComponent<Animator>().Play("Hide");
                    CommonFunction.DelayCall(this, 3, delegate
                    {
                        exitFreeSpinObject.SetActive(false);
                    });
                }
            }
        }

        void PlayPopUpSound()
        {
            // Needs the room's own audio manager for the panel clips; the panel-down sound follows
            // the panel-up sound after 2.2 seconds.
            audioMixerManager.PlaySfx((audioMixerManager as Room3300AudioManager).freespinPanelUpSfx);
            CommonFunction.DelayCall(this, 2.2f, delegate
            {
                audioMixerManager.PlaySfx((audioMixerManager as Room3300AudioManager).freespinPanelDownSfx);
            });
        }

        IEnumerator EnterFreeSpinEnumerator()
        {
            if (freespinPopUpSfx != null)
            {
                audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
            }
            // The popup shows the free spins remaining when it opens.
            totalFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();

            freeSpinTransition.SetActive(false);
            enterFreeSpinObject.SetActive(false);
            enterFreeSpinObject.SetActive(true);
            PlayPopUpSound();
            // Timeline from the start: popup at 0 s, transition at 3 s, lock symbols at 6.5 s,
            // popup and transition hidden at about 7.17 s, and PressFreeSpinButton at about 7.67
            // s.
            yield return new WaitForSeconds(3);
            freeSpinTransition.SetActive(true);

            audioMixerManager.PlaySfx(audioMixerManager.clip.FreeSpinTransitionSfx);
            yield return new WaitForSeconds(3.5f);

            
            //Handle Freespin lock symbol!
            FindObjectOfType<Room3300SpinManager>().ToggleLockSymbol(true);

            yield return new WaitForSeconds(0.6666667f);
            enterFreeSpinObject.SetActive(false);
            freeSpinTransition.SetActive(false);
            yield return new WaitForSeconds(0.5f);

            // Free spins start without a click, because the coroutine calls the same handler the
            // collect button uses.
            PressFreeSpinButton();
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0.0F, bool exitMode = false)
        {
            //Empty
        }

        protected override void HandleLanguage(LanguageData data)
        {
            //Empty
        }

        protected override void PlayEnterFeaturesSFX()
        {
            // Plays the enter-features clip through the shared audio manager, rather than the
            // panel sounds used by the popups.
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }

        public override void PressFreeSpinButton()
        {
            base.PressFreeSpinButton();
        }

        IEnumerator delayfunc (float time, Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }

        public override void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    // Sets the collect button sprite by name for each locale; other locales keep
                    // the current sprite.
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
                    break;

                case LocaleCode.CN:
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                    break;
            }
            return;
        }
    }
} 
