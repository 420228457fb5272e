/*
 * Drives one slot room's control panel on top of PlayControllerManagerV4. It swaps the spin, stop,
 * max-bet, auto-start, auto-stop and bet-step button sprites between their normal and "_down"
 * frames, animates the auto-spin option list open and closed, and can block the instant stop. Each
 * sprite method takes a pressed flag, so calling it once on press and once on release restores the
 * normal frame. The auto-spin toggle reads isOptionOpened to pick a direction and flips it last,
 * so each call reverses the previous one.
 */
namespace ValbeTia.SlotMachine.Controller
{
    using UnityEngine;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room3700PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Bet step buttons whose sprites ChangeBetButton swaps; both must be assigned, because
        /// that method reads their tk2dSprite directly.
        /// </summary>
        public tk2dUIItem addBetUiButton, minusBetUiButton;
        /// <summary>
        /// When true, InstantStopNormalSpin returns before the base class runs, so pressing stop
        /// during a normal spin does not cut the reels short.
        /// </summary>
        public bool disableInstantStop = false;

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override void ShowPanel(bool boolean)
        {
            // reset win coin text scale before activate panel, the text win has a pop effect during activate & deactivate process
            // this function will effect to hide the win coin text instead
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);

            // The zero scale is set before the base call, so whatever the base does while showing
            // or hiding the panel starts from a hidden win text.
            base.ShowPanel(boolean);
        }

        /// <summary>
        /// Toggles the auto-spin option list. The press effect and the sound start first and run on
        /// their own, while the options move. With a holder the method works only on the autoSpinCo
        /// reference; without one, each option is tweened separately.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            // play pressing effect first, since we gotta send it through coroutine then just return from this function
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX(); // play sfx first, no need to wait for effect is done

            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                {
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                else
                {
                    StopCoroutine(autoSpinCo);
                }
            }
            else
            {
                // Offset of the first option above the anchor; width stays 0, so the options only
                // move vertically.
                float height = 0.215f;
                float width = 0.0f;

                // The loop bound comes from autoSpinValues but the loop indexes autoSpinOptions,
                // so autoSpinOptions needs at least as many entries as autoSpinValues.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first means a press during a running 0.5 s tween starts the new
                    // tween from the current position, with no second tween moving the same
                    // object.
                    LeanTween.cancel(autoSpinOptions[i]);// cancel all tween make sure it direct stop fading, if it still tween then cancel it
                    float curHeight;
                    LeanTweenType easingEffect;
                    // Closing: every option slides back to y 0 with easeInBack, so they stack at
                    // the anchor.
                    if (isOptionOpened)
                    {
                        curHeight = 0;
                        easingEffect = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Opening: option i goes to optionButtonHeight * i + 0.215. With an
                        // optionButtonHeight of 0.2, options 0, 1 and 2 land at 0.215, 0.415 and
                        // 0.615. The i == 0 branch gives the same value the formula would.
                        if (i > 0)
                        {
                            curHeight = optionButtonHeight * i + height;
                        }
                        else
                        {
                            curHeight = height;
                        }

                        easingEffect = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPosition = new Vector3(width, curHeight, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], targetPosition, 0.5f).setEase(easingEffect);
                }
            }

            // Flipped only after all tweens are queued, so the branch above always saw the state
            // from before this press.
            isOptionOpened = !isOptionOpened;
        }

        // We need to disable original spin func because it is using the spin method instead of the tk2d
        public void SpinButtonDown(bool pressDown)
        {
            // The sprite name is index 2 of the per-language array, and the pressed state appends
            // "_down". Languages other than EN and CN leave the sprite as it is.
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                else
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                else
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
            }
        }

        /// <summary>
        /// Same pattern as SpinButtonDown, reading index 3 of the language arrays.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                else
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                else
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
            }
        }

        /// <summary>
        /// Same pattern, reading index 1 of the language arrays.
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
        /// Same pattern, reading index 0 of the language arrays.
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
        /// Same pattern, reading index 7 of the language arrays.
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
        /// The bet step sprites are the same for every language: addBet picks the button and
        /// pressDown picks the "_down" frame.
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

        protected override void InstantStopNormalSpin()
        {
            // disable stop button instant stop
            if (disableInstantStop)
            {
                // The early return skips the base call entirely, so none of its stop handling runs
                // while disableInstantStop is set.
                return;
            }

            base.InstantStopNormalSpin();
        }
    }
}
