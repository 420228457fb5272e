/*
 * Controls the main play panel buttons for this room. Pressing and releasing spin, stop, max bet,
 * auto start, auto stop and the two bet buttons swaps each sprite to a "_down" variant and back.
 * The controller also decides how long the win count-up lasts from the game mode and win size,
 * dims the stop button for a fixed time, slides the auto-spin options open and shut, and fades the
 * win music when a count-up is cancelled or the collected sound plays. Handlers are built as
 * lambdas in OnEnable, kept in fields and removed in OnDisable.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller {
    public class Room4100PlayController : PlayControllerManagerV4 {

        /// <summary>
        /// Shrinks the win text image to zero scale before the base shows or hides the panel, so
        /// the image is not visible when the panel appears.
        /// </summary>
        public override void ShowPanel(bool boolean){
            winTxtImg.transform.localScale = new Vector3 (0, 0, 0);
            base.ShowPanel (boolean);
        }

        /// <summary>
        /// Bet up and down buttons. Their sprites use fixed names with no per-language variant.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Each lambda subscribed in OnEnable is stored here because a lambda written anew in
        /// OnDisable would be a different delegate, and "-=" would leave the original subscription
        /// in place.
        /// </summary>
        private System.Action spinDownHandler, stopDownHandler, maxBetDownHandler, startAutoDownHandler, stopAutoDownHandler, addBetDownHandler, minusBetDownHandler;
        private System.Action spinUpHandler, stopUpHandler, maxBetUpHandler, startAutoUpHandler, stopAutoUpHandler, addBetUpHandler, minusBetUpHandler;

        /// <summary>
        /// Each line stores a lambda in its field and subscribes it in one expression. Down events
        /// call the matching handler with true, and up events call it with false.
        /// </summary>
        protected override void OnEnable () {
            base.OnEnable ();
            startUiButton.OnDown += spinDownHandler = () =>{SpinButtonDown(true);};
            stopUiButton.OnDown += stopDownHandler = () =>{StopButtonDown(true);};
            maxBetUiButton.OnDown += maxBetDownHandler = () =>{MaxBetButtonDown(true);};
            startAutoUiButton.OnDown += startAutoDownHandler = () =>{StartAutoButtonDown(true);};
            stopAutoUiButton.OnDown += stopAutoDownHandler = () =>{StopAutoButtonDown(true);};
            addBetUiButton.OnDown += addBetDownHandler = () =>{ChangeBetButton(true, true);};
            minusBetUiButton.OnDown += minusBetDownHandler = () =>{ChangeBetButton(true, false);};
            startUiButton.OnUp += spinUpHandler = () =>{SpinButtonDown(false);};
            stopUiButton.OnUp += stopUpHandler = () =>{StopButtonDown(false);};
            maxBetUiButton.OnUp += maxBetUpHandler = () =>{MaxBetButtonDown(false);};
            startAutoUiButton.OnUp += startAutoUpHandler = () =>{StartAutoButtonDown(false);};
            stopAutoUiButton.OnUp += stopAutoUpHandler = () =>{StopAutoButtonDown(false);};
            addBetUiButton.OnUp += addBetUpHandler = () =>{ChangeBetButton(false, true);};
            minusBetUiButton.OnUp += minusBetUpHandler = () =>{ChangeBetButton(false, false);};
        }



        /// <summary>
        /// Removes the exact delegates stored in OnEnable. Any button added later needs a field
        /// here and a line in both methods.
        /// </summary>
        protected override void OnDisable () {
            base.OnDisable ();
            startUiButton.OnDown -= spinDownHandler;
            stopUiButton.OnDown -= stopDownHandler;
            maxBetUiButton.OnDown -= maxBetDownHandler;
            startAutoUiButton.OnDown -= startAutoDownHandler;
            stopAutoUiButton.OnDown -= stopAutoDownHandler;
            addBetUiButton.OnDown -= addBetDownHandler;
            minusBetUiButton.OnDown -= minusBetDownHandler;
            startUiButton.OnUp -= spinUpHandler;
            stopUiButton.OnUp -= stopUpHandler;
            maxBetUiButton.OnUp -= maxBetUpHandler;
            startAutoUiButton.OnUp -= startAutoUpHandler;
            stopAutoUiButton.OnUp -= stopAutoUpHandler;
            addBetUiButton.OnUp -= addBetUpHandler;
            minusBetUiButton.OnUp -= minusBetUpHandler;
        }

        /// <summary>
        /// Plays the press effect and the auto-spin sound, moves the options, and then flips
        /// isOptionOpened. When useHolderToMove is false, each option's running tween is cancelled
        /// before a new one starts, so a quick second tap reverses the motion cleanly. Closing
        /// sends every option to y = 0 with easeInBack, and opening stacks the options upward with
        /// easeOutBack.
        /// </summary>
        protected override void ToggleAutoSpinSelection(){
            StartCoroutine (PressEffect (slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX ();
            if (useHolderToMove) {
                if (autoSpinCo == null) {
                    autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
                } else {
                    StopCoroutine (autoSpinCo);
                }
            } else {
                // When opening, option i moves to optionButtonHeight * i + 0.215. For example,
                // with a height of 0.4, options 0, 1 and 2 land at 0.215, 0.615 and 1.015. The
                // separate i == 0 branch gives the same value as the formula.
                float padding = 0.215f;
                float newPositionY = 0f;
                LeanTweenType tweenType;
                // The loop runs over autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions must be at least that long.
                for (int i = 0; i < autoSpinValues.Length; i++) {
                    LeanTween.cancel (autoSpinOptions [i]);
                    if (isOptionOpened) {
                        newPositionY = 0f;
                        tweenType = LeanTweenType.easeInBack;
                    } else {
                        if (i > 0) {
                            newPositionY = optionButtonHeight * i + padding;
                        } else {
                            newPositionY = padding;
                        }
                        tweenType = LeanTweenType.easeOutBack;
                    }
                    Vector3 newPosition = new Vector3 (0f, newPositionY, 0f);
                    LeanTween.moveLocal (autoSpinOptions [i], newPosition, 0.5f).setEase (tweenType);
                }
            }
            // The flag is flipped only after the motion starts, so the branches above read the
            // state from before this tap.
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Fades the win music before the base cancels the coin tween.
        /// </summary>
        protected override void CancelCoinTween(long amount){
            WinBgmGameAudioManager.BgmFadeInOutWith (audioManager, false);
            base.CancelCoinTween (amount);
        }

        /// <summary>
        /// Requires audioManager to be a Room4100AudioManager; otherwise the cast throws
        /// InvalidCastException. The music fade-out starts before the base plays the collected
        /// sound.
        /// </summary>
        protected override void PlayCoinCollectedSfx(){
            ((Room4100AudioManager)audioManager).PlayBGMFadeOut ();
            base.PlayCoinCollectedSfx ();
        }

        /// <summary>
        /// In free mode, initial-free mode, with pending free spins or with auto spin available,
        /// the count-up lasts 2 seconds. Otherwise the time grows with the win: above 0 up to 100
        /// gives 0.5 s, up to 500 gives 1 s, up to 1000 gives 2 s, up to 5000 gives 4 s, up to
        /// 50000 gives 7 s and up to 100000 gives 10 s. A win of 3000, for example, counts up for 4
        /// seconds. Anything else, including a win of 0 or below, reaches the last branch and gets
        /// 15 s.
        /// </summary>
        public override float CoinLoopTime(){
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable()) {
                return 2.0f;
            } else {
                if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100) {
                    return 0.5f;
                } else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500) {
                    return 1f;
                } else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000) {
                    return 2f;
                } else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000) {
                    return 4f;
                } else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000) {
                    return 7f;
                } else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000) {
                    return 10f;
                } else {
                    return 15f;
                }
            }
        }

        /// <summary>
        /// A coroutine that tints the stop button and its text to half brightness, waits five
        /// seconds of scaled time and then restores white. It has to be started with
        /// StartCoroutine, and stopping it early leaves the dim tint in place.
        /// </summary>
        public override IEnumerator TempPressEffect(){
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            yield return new WaitForSeconds (5.0f);
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// Sets the pressed or normal look for the spin button (entry 2) and its text (entry 8)
        /// from the current language's array. Locales other than EN and CN change nothing.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [2]+"_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [8]+"_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [8]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [2]+"_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [8]+"_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [8]);
                }
            }
        }

        /// <summary>
        /// Works the same way as SpinButtonDown for the stop button (entry 3) and its text (entry
        /// 9).
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [3]+"_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [9]+"_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [9]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [3]+"_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [9]+"_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [9]);
                }
            }
        }

        /// <summary>
        /// Changes only the max-bet button (entry 1), which has no separate text sprite.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [1]+"_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [1]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [1]+"_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [1]);
                }
            }
        }

        /// <summary>
        /// Changes the auto-start button, using entry 0.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [0]+"_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [0]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [0]+"_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [0]);
                }
            }
        }

        /// <summary>
        /// Changes the auto-stop button, using entry 7.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [7]+"_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangEN [7]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [7]+"_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite (spinPanelLangCN [7]);
                }
            }
        }

        /// <summary>
        /// addBet selects the plus or the minus button, and pressDown selects the "_down" variant.
        /// The names are the same in every language.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if(addBet)
            {
                if (pressDown)
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite ("totalbet+_down");
                }
                else
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite ("totalbet+");
                }
            }
            else
            {
                if (pressDown)
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite ("totalbet-_down");
                }
                else
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite ("totalbet-");
                }
            }
        }
    }
}
