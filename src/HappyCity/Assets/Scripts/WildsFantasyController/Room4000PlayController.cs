/*
 * Drives the play panel for one slot room: it swaps button sprites between normal and pressed
 * frames on tk2d button down and up events, moves the auto-spin option list open or closed, picks
 * how long the coin count-up runs, and fades background music when coins are collected. OnEnable
 * builds one lambda per button per event and keeps each in a field so OnDisable can remove the
 * same delegate instance. The press and release methods pick sprite names from a per-language
 * array by fixed index and add "_down" for the pressed frame. Start caches the room audio manager,
 * which PlayCoinCollectedSfx needs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room4000PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Bet step buttons; in this class their down and up events only change their sprites
        /// through ChangeBetButton.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Each subscribed lambda is kept here because removing a newly written lambda in OnDisable
        /// would not match the subscribed instance, and the old handler would stay attached.
        /// </summary>
        private System.Action spinDownHandler, stopDownHandler, maxBetDownHandler, startAutoDownHandler, stopAutoDownHandler, addBetDownHandler, minusBetDownHandler;
        private System.Action spinUpHandler, stopUpHandler, maxBetUpHandler, startAutoUpHandler, stopAutoUpHandler, addBetUpHandler, minusBetUpHandler;

        /// <summary>
        /// Set in Start and used without a null check by PlayCoinCollectedSfx, so a
        /// Room4000AudioManager must exist in the scene before coins are collected.
        /// </summary>
        Room4000AudioManager audioManager4000;

        protected override void Start()
        {
            base.Start();

            // FindObjectOfType returns the first active instance it finds, so only one such
            // manager is expected per scene.
            audioManager4000 = FindObjectOfType<Room4000AudioManager>();
        }

        public override void ShowPanel(bool boolean)
        {
            // A zero scale hides the win text image before the base class shows or hides the
            // panel, so it does not flash stale content.
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);
            base.ShowPanel(boolean);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The assignment inside the += stores the lambda and subscribes it in one step. A
            // later OnEnable overwrites the field, so it always holds the instance that is
            // currently subscribed. Down events pass true (pressed frame) and up events pass
            // false.
            startUiButton.OnDown += spinDownHandler = () => SpinButtonDown(true);
            stopUiButton.OnDown += stopDownHandler = () => StopButtonDown(true);
            maxBetUiButton.OnDown += maxBetDownHandler = () => MaxBetButtonDown(true);
            startAutoUiButton.OnDown += startAutoDownHandler = () => StartAutoButtonDown(true);
            stopAutoUiButton.OnDown += stopAutoDownHandler = () => StopAutoButtonDown(true);
            addBetUiButton.OnDown += addBetDownHandler = () => ChangeBetButton(true, true);
            minusBetUiButton.OnDown += minusBetDownHandler = () => ChangeBetButton(true, false);


            startUiButton.OnUp += spinUpHandler = () => SpinButtonDown(false);
            stopUiButton.OnUp += stopUpHandler = () => StopButtonDown(false);
            maxBetUiButton.OnUp += maxBetUpHandler = () => MaxBetButtonDown(false);
            startAutoUiButton.OnUp += startAutoUpHandler = () => StartAutoButtonDown(false);
            stopAutoUiButton.OnUp += stopAutoUpHandler = () => StopAutoButtonDown(false);
            addBetUiButton.OnUp += addBetUpHandler = () => ChangeBetButton(false, true);
            minusBetUiButton.OnUp += minusBetUpHandler = () => ChangeBetButton(false, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Each removal uses the exact instance stored in OnEnable, so it must run after that
            // OnEnable has set the fields.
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

            // There are two ways to open the options: a holder coroutine, or one tween per option
            // button.
            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                {
                    // Builds the holder enumerator from the state before this toggle. This method
                    // does not start it.
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                else
                {
                    // Stops the stored routine. The field is not cleared, so later toggles keep
                    // taking this branch.
                    StopCoroutine(autoSpinCo);
                }
            }
            else
            {
                // The fixed gap above the main button. With optionButtonHeight h, option 0 goes to
                // 0.215 and option 2 goes to 2h + 0.215.
                float buttonHeightOffset = 0.215f;
                float xPos = 0.0f;
                // The loop runs over autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions must have at least as many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first stops a half-finished tween from a quick earlier toggle
                    // from fighting the new one.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float yPos;
                    LeanTweenType moveType;

                    // isOptionOpened still holds the state before this toggle. An open list
                    // collapses to y 0 with easeInBack, and a closed list fans upward with
                    // easeOutBack.
                    if (isOptionOpened)
                    {
                        yPos = 0.0f;
                        moveType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        if (i > 0)
                        {
                            yPos = (optionButtonHeight * i) + buttonHeightOffset;

                        }
                        else
                        {
                            yPos = buttonHeightOffset;

                        }
                        moveType = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPosition = new Vector3(xPos, yPos, 0.0f);
                    // A 0.5 second move in local space, so the options travel relative to their
                    // parent.
                    LeanTween.moveLocal(autoSpinOptions[i], targetPosition, 0.5f).setEase(moveType);
                }
            }

            // The flag is flipped after both branches, so the next call reverses this one.
            isOptionOpened = !isOptionOpened;
        }

        protected override void PlayCoinCollectedSfx()
        {
            // Music fade-out starts before the base class plays the coin sound.
            audioManager4000.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

         public override float CoinLoopTime()
        {
            
            // Free spin mode, bonus mode, any remaining free spins, or available auto spin all
            // give a fixed 2 seconds whatever the win, so chained spins are not held up.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN || spinManager.currentMode == SlotMachineCore.GameMode.BONUS || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable() == true)
            {
                return  2.0f;
            }
            else
            {
                // Otherwise the duration grows in bands of totalWin. For example, 100 gives 0.5,
                // 750 gives 2.0 and 60000 gives 10.0.
                if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
                {
                    return 0.5f;
                }
                else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
                {
                    return 1.0f;
                }
                else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
                {
                    return 2.0f;
                }
                else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
                {
                    return 4.0f;
                }
                else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
                {
                    return 7.0f;
                }
                else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
                {
                    return 10.0f;
                }
                else
                {
                    // This case covers wins above 100000. It also catches a totalWin of zero or
                    // less, which matches no earlier band and so gets 15 seconds.
                    return 15.0f;
                }
            }
        }
        public override IEnumerator TempPressEffect()
        {
            // Dims the stop button and its label to half brightness, then after 5 seconds sets
            // both to plain white, whatever colour they had before.
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            yield return new WaitForSeconds(5f);
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
        }

        public void SpinButtonDown(bool pressDown)
        {
            // Only US and CN are handled. Any other language code leaves the sprites unchanged.
            if (currentLanguage == LocaleCode.US)
            {
                if (pressDown)
                {
                    // Index 2 is the spin button art and index 8 its label. The atlas must contain
                    // both the plain name and the name with "_down" added.
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
                }
            }
            else if(currentLanguage == LocaleCode.CN)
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

        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.US)
            {
                if (pressDown)
                {
                    // Index 3 is the stop button art and index 9 its label, with the same "_down"
                    // naming rule.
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

        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.US)
            {
                if (pressDown)
                {
                    // Index 1 holds the max bet art. Only the button sprite changes here, not a
                    // separate label.
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
                }
            }
        }

        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.US)
            {
                if (pressDown)
                {
                    // Index 0 of the language array holds the auto start button art.
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
                }
            }
        }

        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.US)
            {
                if (pressDown)
                {
                    // Index 7 of the language array holds the auto stop button art.
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
                }
            }
        }

        /// <summary>
        /// The bet step sprites use fixed names with no per-language variant. addBet chooses the
        /// plus or the minus button, and pressDown chooses the "_down" frame.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet == true)
            {
                if (pressDown)
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                }
                else
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
                }
            }
            else
            {
                if (pressDown)
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                }
                else
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
                }
            }
        }
    }
}
