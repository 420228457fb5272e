/*
 * Room-specific play controller that adds button press visuals, an auto-spin option menu and
 * coin-cancel audio handling to the shared base controller. Each press handler swaps a button's
 * tk2d sprite to a name taken from the EN or CN sprite array, adding "_down" while the button is
 * held. Any other language leaves the sprite unchanged. ToggleAutoSpinSelection either works with
 * a holder coroutine or tweens each option into a stacked column, then flips the inherited
 * isOptionOpened flag. Start must run before CancelCoinTween, because the latter uses the leopard
 * object that Start looks up.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2400PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Set once in Start and called without a null check in CancelCoinTween, so the scene needs
        /// a SlotRoom2400Leopard present.
        /// </summary>
        SlotRoom2400Leopard panthera;




        protected override void Start()
        {
            base.Start();
            // FindObjectOfType scans the scene and returns an active instance, or null when there
            // is none.
            panthera = Room2400PlayController.FindObjectOfType<SlotRoom2400Leopard>();
            
        }
        protected override void OnEnable()
        {
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            base.OnDisable(); ;
        }
        /// <summary>
        /// Plays the press effect and sound first, then opens or closes the option list based on
        /// the state before this call.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
             

            if (useHolderToMove)
            {
                // When no coroutine is stored, one is built from AutoSpinMoveHolder with the
                // current open state; when one is stored, it is stopped instead.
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
                float buttonOffsetForTweeing = 0.215f;
                float auotSpinButtonCenter = 0.0f;
                // The loop runs to autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions needs at least as many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling any running tween on this option first keeps a fast second toggle
                    // from fighting the earlier motion.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float moveToHeight;
                    LeanTweenType easeType;
                    if (isOptionOpened)
                    {
                        // Closing pulls every option back to local height 0. easeInBack makes each
                        // one pull back slightly before it moves.
                        moveToHeight = 0;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {

                        // Opening stacks the options upward. For example, with optionButtonHeight
                        // h, option 0 goes to 0.215 and option 2 goes to 2h + 0.215. The i == 0
                        // branch gives the same value as the general formula.
                        if (i > 0)
                        {
                            moveToHeight = (optionButtonHeight * i) + buttonOffsetForTweeing;
                        }
                        else
                        {
                            moveToHeight = buttonOffsetForTweeing;
                        }
                        easeType = LeanTweenType.easeOutBack;
                    }

                    // X stays at 0, so the options line up on the button's local centre line.
                    Vector3 locationStorer = new Vector3(auotSpinButtonCenter, moveToHeight, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], locationStorer, 0.5f).setEase(easeType);

                }
            }
            // Flipped only after all tweens are issued, so every option in the loop sees the same
            // pre-toggle state.
            isOptionOpened = !isOptionOpened;
        }
        /// <summary>
        /// Sprite array slot 2 holds the spin button's base name. The other handlers use slot 3 for
        /// stop, slot 1 for max bet, slot 0 for auto start and slot 7 for auto stop.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            switch (currentLanguage)
            {
                case ValbeTia.Utils.LocaleCode.EN:

                    if (pressDown)
                    {
                        // The held-down look is a separate sprite named by adding the "_down"
                        // suffix to the base name.
                        slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                    }
                    else
                    {
                        slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);

                    }
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    if (pressDown)
                    {
                        slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                    }
                    else
                    {
                        slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);

                    }
                    break;
                default:
                    break;
            }




        }
        /// <summary>
        /// Works like SpinButtonDown, but uses slot 3 on the stop button.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            switch (currentLanguage)
            {
                case ValbeTia.Utils.LocaleCode.EN:

                    if (pressDown)
                    {
                        slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                    }
                    else
                    {
                        slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);

                    }
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    if (pressDown)
                    {
                        slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                    }
                    else
                    {
                        slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);

                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Works like SpinButtonDown, but uses slot 1 on the max-bet button.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            switch (currentLanguage)
            {
                case ValbeTia.Utils.LocaleCode.EN:

                    if (pressDown)
                    {
                        slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
                    }
                    else
                    {
                        slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);

                    }
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    if (pressDown)
                    {
                        slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
                    }
                    else
                    {
                        slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);

                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Works like SpinButtonDown, but uses slot 0 on the auto-start button.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            switch (currentLanguage)
            {
                case ValbeTia.Utils.LocaleCode.EN:

                    if (pressDown)
                    {
                        slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
                    }
                    else
                    {
                        slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);

                    }
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    if (pressDown)
                    {
                        slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
                    }
                    else
                    {
                        slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);

                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Works like SpinButtonDown, but uses slot 7 on the auto-stop button.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            switch (currentLanguage)
            {
                case ValbeTia.Utils.LocaleCode.EN:

                    if (pressDown)
                    {
                        slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
                    }
                    else
                    {
                        slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);

                    }
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    if (pressDown)
                    {
                        slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
                    }
                    else
                    {
                        slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);

                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// addBet chooses which of the two bet buttons changes, and pressDown chooses the held or
        /// normal sprite. These sprite names are fixed and do not depend on the current language.
        /// </summary>
        public void ChangeBetButton( bool pressDown, bool addBet)
        {

            if (addBet)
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

        /// <summary>
        /// The base cancellation runs first, then this room's audio is dealt with.
        /// </summary>
        protected override void CancelCoinTween(long amount)
        {
            base.CancelCoinTween(amount);
     // Passes audioManager and false to the shared BGM fade helper.
     WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            // Also stops the coin BGM that the leopard object handles, and throws if Start found
            // no leopard.
            panthera.CancelCoinBgm();
        }
    }
}
