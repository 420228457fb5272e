/*
 * Drives the popups and transitions shown when a slot game enters or leaves free spins or a bonus
 * round. PlayFreeSpinPopup, PlayFreeSpinSelection and PlayBonusPopup set the matching enter or
 * exit flags on SpinManager. Each then runs a coroutine that fills a text field, waits, shows an
 * optional transition and then a popup. Every button under this object is wired to
 * OnClickNextButton, which reads those same flags to pick a closing coroutine; that coroutine
 * hides the popup, plays any post transition and hands control to SpinManager or the bonus
 * manager. An unassigned object skips its step, and a missing popup calls OnClickNextButton
 * directly so the flow goes on without a click.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class PopUpManagerV2 : PopUpManager 
    {
        /// <summary>
        /// Raised for each popup step. eventMode carries a SlotGameMode value and eventType names
        /// the step. isPlay is true when the step starts and false once its play time has been
        /// scheduled to pass.
        /// </summary>
        public delegate void PopupEventDelegate(int eventMode, PopupEvent eventType, bool isPlay);
        public static event PopupEventDelegate OnPopupEvent;
        #region FreeSpinPopup
        /// <summary>
        /// Inspector timings are in seconds. Each *_playTime is how long an object stays active
        /// before it is switched off. Each *_waitTime is how long the sequence waits before its
        /// next step. The two are independent, so a wait shorter than the play time lets the next
        /// step overlap the previous one.
        /// </summary>
        public float fs_enter_startDelay;
        public GameObject fs_preEnterTransition_object;
        public float fs_preEnterTransition_playTime, fs_preEnterTransition_waitTime;
        public GameObject fs_selectionPopup;
        public float fs_selectionPopup_playTime, fs_selectionPopup_waitTime;
        /// <summary>
        /// When true, the enter free spin sound loops until StopAudioSourceSFX runs in the enter
        /// click coroutine.
        /// </summary>
        public bool isLoopEnterFS = false;
        public GameObject fs_enterPopup; //Should be base popup using Spine.Animator to play animation.
        public float fs_enterPopup_playTime, fs_enterPopup_waitTime;
        public GameObject fs_postEnterTransition_object;
        public float fs_postEnterTransition_playTime, fs_postEnterTransition_waitTime;
        public float fs_exit_startDelay;
        public GameObject fs_exitPopup; //Should be base popup using Spine.Animator to play animation.
        public float fs_exitPopup_playTime, fs_exitPopup_waitTime;
        /// <summary>
        /// Shown instead of fs_exitPopup when the free spin total win is zero.
        /// </summary>
        public GameObject fs_noWinPopup_object;
        public GameObject fs_ExitTransition_object;
        public float fs_ExitTransition_playTime, fs_ExitTransition_waitTime;

        //Bonus
        public float bn_enter_startDelay;
        public GameObject bn_preEnterTransition_object;
        public float bn_preEnterTransition_playTime, bn_preEnterTransition_waitTime;
        public GameObject bn_enterPopup; //Should be base popup using Spine.Animator to play animation.
        public float bn_enterPopup_playTime, bn_enterPopup_waitTime;
        public bool isLoopEnterBonus = false;
        public GameObject bn_postEnterTransition_object;
        public float bn_postEnterTransition_playTime, bn_postEnterTransition_waitTime;
        public float bn_exit_startDelay;
        public GameObject bn_exitPopup; //Should be base popup using Spine.Animator to play animation.
        public float bn_exitPopup_playTime, bn_exitPopup_waitTime;
        public bool isLoopExitBonus;
        /// <summary>
        /// When true, the bonus exit amount counts up from zero to the total win over five seconds
        /// instead of being set at once.
        /// </summary>
        public bool isTweenBonusAmount = false;
        #endregion
        /// <summary>
        /// Holds every tk2d and uGUI button under this object, found in Awake. All of them advance
        /// the popup flow through OnClickNextButton.
        /// </summary>
        protected tk2dUIItem[] tk2dButton;
        protected Button[] uiButton;
        public GameObject fs_enterTextObject;
        public GameObject fs_exitTextObject;
        public GameObject bn_enterTextObject;
        public GameObject bn_exitTextObject;
        /// <summary>
        /// These wrappers are created in Awake even when the text object is unassigned, so the
        /// sequences test textComponent rather than the wrapper for null.
        /// </summary>
        protected TextRenderer fs_enterText;
        protected TextRenderer fs_exitText;
        protected TextRenderer bn_enterText;
        protected TextRenderer bn_exitText;

        protected SpinManager spinManager;
        protected SM_BaseBonusManager bonusManager;
        protected GameAudioManager audioManager;
        public bool lastPropertyChecker;
        /// <summary>
        /// Set while the exit free spin click coroutine runs, so a second click cannot run the exit
        /// twice. Cleared when that coroutine ends and in OnDisable.
        /// </summary>
        private bool isExitingFreeSpin;
       
        /// <summary>
        /// Buttons are collected with includeInactive true because they sit under popups that are
        /// hidden just below. OnEnable, which runs after Awake, subscribes through these arrays.
        /// Every popup and transition object is then switched off with its transform reset, so each
        /// sequence starts from the same pose.
        /// </summary>
        protected virtual void Awake()
        {
            gameObject.SetActive(true);
            gameObject.transform.localPosition = new Vector3(0, 0, 0);

            tk2dButton = gameObject.GetComponentsInChildren<tk2dUIItem>(true);
           uiButton= gameObject.GetComponentsInChildren<Button>(true);
            ResetPopupObject(fs_preEnterTransition_object);
            ResetPopupObject(fs_enterPopup);
            ResetPopupObject(fs_selectionPopup);
            ResetPopupObject(fs_postEnterTransition_object);
            ResetPopupObject(fs_ExitTransition_object);
            ResetPopupObject(fs_noWinPopup_object);
            ResetPopupObject(fs_exitPopup);
            ResetPopupObject(bn_preEnterTransition_object);
            ResetPopupObject(bn_enterPopup);
            ResetPopupObject(bn_postEnterTransition_object);
            ResetPopupObject(bn_exitPopup);

            fs_enterText = CreateTextRenderer(fs_enterTextObject);
            fs_exitText = CreateTextRenderer(fs_exitTextObject);
            bn_enterText = CreateTextRenderer(bn_enterTextObject);
            bn_exitText = CreateTextRenderer(bn_exitTextObject);
        }

        /// <summary>
        /// The scene managers are looked up here, and every popup sequence and OnClickNextButton
        /// uses them, so none of those may run before Start.
        /// </summary>
        protected virtual void Start()
        {
            spinManager = FindObjectOfType<SpinManager>();
            bonusManager = FindObjectOfType<SM_BaseBonusManager>();
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        /// <summary>
        /// Casts the base class singleton, so the registered instance must be a PopUpManagerV2 or
        /// the cast throws.
        /// </summary>
        public static new PopUpManagerV2 GetInstance()
        {
            return (PopUpManagerV2)instance;
        }

        /// <summary>
        /// Subscribes every collected button to OnClickNextButton. OnDisable removes the same
        /// handlers, so repeated enable cycles do not stack subscriptions.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            foreach (tk2dUIItem button in tk2dButton)
            {
                button.OnClick += OnClickNextButton;
            }

            foreach(Button button in uiButton)
            {
                button.onClick.AddListener(OnClickNextButton);
            }
        }

        /// <summary>
        /// Clearing isExitingFreeSpin here matters because a coroutine halted by deactivating the
        /// object would otherwise leave the guard set and block the next exit.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            isExitingFreeSpin = false;

            foreach (tk2dUIItem button in tk2dButton)
            {
                button.OnClick -= OnClickNextButton;
            }

            foreach (Button button in uiButton)
            {
                button.onClick.RemoveListener(OnClickNextButton);
            }
        }

        /// <summary>
        /// Always returns a wrapper, and binds it to a text component only when target is assigned.
        /// </summary>
        protected TextRenderer CreateTextRenderer(GameObject target)
        {
            TextRenderer result = new TextRenderer();
            if (target != null)
            {
                result.SetTextComponent(target);
            }
            return result;
        }

        /// <summary>
        /// Tolerates null. Otherwise it hides go and puts it back at the parent's origin with unit
        /// scale and no rotation.
        /// </summary>
        protected void ResetPopupObject(GameObject go)
        {
            if (go != null)
            {
                go.SetActive(false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Wrapper Methode for Enter and exit free spin popups.
        /// </summary>
        virtual public void PlayFreeSpinPopup(bool exitMode = false)
        {
            StartCoroutine(PlayFreeSpinEnumerator(exitMode));
        }

        /// <summary>
        /// Wrapper for Free Spins selections
        /// </summary>
        public virtual void PlayFreeSpinSelection()
        {
            // Runs the enter path with isSelection true, so fs_selectionPopup is shown instead of
            // fs_enterPopup.
            StartCoroutine(PlayFreeSpinEnumerator(false, true));
        }

        /// <summary>
        /// Coroutine to call the freespins selection, and player manual selects, and Free Spins transitions.
        /// </summary>
        protected virtual IEnumerator PlayFreeSpinEnumerator(bool exitMode = false, bool isSelection = false)
        {
            // OnClickNextButton reads these flags later to choose the closing coroutine. Setting
            // both here leaves only one free spin direction active.
            spinManager.enterFreeSpinMode = !exitMode;
            spinManager.exitFreeSpinMode = exitMode;

            if (exitMode)
            {
                if (fs_ExitTransition_object != null)
                {
                    ShowFreeSpinExitTrasition(); ;
                    // Waits the transition's wait time, not its play time, before the exit amount
                    // is written and the exit delay starts.
                    yield return new WaitForSeconds(fs_ExitTransition_waitTime);
                }

                if (fs_exitText.textComponent != null)
                {
                    // The format groups thousands and keeps at least one digit: 1234567 becomes
                    // "1,234,567" and 0 becomes "0".
                    fs_exitText.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }

                yield return new WaitForSeconds(fs_exit_startDelay);

                // Either exit popup being assigned is enough, because ShowExitFreeSpinPopup
                // chooses between them by the total win. With neither assigned, OnClickNextButton
                // runs the exit click path at once, since exitFreeSpinMode is set.
                if (fs_exitPopup != null || fs_noWinPopup_object)
                {
                    ShowExitFreeSpinPopup();
                }
                else
                {
                    OnClickNextButton();
                }
            }
            else
            {
                if (fs_enterText.textComponent != null)
                {
                    fs_enterText.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                yield return new WaitForSeconds(fs_enter_startDelay);

                // Vibration and hiding the top bar popups happen after the start delay, just
                // before the first visual step.
                Handheld.Vibrate();
                SM_TopUIBarManager.Instance.HideAllPopUp(); //VERY IMPORTANT:. Need to hode all pop ups.

                if (fs_preEnterTransition_object != null)
                {
                    ShowFreeSpinPreEnterTrasition();
                    yield return new WaitForSeconds(fs_preEnterTransition_waitTime);
                }

                // The selection popup is used only on the selection path and the enter popup only
                // on the normal path. If the one needed is unassigned, OnClickNextButton goes
                // straight to the enter click coroutine, because enterFreeSpinMode is true.
                if (isSelection && fs_selectionPopup != null)
                {
                    ShowFreeSpinSelectionPopup();
                }
                else if (!isSelection && fs_enterPopup != null)
                {
                    ShowEnterFreeSpinPopup();
                }
                else
                {
                    OnClickNextButton();
                }
            }
        }
        #region BonusPopup

        virtual public void PlayBonusPopup(bool exitMode = false)
        {
            StartCoroutine(PlayBonusEnumerator(exitMode));
        }

        /// <summary>
        /// Coroutine call to play popup either entering bonus mode or leaving bonus mode. But PLEASE follow the patter. Ebnter bonus(startdelay, transition, then pop up). Leaving Bonus mode.. Showing Popup.. then closing it.
        /// </summary>
        protected virtual IEnumerator PlayBonusEnumerator(bool exitMode = false)
        {
            // As with the free spin flags, these decide the branch OnClickNextButton takes later.
            spinManager.enterBonusMode = !exitMode;
            spinManager.exitBonusMode = exitMode;
           
            if (exitMode)
            {
                if (bn_exitText.textComponent != null)
                {
                    Debug.Log("isTweenAmount:" + isTweenBonusAmount);
                    if (isTweenBonusAmount)
                    {
                        audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                        // LeanTween drives x from 0 to 1 over five seconds, and the label shows
                        // totalWin scaled by x; with a total win of 2000, x = 0.25 shows "500".
                        // The coin sound started above stops when the tween completes, and
                        // OnClickNextButton also stops it if the player clicks first.
                        LeanTween.value(this.gameObject, 0.0f, 1.0f, 5.0f).setOnUpdate((float x) => {
                            double finalMoney = spinManager.slotdata.totalWin * x;
                            bn_exitText.text = finalMoney.ToString("###,###,###,##0");
                        }).setOnComplete(() => {
                             if (audioManager.asCoinSfx != null)
                                {
                                    audioManager.StopCoinSourceSfx();
                                }
                        });

                    }
                    else {
                        bn_exitText.text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
                    }
                }

                // When the count-up is used, it keeps running through this delay and after the
                // popup appears.
                yield return new WaitForSeconds(bn_exit_startDelay);

                if (bn_exitPopup != null)
                {
                    ShowExitBonusPopup();
                }
                else
                {
                    OnClickNextButton();
                }
            }
            else
            {
                if (bn_enterText.textComponent != null)
                {
                    bn_enterText.text = " ";	// To prevent from replacement of previous popup's text.
                }

                yield return new WaitForSeconds(bn_enter_startDelay);

                Handheld.Vibrate();
                SM_TopUIBarManager.Instance.HideAllPopUp();

                if (bn_preEnterTransition_object != null)
                {
                    ShowBonusPreEnterTrasition();
                    yield return new WaitForSeconds(bn_preEnterTransition_waitTime);
                }

                // Without an enter popup, OnClickNextButton moves on at once. It reacts to
                // enterBonusMode only when neither free spin flag is set.
                if (bn_enterPopup != null)
                {
                    ShowEnterBonusPopup();
                   
                }
                else
                {
                    OnClickNextButton();
                }
            }
        }
        #endregion

        /// <summary>
        /// Schedules target to be switched off after waitTime through CommonFunction.DelayCall,
        /// bound to this component.
        /// </summary>
        void DelayDeactive(float waitTime, GameObject target)
        {
            CommonFunction.DelayCall(this, waitTime, () => target.SetActive(false));
        }
        /// <summary>
        /// Every transition follows the same pattern. It raises the start event, activates the
        /// object and plays its sound, then schedules both the deactivation and the end event with
        /// the same play time, so listeners get the end event as the object goes away.
        /// </summary>
        protected virtual void ShowFreeSpinPreEnterTrasition()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.PreEnterTransition, true, 0f);
            fs_preEnterTransition_object.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.FreeSpinTransitionSfx);

            DelayDeactive(fs_preEnterTransition_playTime, fs_preEnterTransition_object);
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.PreEnterTransition, false, fs_preEnterTransition_playTime);
        }
        protected virtual void ShowFreeSpinPostEnterTrasition()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.PostEnterTransition, true, 0f);
            fs_postEnterTransition_object.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.FreeSpinTransitionSfx);
            DelayDeactive(fs_postEnterTransition_playTime, fs_postEnterTransition_object);
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.PostEnterTransition, false, fs_postEnterTransition_playTime);
        }

        protected virtual void ShowFreeSpinExitTrasition()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ExitTransition, true, 0f);
            fs_ExitTransition_object.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.FreeSpinExitTransitionSfx);
            DelayDeactive(fs_ExitTransition_playTime, fs_ExitTransition_object);
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ExitTransition, false, fs_ExitTransition_playTime);
        }

        /// <summary>
        /// Shared by the enter and selection popups, and loops when isLoopEnterFS is set.
        /// </summary>
        protected virtual void PlayEnterFreeSpinSfx()
        {
            audioManager.PlaySfx(audioManager.clip.enterFreeSpinSfx,null, isLoopEnterFS);
        }

        protected virtual void ShowEnterFreeSpinPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ShowEnterPopup, true, 0f);
            fs_enterPopup.SetActive(true);
            PlayEnterFreeSpinSfx();
        }

        /// <summary>
        /// Only schedules the deactivation; the calling coroutine waits fs_enterPopup_waitTime on
        /// its own before the next step.
        /// </summary>
        protected virtual void HideEnterFreeSpinPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideEnterPopup, true, 0f);
            DelayDeactive(fs_enterPopup_playTime, fs_enterPopup);
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideEnterPopup, false, fs_enterPopup_playTime);
        }

        /// <summary>
        /// Raises the same ShowEnterPopup event as the enter popup, so listeners receive identical
        /// events for both.
        /// </summary>
        protected virtual void ShowFreeSpinSelectionPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ShowEnterPopup, true, 0f);
            fs_selectionPopup.SetActive(true);
            PlayEnterFreeSpinSfx();
        }

        protected virtual void HideFreeSpinSelectionPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideEnterPopup, true, 0f);
            DelayDeactive(fs_selectionPopup_playTime, fs_selectionPopup);
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideEnterPopup, false, fs_selectionPopup_playTime);
        }

        /// <summary>
        /// A zero total win picks the no-win popup when one is assigned, and otherwise fs_exitPopup
        /// is shown. If neither applies, the flow continues without a click and no exit sound
        /// plays, though the start event has already been raised.
        /// </summary>
        protected virtual void ShowExitFreeSpinPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ShowExitPopup, true, 0f);
            if (fs_noWinPopup_object !=  null && spinManager.slotdata.freeSpinsTotalCoinsWin == 0)
            {
                fs_noWinPopup_object.SetActive(true);
            }
            else if (fs_exitPopup != null)
            {
                fs_exitPopup.SetActive(true);
            }
            else
            {
                OnClickNextButton();
                return;
            }
            audioManager.ExitFreeSpinSfx();
        }

        /// <summary>
        /// Shows the no-win popup without checking the win amount, so fs_noWinPopup_object must be
        /// assigned.
        /// </summary>
        protected virtual void ShowExitFreeSpinNoWinPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.ShowExitPopup, true, 0f);
            fs_noWinPopup_object.SetActive(true);
            audioManager.ExitFreeSpinSfx();
        }

        /// <summary>
        /// Uses the wait time, not fs_exitPopup_playTime, for both the deactivation and the end
        /// event. It also schedules the no-win popup off, since either popup may be the one
        /// showing.
        /// </summary>
        protected virtual void HideExitFreeSpinPopup()
        {
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideExitPopup, true, 0f);
            DelayDeactive(fs_exitPopup_waitTime, fs_exitPopup);
            if (fs_noWinPopup_object != null)
            {
                DelayDeactive(fs_exitPopup_waitTime, fs_noWinPopup_object);
            }
            FirePopupEvent(SlotGameMode.FreeSpin, PopupEvent.HideExitPopup, false, fs_exitPopup_waitTime);
        }
        #region Bonus
        protected virtual void ShowBonusPreEnterTrasition()
        {
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.PreEnterTransition, true, 0f);
            bn_preEnterTransition_object.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.bonusTransitionSfx);
            DelayDeactive(bn_preEnterTransition_playTime, bn_preEnterTransition_object);
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.PreEnterTransition, false, bn_preEnterTransition_playTime);
        }

        protected virtual void ShowBonusPostEnterTrasition()
        {
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.PostEnterTransition, true, 0f);
            bn_postEnterTransition_object.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.bonusTransitionSfx);
            DelayDeactive(bn_postEnterTransition_playTime, bn_postEnterTransition_object);
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.PostEnterTransition, false, bn_postEnterTransition_playTime);
        }

        /// <summary>
        /// The enter bonus sound loops when isLoopEnterBonus is set.
        /// </summary>
        protected virtual void ShowEnterBonusPopup()
        {
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.ShowEnterPopup, true, 0f);
            bn_enterPopup.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.enterBonusSfx,null, isLoopEnterBonus);
        }

        protected virtual void HideEnterBonusPopup()
        {
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.HideEnterPopup, true, 0f);
            DelayDeactive(bn_enterPopup_playTime, bn_enterPopup);
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.HideEnterPopup, false, bn_enterPopup_playTime);
        }

        /// <summary>
        /// bn_exitPopup must be assigned here; PlayBonusEnumerator checks this before calling.
        /// </summary>
        protected virtual void ShowExitBonusPopup()
        {

            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.ShowExitPopup, true, 0f);
            bn_exitPopup.SetActive(true);
            audioManager.PlaySfx(audioManager.clip.exitBonusSfx,null, isLoopExitBonus);
        
        }

        protected virtual void HideExitBonusPopup()
        {
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.HideExitPopup, true, 0f);
            DelayDeactive(bn_exitPopup_playTime, bn_exitPopup);
            FirePopupEvent(SlotGameMode.Bonus, PopupEvent.HideExitPopup, false, bn_exitPopup_playTime);

        }
        #endregion
        /// <summary>
        /// The callback is scheduled through CommonFunction.DelayCall with the given delay. The
        /// subscriber check happens when the callback runs, so handlers added in the meantime are
        /// still called.
        /// </summary>
        private void FirePopupEvent(int eventMode,PopupEvent eventType,bool isPlay, float delay = 0f)
        {
            CommonFunction.DelayCall(this, delay, () =>
            {
                if (OnPopupEvent != null)
                {
                    OnPopupEvent(eventMode, eventType, isPlay);
                }
            });
        }

        /// <summary>
        /// The coin sound from the bonus count-up stops on any click. Free spin flags are checked
        /// before bonus flags and the first set flag wins, so one click starts at most one closing
        /// coroutine. With no flag set, nothing else happens.
        /// </summary>
        public void OnClickNextButton()
        {
            if (audioManager.asCoinSfx != null)
            {
                audioManager.StopCoinSourceSfx();
            }
            if (spinManager.enterFreeSpinMode)
            {
                    StartCoroutine(OnClickEnterFreeSpinEnumerator());
                    return;
            }
           
             if (spinManager.exitFreeSpinMode)
            {
                    StartCoroutine(OnClickExitFreeSpinEnumerator());
                    return;
            }
            
            if (spinManager.enterBonusMode)
            {
              
                StartCoroutine(OnClickEnterBonusEnumerator());
                return;
            }
            if (spinManager.exitBonusMode){
                    StartCoroutine(OnClickExitBonusEnumerator());
            }
        }

        /// <summary>
        /// Hides whichever of the enter and selection popups is active, and goes straight to the
        /// post transition if neither is. Entry sounds, looping or not, are stopped only after the
        /// transitions. spinManager.EnterFreeSpinMode runs last.
        /// </summary>
        protected virtual IEnumerator OnClickEnterFreeSpinEnumerator()
        {
            if (fs_enterPopup != null && fs_enterPopup.activeSelf)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                HideEnterFreeSpinPopup();
                yield return new WaitForSeconds(fs_enterPopup_waitTime);
            }
            else if (fs_selectionPopup != null && fs_selectionPopup.activeSelf)
            {
                HideFreeSpinSelectionPopup();
                yield return new WaitForSeconds(fs_selectionPopup_waitTime);
            }

            if (fs_postEnterTransition_object != null)
            {
                ShowFreeSpinPostEnterTrasition();
                yield return new WaitForSeconds(fs_postEnterTransition_waitTime);
            }

            audioManager.StopAudioSourceSFX();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            

            spinManager.EnterFreeSpinMode();
        }
        /// <summary>
        /// The guard stops repeated clicks from running the exit twice while this coroutine waits.
        /// The exit flag is cleared only at the end, after SpinManager has left free spin mode and
        /// the top bar has been refreshed.
        /// </summary>
        protected virtual IEnumerator OnClickExitFreeSpinEnumerator()
        {
            if (isExitingFreeSpin)
            {
                yield break;
            }
            isExitingFreeSpin = true;
            // Only fs_exitPopup decides whether to hide and wait here; HideExitFreeSpinPopup also
            // schedules the no-win popup off.
            if (fs_exitPopup != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                HideExitFreeSpinPopup();
                yield return new WaitForSeconds(fs_exitPopup_waitTime);
            }
            audioManager.StopAudioSourceSFX();
            audioManager.StopAudioSourceBGM();
            spinManager.ExitFreeSpinMode();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            SM_TopUIBarManager.Instance.TopInfoIntegration(null);
            spinManager.exitFreeSpinMode = false;
            isExitingFreeSpin = false;
        }
        /// <summary>
        /// The bonus round starts as a coroutine on this component, after the popup and post
        /// transition have had their wait times.
        /// </summary>
        protected virtual IEnumerator OnClickEnterBonusEnumerator()
        {
            if (bn_enterPopup != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                HideEnterBonusPopup();
                yield return new WaitForSeconds(bn_enterPopup_waitTime);
            }
            if (bn_postEnterTransition_object != null)
            {
                ShowBonusPostEnterTrasition();
                yield return new WaitForSeconds(bn_postEnterTransition_waitTime);
            }
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            StartCoroutine(bonusManager.EnterBonusMode());
        }
        #region Bonus

        /// <summary>
        /// Audio and the bonus manager are shut down before exitBonusMode is cleared.
        /// </summary>
        protected virtual IEnumerator OnClickExitBonusEnumerator()
        {
            if (bn_exitPopup != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                HideExitBonusPopup();
                yield return new WaitForSeconds(bn_exitPopup_waitTime);
            }
            audioManager.StopAudioSourceSFX();
            audioManager.StopAudioSourceBGM();
            bonusManager.ExitBonusMode();

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            spinManager.exitBonusMode = false;
            SM_TopUIBarManager.Instance.TopInfoIntegration(null);
            if (!spinManager.inChecking) // the bonus manager's ExitBonusMode may have started it
                StartCoroutine(spinManager.CheckNextMove());
        }
        #endregion
    }
}
