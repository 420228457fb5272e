/*
 * Drives a slot machine's control panel. It swaps button sprites between their normal and pressed
 * states, animates the auto-spin option list, and picks how long the coin count-up runs for a win.
 * OnEnable wires each tk2d button's down and up events to lambdas that call the matching
 * *ButtonDown method with true or false, and OnDisable removes those same delegates. The press
 * methods read currentLanguage and the spinPanelLangEN or spinPanelLangCN sprite-name arrays to
 * pick the art. CoinLoopTime reads the spin manager's mode and slot data on every call, so its
 * answer follows the current spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine.Controller
{
    public class PlayControllerManagerV5 : PlayControllerManagerV4
    {
        [Header("Line Win Loop Time")]
        [SerializeField] private float freeSpinLoopTime = 2f;
        /// <summary>
        /// Count-up durations in seconds, keyed by total win bracket. CoinLoopTime returns exactly
        /// one of these, or freeSpinLoopTime during free or auto play. Each bracket's upper bound
        /// is inclusive.
        /// </summary>
        [SerializeField] private float LoopTime_0_100 = 0.5f;
        [SerializeField] private float LoopTime_101_500 = 1f;
        [SerializeField] private float LoopTime_501_1000 = 2f;
        [SerializeField] private float LoopTime_1001_5000 = 4f;
        [SerializeField] private float LoopTime_5001_50000 = 7f;
        [SerializeField] private float LoopTime_50000_100000 = 10f;
        [SerializeField] private float LoopTime_100001 = 15f;
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Handlers are kept in fields because every lambda expression creates a new delegate.
        /// OnDisable can only unsubscribe by passing back the same instance that OnEnable added.
        /// </summary>
        private System.Action spinDownHandler, stopDownHandler, maxBetDownHandler, startAutoDownHandler, stopAutoDownHandler, addBetDownHandler, minusBetDownHandler;
        private System.Action spinUpHandler, stopUpHandler, maxBetUpHandler, startAutoUpHandler, stopAutoUpHandler, addBetUpHandler, minusBetUpHandler;

        public override void ShowPanel(bool boolean)
        {
            // Zero scale collapses the win text image before the base panel logic runs, whatever
            // value boolean has.
            winTxtImg.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowPanel(boolean);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each line stores the new lambda in its field and subscribes it in one expression.
            // Re-enabling overwrites the fields with fresh delegates, which works because
            // OnDisable has already removed the previous ones.
            startUiButton.OnDown += spinDownHandler = () => { SpinButtonDown(true); };
            stopUiButton.OnDown += stopDownHandler = () => { StopButtonDown(true); };
            maxBetUiButton.OnDown += maxBetDownHandler = () => { MaxBetButtonDown(true); };
            startAutoUiButton.OnDown += startAutoDownHandler = () => { StartAutoButtonDown(true); };
            stopAutoUiButton.OnDown += stopAutoDownHandler = () => { StopAutoButtonDown(true); };
            addBetUiButton.OnDown += addBetDownHandler = () => { ChangeBetButton(true, true); };
            minusBetUiButton.OnDown += minusBetDownHandler = () => { ChangeBetButton(true, false); };
            // Up events call the same methods with false, which restores the normal sprite.
            startUiButton.OnUp += spinUpHandler = () => { SpinButtonDown(false); };
            stopUiButton.OnUp += stopUpHandler = () => { StopButtonDown(false); };
            maxBetUiButton.OnUp += maxBetUpHandler = () => { MaxBetButtonDown(false); };
            startAutoUiButton.OnUp += startAutoUpHandler = () => { StartAutoButtonDown(false); };
            stopAutoUiButton.OnUp += stopAutoUpHandler = () => { StopAutoButtonDown(false); };
            addBetUiButton.OnUp += addBetUpHandler = () => { ChangeBetButton(false, true); };
            minusBetUiButton.OnUp += minusBetUpHandler = () => { ChangeBetButton(false, false); };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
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

        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                else
                    StopCoroutine(autoSpinCo);
            }
            else
            {
                // Local y of the first option. Each further option sits one optionButtonHeight
                // above the one before it.
                float startPosY = 0.215f;
                float posX = 0;
                // The loop runs to autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions needs at least as many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancels any tween still running on this option, so a quick second toggle
                    // does not leave two moves fighting over it.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float posY;
                    LeanTweenType easeType;
                    // All VALUES - OPEN
                    if (isOptionOpened)
                    {
                        // In this branch every option slides back to local y 0 with a back-in
                        // ease.
                        posY = 0f;
                        easeType = LeanTweenType.easeInBack;
                    }
                    // All VALUES - CLOSE
                    else
                    {
                        // Stacks the options upward. With a height of 0.3, option 2 goes to 0.3 *
                        // 2 + 0.215 = 0.815, and option 0 stays at 0.215.
                        if (i > 0)
                            posY = optionButtonHeight * i + startPosY;
                        else
                            posY = startPosY;
                        easeType = LeanTweenType.easeOutBack;
                    }
                    Vector3 destination = new Vector3(posX, posY, 0);

                    // A half-second move in local space, so the positions are relative to each
                    // option's parent.
                    LeanTween.moveLocal(autoSpinOptions[i], destination, 0.5f).setEase(easeType);
                }
            }
            // The flag flips after either branch, so the next call takes the opposite direction.
            isOptionOpened = !isOptionOpened;
        }
        protected override void PlayCoinCollectedSfx()
        {
            // Background music starts fading before the base collected sound plays.
            audioManager.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        protected override void CancelCoinTween(long amount)
        {
            // Only machines that report a win BGM take this path. The cast throws
            // InvalidCastException if audioManager is not a WinBgmGameAudioManager. The fade call
            // comes before the base cancel.
            if (currentSlotMachine.IsWinBgm())
            {
                ((Sound.WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
            }
            base.CancelCoinTween(amount);
        }

        /// <summary>
        /// Coroutine that dims the stop button and its label to half grey for five seconds, then
        /// restores them to full white. It only runs when passed to StartCoroutine.
        /// </summary>
        public override IEnumerator TempPressEffect()
        {
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            yield return new WaitForSeconds(5.0f);
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1);
        }

        /// <summary>
        /// Shows the pressed or normal spin art. The start button uses entry 2 and its label uses
        /// entry 8 of the language's sprite-name array, with "_down" appended while held. Languages
        /// other than EN and CN leave the sprites unchanged.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8]);
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as SpinButtonDown, using entry 3 for the button and entry 9 for
        /// its label.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9]);
                }
            }
        }
        /// <summary>
        /// Uses entry 1 for the max-bet button, which has no separate label sprite.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
                else
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
                else
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
            }
        }

        /// <summary>
        /// Entry 0 of the language array drives the auto-start button.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
                else
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
                else
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
            }
        }
        /// <summary>
        /// Entry 7 of the language array drives the auto-stop button.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
                else
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
                else
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
            }
        }
        /// <summary>
        /// The bet buttons use fixed sprite names, so they look the same in every language. addBet
        /// picks the plus or the minus button.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if (pressDown)
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                else
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
            }
            else
            {
                if (pressDown)
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                else
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
            }
        }

        public override float CoinLoopTime()
        {
            // Free modes, remaining free spins or an available auto spin all get the flat
            // freeSpinLoopTime, whatever the size of the win.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
                return freeSpinLoopTime;

            // Picks the bracket that contains totalWin. For example, 750 falls in 501..1000 and
            // returns LoopTime_501_1000, which is 2 seconds by default, while exactly 100000 still
            // returns LoopTime_50000_100000.
            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
                return LoopTime_0_100;
            else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
                return LoopTime_101_500;
            else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
                return LoopTime_501_1000;
            else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
                return LoopTime_1001_5000;
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
                return LoopTime_5001_50000;
            else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
                return LoopTime_50000_100000;

            // Reached when no bracket above matched totalWin, for example any win of 100001 and
            // up.
            return LoopTime_100001;
        }

        /// <summary>
        /// When true, InstantStopNormalSpin returns without calling the base, so a normal spin
        /// cannot be stopped early through this method.
        /// </summary>
        public bool disableInstantStop;
        protected override void InstantStopNormalSpin()
        {
            if (disableInstantStop) return;
            base.InstantStopNormalSpin();
        }
    }
}
