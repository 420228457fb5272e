/*
 * Swaps press and release sprites on the slot machine's spin-panel buttons and animates the
 * auto-spin option list, on top of the base play controller. OnEnable hooks a lambda to each
 * button's OnDown and OnUp and stores it in a field, so OnDisable can remove that same delegate.
 * Each lambda calls a sprite method with true on press and false on release. The sprite methods
 * pick a base name from spinPanelLangEN or spinPanelLangCN by currentLanguage and add "_down"
 * while pressed. ToggleAutoSpinSelection either hands the move to a holder coroutine or tweens
 * each option into or out of a stack, then flips isOptionOpened.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2200PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Each field keeps the exact delegate added in OnEnable; a new lambda written in OnDisable
        /// would not match it, so -= could not remove the one that was attached.
        /// </summary>
        private System.Action spinDownHandler, stopDownHandler, maxBetDownHandler, startAutoDownHandler, stopAutoDownHandler, addBetDownHandler, minusBetDownHandler;
        private System.Action spinUpHandler, stopUpHandler, maxBetUpHandler, startAutoUpHandler, stopAutoUpHandler, addBetUpHandler, minusBetUpHandler;

        protected override void OnEnable ()
        {
            base.OnEnable ();
            // The assignment inside += stores the lambda and subscribes it in one step. Press
            // handlers pass true, so the "_down" sprite shows while the button is held.
            startUiButton.OnDown += spinDownHandler = () => SpinButtonDown (true);
            stopUiButton.OnDown += stopDownHandler = () => StopButtonDown (true);
            maxBetUiButton.OnDown += maxBetDownHandler = () => MaxBetButtonDown (true);
            startAutoUiButton.OnDown += startAutoDownHandler = () => StartAutoButtonDown (true);
            stopAutoUiButton.OnDown += stopAutoDownHandler = () => StopAutoButtonDown (true);
            addBetUiButton.OnDown += addBetDownHandler = () => ChangeBetButton (true, true);
            minusBetUiButton.OnDown += minusBetDownHandler = () => ChangeBetButton (true, false);

            // Release handlers call the same methods with false, which restores the plain sprite.
            startUiButton.OnUp += spinUpHandler = () => SpinButtonDown (false);
            stopUiButton.OnUp += stopUpHandler = () => StopButtonDown (false);
            maxBetUiButton.OnUp += maxBetUpHandler = () => MaxBetButtonDown (false);
            startAutoUiButton.OnUp += startAutoUpHandler = () => StartAutoButtonDown (false);
            stopAutoUiButton.OnUp += stopAutoUpHandler = () => StopAutoButtonDown (false);
            addBetUiButton.OnUp += addBetUpHandler = () => ChangeBetButton (false, true);
            minusBetUiButton.OnUp += minusBetUpHandler = () => ChangeBetButton (false, false);
        }

        protected override void OnDisable ()
        {
            base.OnDisable ();
            // Each -= uses the field set in OnEnable, so it removes exactly the delegate added
            // there.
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
        /// Always plays the press effect and the sound first. isOptionOpened is read as the state
        /// before this toggle and is only flipped at the end.
        /// </summary>
        protected override void ToggleAutoSpinSelection ()
        {
            StartCoroutine (PressEffect (slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX ();

            // On the holder path, a coroutine is created and stored in autoSpinCo only when none
            // is stored; if one is already stored, it is stopped instead.
            if (useHolderToMove) {
                if (autoSpinCo == null) {
                    autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
                } else {
                    StopCoroutine (autoSpinCo);
                }
            } else {
                float autoSpinClosedY = 0.215f;
                float autoSpinSelectedAmount = 0.035f;
                Vector3 newAutoSpinPos;
                LeanTweenType autospinTransition;

                // Each option gets its own tween, so the whole list opens or closes together.
                for (int i = 0; i < autoSpinValues.Length; i++) {
                    // Clears any pending tween on this option, so a second toggle during the 0.5 s
                    // move does not run against the first one.
                    LeanTween.cancel (autoSpinOptions [i]);
                    // When the list is open, every option slides back to y 0 with easeInBack, so
                    // all options collapse onto one spot.
                    if (isOptionOpened) {
                        autoSpinClosedY = 0.00f;
                        autospinTransition = LeanTweenType.easeInBack;
                    } else {
                        // When the list is closed, option i goes to optionButtonHeight * i +
                        // 0.215. With a height of 0.1, option 0 lands at 0.215 and option 2 lands
                        // at 0.415.
                        if (i > 0) {
                            autoSpinClosedY = optionButtonHeight * i + 0.215f;
                        } else {
                            autoSpinClosedY = 0.215f;
                        }
                        autospinTransition = LeanTweenType.easeOutBack;
                    }

                    // x stays at 0.035 and z at 0 for every option; only y changes.
                    newAutoSpinPos = new Vector3 (autoSpinSelectedAmount, autoSpinClosedY, 0f);
                    LeanTween.moveLocal (autoSpinOptions [i], newAutoSpinPos, 0.5f).setEase (autospinTransition);
                }
            }

            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Index 2 of the language arrays holds the spin button's base sprite name, and a press
        /// appends "_down". For any language other than EN or CN, the sprite is left unchanged.
        /// </summary>
        public void SpinButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    slotMachineStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [2] + "_down");
                } else {
                    slotMachineStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [2]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [2] + "_down");
                } else {
                    slotMachineStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [2]);
                }
            }
        }

        /// <summary>
        /// Same pattern as SpinButtonDown, using index 3 for the stop button.
        /// </summary>
        public void StopButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    slotMachineStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [3] + "_down");
                } else {
                    slotMachineStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [3]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [3] + "_down");
                } else {
                    slotMachineStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [3]);
                }
            }
        }

        /// <summary>
        /// Same pattern, using index 1 for the max-bet button.
        /// </summary>
        public void MaxBetButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    slotMachineMaxButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [1] + "_down");
                } else {
                    slotMachineMaxButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [1]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineMaxButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [1] + "_down");
                } else {
                    slotMachineMaxButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [1]);
                }
            }
        }

        /// <summary>
        /// Same pattern, using index 0 for the auto-start button.
        /// </summary>
        public void StartAutoButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [0] + "_down");
                } else {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [0]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [0] + "_down");
                } else {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [0]);
                }
            }
        }

        /// <summary>
        /// Same pattern, using index 7 for the auto-stop button.
        /// </summary>
        public void StopAutoButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [7] + "_down");
                } else {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangEN [7]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [7] + "_down");
                } else {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite> ().SetSprite (spinPanelLangCN [7]);
                }
            }
        }

        /// <summary>
        /// The bet buttons use fixed sprite names in every language. addBet picks plus or minus,
        /// and pressDown picks the "_down" variant.
        /// </summary>
        public void ChangeBetButton (bool pressDown, bool addBet)
        {
            if (addBet) {
                if (pressDown) {
                    addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+_down");
                } else {
                    addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+");
                }
            } else {
                if (pressDown) {
                    minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-_down");
                } else {
                    minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-");
                }
            }
        }
    }
}
