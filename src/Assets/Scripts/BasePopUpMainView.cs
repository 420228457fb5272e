/*
 * Runs the popup and transition sequences for entering and leaving a slot game's free-spin and
 * bonus features. Coroutines step through optional stages: a start delay, a transition object, a
 * selection popup, and an enter or exit popup. When a stage's object is unassigned, the flow skips
 * ahead to the controller call that switches mode. Buttons wired in OnEnable close each popup; the
 * close handlers play a "Hide" animation, wait a set time through delayIE, then deactivate the
 * popup and call the controller. Sound goes through the BaseSoundMainView singleton, and the
 * controller is looked up in Start, so no sequence may run before Start.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Fenrivia.Slot
{
    public class BasePopUpMainView : MonoBehaviour
    {
        /// <summary>
        /// Every sequence ends in a call on this reference, so if the scene holds no BaseController
        /// those calls throw a NullReferenceException.
        /// </summary>
        private BaseController controller;

        /// <summary>
        /// Seconds StartFreeSpinIE waits before showing anything.
        /// </summary>
        public float fs_enter_startDelay;

        [Header("PreFreeSpin Transition")]
        public GameObject fs_preEnterTransition_object;

        public float fs_preEnterTransition_playTime;
        public float fs_preEnterTransition_waitTime;
        /// <summary>
        /// When true, the pre-enter transition stays visible under the selection and enter popups
        /// and is only hidden in ExitFreeSpin's delayed callback.
        /// </summary>
        public bool fs_preEnterTransitionActiveAfterPopUp;

        [Header("PreFreeSpin Game")]
        public GameObject fs_selectionPopup;

        public GameObject[] fs_selectionExitBtn;

        /// <summary>
        /// Decides when the selection popup closes. False hides it as soon as ExitSelection or
        /// RestoreFreeSpin runs; true keeps it open until ExitEnterFreeSpin's delayed callback.
        /// </summary>
        public bool isCloseAfterEnterPopUp;

        [Header("EnterFreeSpin PopUp")]
        public GameObject fs_enterPopup;
        public GameObject[] fs_enterPopupExitBtn;
        public GameObject[] fs_freeSpinTotalNum;
        public GameObject[] fs_multiplyNum;
        /// <summary>
        /// Seconds between starting the enter popup's "Hide" animation and deactivating it and
        /// calling EnterFreeSpinMode.
        /// </summary>
        public float fs_enterClosePopup_playTime;

        [Header("ExitFreeSpin Transition")]
        public GameObject fs_postEnterTransition_object;

        public float fs_postEnterTransition_playTime;
        public float fs_postEnterTransition_waitTime;

        [Header("ExitFreeSpin PopUp")]
        public float fs_exit_startDelay;

        public GameObject fs_exitPopup;
        public GameObject[] fs_totalWinNum;
        public GameObject[] fs_featureWinNum;
        public GameObject[] fs_gameWinNum;
        public GameObject[] fs_exitPopupExitBtn;

        public float fs_exitClosePopup_playTime;

        private IEnumerator startFreeSpinIE;
        private IEnumerator startBonusIE;

        private int freeSpinNum;
        private int freeSpinMultiply;

        [Header("Bonus Section")]
        public float bn_enter_startdelay;

        [Header("Bonus Enter Transition")]
        public GameObject bn_preentertransition_object;

        public float bn_preentertransition_playtime;
        public float bn_preentertransition_waittime;

        [Header("Bonus Enter Popup")]
        public GameObject bn_enterpopup;

        public GameObject[] bn_enterPopupExitBtn;
        public float bn_enterpopup_playtime;
        public float bn_enterpopup_waittime;

        [Header("Bonus Game")]
        public GameObject bn_game;

        [Header("Bonus Exit Popup")]
        public GameObject bn_postentertransition_object;

        public float bn_postentertransition_playtime;
        public float bn_postentertransition_waittime;

        [Header("Bonus Exit Popup")]
        public float bn_exit_startdelay;

        public GameObject bn_exitpopup;
        public GameObject[] bn_exitPopupExitBtn;
        public GameObject[] bn_totalAmont;
        public float bn_exitpopup_playtime;
        public float bn_exitpopup_waittime;

        public virtual void Start()
        {
            // FindObjectOfType returns the first active BaseController it finds, or null when
            // there is none.
            controller = FindObjectOfType<BaseController>();
        }

        /// <summary>
        /// Start Free Spin with delay , BGM and SFX.
        /// </summary>
        public void StartFreeSpin()
        {
            // Each call starts a new, independent coroutine, so two calls run two overlapping
            // entry sequences.
            startFreeSpinIE = StartFreeSpinIE();
            StartCoroutine(startFreeSpinIE);
        }

        private IEnumerator StartFreeSpinIE()
        {
            yield return new WaitForSeconds(fs_enter_startDelay);

            //Start Play Transition
            if (fs_preEnterTransition_object != null)
            {
                // The transition sound starts before the transition object is shown.
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.preFSTransitionClip, false,true);
                fs_preEnterTransition_object.SetActive(true);
                // Timing example: with a start delay of 0.5, play time 2 and wait time 1, the next
                // stage appears 3.5 seconds after StartFreeSpin.
                yield return new WaitForSeconds(fs_preEnterTransition_playTime);
                if (!fs_preEnterTransitionActiveAfterPopUp)
                {
                    fs_preEnterTransition_object.SetActive(false);
                }

                yield return new WaitForSeconds(fs_preEnterTransition_waitTime);
            }

            //Go Next Section ####
            if (fs_selectionPopup != null)
            {
                // The selection popup takes priority over the enter popup; the enter popup then
                // opens later from ExitSelection or RestoreFreeSpin. Background music switches to
                // track index 2 and is enabled for this stage.
                fs_selectionPopup.SetActive(true);
                BaseSoundMainView.instance.SwitchBGM(2);
                BaseSoundMainView.instance.EnableBGM(true);
            }
            else if (fs_enterPopup != null)
            {
                // Background music is muted while the enter popup's own clip plays. The exit
                // buttons are shown so the player can close the popup through ExitEnterFreeSpin.
                BaseSoundMainView.instance.EnableBGM(false);

                //Start FreeSpinGame PopUp
                fs_enterPopup.SetActive(true);
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.enterFreeSpinClip,BaseSoundMainView.instance.isLoopEnterFreeSpin,true);
                EnableButtonArray(fs_enterPopupExitBtn, true);
            }
            else
            {
                // With neither popup assigned, free-spin mode starts straight after the
                // transition.
                controller.EnterFreeSpinMode();
            }
        }

        public void StartExitFreeSpin()
        {
            StartCoroutine(StartExitFreeSpinIE());
        }

        /// <summary>
        /// The exit sequence runs without an initial delay. An assigned transition is shown for its
        /// play time, hidden, and then followed by its wait time.
        /// </summary>
        private IEnumerator StartExitFreeSpinIE()
        {
            //Start Play Transition
            if (fs_postEnterTransition_object != null)
            {
                fs_postEnterTransition_object.SetActive(true);
                yield return new WaitForSeconds(fs_postEnterTransition_playTime);
                fs_postEnterTransition_object.SetActive(false);
                yield return new WaitForSeconds(fs_postEnterTransition_waitTime);
            }

            if (fs_exitPopup != null)
            {
                BaseSoundMainView.instance.EnableBGM(false);
                fs_exitPopup.SetActive(true);
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.exitFreeSpinClip,BaseSoundMainView.instance.isLoopExitFreeSpin,true);
            }
            else
            {
                // With no exit popup, the game returns to normal mode right after the transition.
                controller.ChangeFreeSpinToNormal();
            }
        }

        /// <summary>
        /// Listeners are added on every enable and removed in OnDisable. Without that pairing, a
        /// disable/enable cycle would register each handler twice and a click would run it twice.
        /// Array elements are not null-checked here, so every slot must be assigned.
        /// </summary>
        protected void OnEnable()
        {
            //Set Button ExitSelection
            for (int i = 0; i < fs_selectionExitBtn.Length; i++)
            {
                // A button object without a Button component is skipped.
                if (fs_selectionExitBtn[i].GetComponent<Button>() != null)
                    fs_selectionExitBtn[i].GetComponent<Button>().onClick.AddListener(() => ExitSelection());
            }

            //Set Button EnterFreeSpin
            for (int i = 0; i < fs_enterPopupExitBtn.Length; i++)
            {
                if (fs_enterPopupExitBtn[i].GetComponent<Button>() != null)
                    fs_enterPopupExitBtn[i].GetComponent<Button>().onClick.AddListener(() => ExitEnterFreeSpin());
            }

            //Set Button ExitFreeSpin
            for (int i = 0; i < fs_exitPopupExitBtn.Length; i++)
            {
                if (fs_exitPopupExitBtn[i].GetComponent<Button>() != null)
                    fs_exitPopupExitBtn[i].GetComponent<Button>().onClick.AddListener(() => ExitFreeSpin());
            }

            //Set BN_Button EnterBonus
            for (int i = 0; i < bn_enterPopupExitBtn.Length; i++)
            {
                if (bn_enterPopupExitBtn[i].GetComponent<Button>() != null)
                    bn_enterPopupExitBtn[i].GetComponent<Button>().onClick.AddListener(() => ExitEnterBonus());
            }

            //Set BN_Button ExitBonus
            for (int i = 0; i < bn_exitPopupExitBtn.Length; i++)
            {
                if (bn_exitPopupExitBtn[i].GetComponent<Button>() != null)
                    bn_exitPopupExitBtn[i].GetComponent<Button>().onClick.AddListener(() => ExitBonus());
            }
        }

        /// <summary>
        /// RemoveAllListeners clears every listener added at runtime on these buttons, including
        /// any added by other code, but not listeners set in the inspector.
        /// </summary>
        protected void OnDisable()
        {
            //Clear Button ExitSelection
            for (int i = 0; i < fs_selectionExitBtn.Length; i++)
            {
                if (fs_selectionExitBtn[i]!= null && fs_selectionExitBtn[i].GetComponent<Button>() != null)
                    fs_selectionExitBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            //Clear Button EnterFreeSpin
            for (int i = 0; i < fs_enterPopupExitBtn.Length; i++)
            {
                if (fs_enterPopupExitBtn[i]!= null && fs_enterPopupExitBtn[i].GetComponent<Button>() != null)
                    fs_enterPopupExitBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            //Clear Button ExitFreeSpin
            for (int i = 0; i < fs_exitPopupExitBtn.Length; i++)
            {
                if (fs_exitPopupExitBtn[i]!= null && fs_exitPopupExitBtn[i].GetComponent<Button>() != null)
                    fs_exitPopupExitBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            //Clear BN_Button EnterBonus
            for (int i = 0; i < bn_enterPopupExitBtn.Length; i++)
            {
                if (bn_enterPopupExitBtn[i]!= null && bn_enterPopupExitBtn[i].GetComponent<Button>() != null)
                    bn_enterPopupExitBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            //Clear BN_Button ExitBonus
            for (int i = 0; i < bn_exitPopupExitBtn.Length; i++)
            {
                if (bn_exitPopupExitBtn[i]!= null && bn_exitPopupExitBtn[i].GetComponent<Button>() != null)
                    bn_exitPopupExitBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Sets each element active or inactive; both the array and its elements must be non-null.
        /// </summary>
        private void EnableButtonArray(GameObject[] obj, bool isActive = true)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                obj[i].SetActive(isActive);
            }
        }

        private void PlayButtonClick()
        {
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonClickClip);
        }

        /// <summary>
        /// Exits the Selection.
        /// </summary>
        public void ExitSelection()
        {
            // Bound to the selection buttons. It hides the selection popup now unless
            // isCloseAfterEnterPopUp is set, then opens the enter popup. If fs_enterPopup is null,
            // nothing further happens and EnterFreeSpinMode is not called from here.
            PlayButtonClick();
            if (fs_selectionPopup != null && !isCloseAfterEnterPopUp)
            {
                fs_selectionPopup.SetActive(false);
            }

            if (fs_enterPopup != null)
            {
                BaseSoundMainView.instance.EnableBGM(false);
                fs_enterPopup.SetActive(true);
                EnableButtonArray(fs_enterPopupExitBtn);
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.enterFreeSpinClip,BaseSoundMainView.instance.isLoopEnterFreeSpin,true);
            }
        }

        /// <summary>
        /// Same steps as ExitSelection, plus an automatic close of the enter popup when it has no
        /// exit buttons.
        /// </summary>
        public void RestoreFreeSpin()
        {
            PlayButtonClick();
            if (fs_selectionPopup != null && !isCloseAfterEnterPopUp)
            {
                fs_selectionPopup.SetActive(false);
            }

            if (fs_enterPopup != null)
            {
                BaseSoundMainView.instance.EnableBGM(false);
                fs_enterPopup.SetActive(true);
                EnableButtonArray(fs_enterPopupExitBtn);
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.enterFreeSpinClip,BaseSoundMainView.instance.isLoopEnterFreeSpin,true);
                // With an empty button array nothing could close the popup, so ExitEnterFreeSpin
                // runs on its own after 1 second.
                if (fs_enterPopupExitBtn.Length == 0)
                    StartCoroutine(delayIE(1, () => ExitEnterFreeSpin()));
            }
        }

        public void ExitEnterFreeSpin()
        {
            PlayButtonClick();
            // GetComponentInChildren searches the popup itself and then its children; the
            // Animator's controller must contain a state named "Hide".
            if (fs_enterPopup != null && fs_enterPopup.GetComponentInChildren<Animator>() != null)
            {
                fs_enterPopup.GetComponentInChildren<Animator>().Play("Hide");
            }

            // The deferred steps let the "Hide" animation play for fs_enterClosePopup_playTime
            // seconds before the popup is deactivated.
            StartCoroutine(delayIE(fs_enterClosePopup_playTime, () =>
            {
                if (fs_enterPopup != null)
                {
                    fs_enterPopup.SetActive(false);
                    // Repeats the popup-effect call for the enter clip with false as its last
                    // argument, the counterpart of the true used when the popup opened.
                    BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.enterFreeSpinClip,BaseSoundMainView.instance.isLoopEnterFreeSpin,false);
                    EnableButtonArray(fs_enterPopupExitBtn, false);
                }

                //Close Selection PopUp with configuration
                if (fs_selectionPopup != null && isCloseAfterEnterPopUp)
                    fs_selectionPopup.SetActive(false);

                //start Free Spin Main Session
                controller.EnterFreeSpinMode();
            }));
        }

        public void ExitFreeSpin()
        {
            PlayButtonClick();
            // fs_exitPopup is dereferenced here before the null check inside the callback, so it
            // must be assigned whenever this handler can be clicked.
            if (fs_exitPopup.GetComponentInChildren<Animator>() != null)
            {
                fs_exitPopup.GetComponentInChildren<Animator>().Play("Hide");
            }

            StartCoroutine(delayIE(fs_exitClosePopup_playTime, new System.Action(() =>
            {
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.exitFreeSpinClip,BaseSoundMainView.instance.isLoopExitFreeSpin,false);
                if (fs_exitPopup != null)
                {
                    fs_exitPopup.SetActive(false);
                }

                // Hides the pre-enter transition that was left visible since entry when
                // fs_preEnterTransitionActiveAfterPopUp is set.
                if (fs_preEnterTransitionActiveAfterPopUp)
                {
                    if (fs_preEnterTransition_object != null)
                    {
                        fs_preEnterTransition_object.SetActive(false);
                    }
                }

                controller.ChangeFreeSpinToNormal();
            })));
        }

        /// <summary>
        /// Zero means "leave the text unchanged", so a value of 0 is never written. Example: num 10
        /// and multi 3 set the texts to "10" and "x3". Passing true to GetComponentInChildren also
        /// finds inactive children, so the texts can be filled while the popup is hidden.
        /// </summary>
        public void UpdateEnterFreeSpinNumber(int num = 0, int multi = 0)
        {
            if (num != 0)
            {
                for (int i = 0; i < fs_freeSpinTotalNum.Length; i++)
                {
                    fs_freeSpinTotalNum[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text =
                        num.ToString();
                }
            }

            if (multi != 0)
            {
                for (int i = 0; i < fs_multiplyNum.Length; i++)
                {
                    fs_multiplyNum[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = "x" +
                        multi.ToString();
                }
            }
        }


        /// <summary>
        /// Every call logs the three values as a warning before writing them.
        /// </summary>
        public void UpdateExitFreeSpinNumber(double gameWin = 0, double featureWin = 0, double totalWin = 0)
        {
            Debug.LogWarning(gameWin + " / " + featureWin + " / "+ totalWin);
            for (int i = 0; i < fs_gameWinNum.Length; i++)
            {
                // The format rounds to whole numbers and groups thousands: 1234567.8 becomes
                // "1,234,568" and 0 becomes "0". The separator follows the current culture.
                fs_gameWinNum[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = gameWin.ToString("###,###,###,##0");
            }
            for (int i = 0; i < fs_featureWinNum.Length; i++)
            {
                fs_featureWinNum[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = featureWin.ToString("###,###,###,##0");
            }

            for (int i = 0; i < fs_totalWinNum.Length; i++)
            {
                fs_totalWinNum[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = totalWin.ToString("###,###,###,##0");
            }
        }

        public void StartBonus()
        {
            startBonusIE = StartBonusIE();
            StartCoroutine(startBonusIE);
        }

        /// <summary>
        /// The bonus sequence has no selection stage. It plays the same pre-free-spin transition
        /// clip as a custom sound effect and always hides the transition afterwards.
        /// </summary>
        private IEnumerator StartBonusIE()
        {
            yield return new WaitForSeconds(bn_enter_startdelay);

            //Start Play Transition
            if (bn_preentertransition_object != null)
            {
                BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.preFSTransitionClip);
                bn_preentertransition_object.SetActive(true);
                yield return new WaitForSeconds(bn_preentertransition_playtime);
                bn_preentertransition_object.SetActive(false);
                yield return new WaitForSeconds(bn_preentertransition_waittime);
            }

            if (bn_enterpopup != null)
            {
                bn_enterpopup.SetActive(true);
            }
            else
            {
                controller.EnterBonusMode();
            }

            // The enter buttons are enabled even when there is no enter popup and the controller
            // has already entered bonus mode.
            EnableButtonArray(bn_enterPopupExitBtn);
        }

        public void ExitEnterBonus()
        {
            Debug.Log("Exit Enter Bonus ");
            // Hiding the buttons first stops a second click from starting another delayed
            // EnterBonusMode call. bn_enterpopup must be assigned because it is used before the
            // callback's null check.
            EnableButtonArray(bn_enterPopupExitBtn, false);
            //Run Close PopUp
            if (bn_enterpopup.GetComponentInChildren<Animator>() != null)
            {
                bn_enterpopup.GetComponentInChildren<Animator>().Play("Hide");
            }

            StartCoroutine(delayIE(bn_enterpopup_playtime, () =>
            {
                if (bn_enterpopup != null)
                {
                    bn_enterpopup.SetActive(false);
                }

                //start Bonus Main Session
                controller.EnterBonusMode();
            }));
        }

        /// <summary>
        /// Shows the bonus game object; ResetAllBonus hides it again. Neither method is called from
        /// within this class.
        /// </summary>
        public void EnableBonusGame()
        {
            bn_game.SetActive(true);
        }

        /// <summary>
        /// Virtual so subclasses can change the exit flow. The total is written before the
        /// transition, so the exit popup already shows it when it appears.
        /// </summary>
        public virtual void StartExitBonus(int _total)
        {
            //Disable Bonus PopUp Buttons
            EnableButtonArray(bn_enterPopupExitBtn, false);
            SetTotalBonusAmount(_total);
            StartCoroutine(StartExitBonusIE());
        }

        private IEnumerator StartExitBonusIE()
        {
            //Start Play Transition
            if (bn_postentertransition_object != null)
            {
                bn_postentertransition_object.SetActive(true);
                yield return new WaitForSeconds(bn_postentertransition_playtime);
                bn_postentertransition_object.SetActive(false);
                yield return new WaitForSeconds(bn_postentertransition_waittime);
            }

            //Start Bonus Game ExitPopup
            if (bn_exitpopup != null)
            {
                bn_exitpopup.SetActive(true);
                // Reuses the free-spin exit clip and its loop flag for the bonus exit popup.
                BaseSoundMainView.instance.PlayPopUpEffect(BaseSoundMainView.instance.exitFreeSpinClip,BaseSoundMainView.instance.isLoopExitFreeSpin,true);
            }
            else
            {
                controller.ChangeBonusToNormal();
            }
        }

        /// <summary>
        /// The integer is written without digit grouping, unlike the free-spin win values.
        /// </summary>
        public void SetTotalBonusAmount(int total)
        {
            for (int i = 0; i < bn_totalAmont.Length; i++)
            {
                bn_totalAmont[i].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = total.ToString();
            }
        }

        public void ExitBonus()
        {
            // Unlike the free-spin close handlers, this one plays no click sound and leaves its
            // buttons active.
            if (bn_exitpopup.GetComponentInChildren<Animator>() != null)
            {
                bn_exitpopup.GetComponentInChildren<Animator>().Play("Hide");
            }

            StartCoroutine(delayIE(bn_exitpopup_playtime, () =>
            {
                if (bn_exitpopup != null)
                {
                    bn_exitpopup.SetActive(false);
                }

                controller.ChangeBonusToNormal();
            }));
        }

        public void ResetAllBonus()
        {
            bn_game.SetActive(false);
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the callback never fires.
        /// A null onComplete simply ends the coroutine. Deactivating this GameObject stops its
        /// coroutines, so pending close callbacks, and their controller calls, would be dropped.
        /// </summary>
        private IEnumerator delayIE(float delayTime, Action onComplete)
        {
            yield return new WaitForSeconds(delayTime);
            onComplete?.Invoke();
        }
    }
}
