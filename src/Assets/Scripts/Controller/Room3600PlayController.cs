/*
 * A room-specific play controller that adjusts several base behaviours. It hides the win text
 * image before a panel is shown. It moves the auto-spin option buttons open or closed, either
 * through a holder coroutine or by tweening each option. It swaps the start button's sprite
 * between normal and pressed forms for English and Chinese. It can be set to ignore instant-stop
 * requests.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3600PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        public bool disableInstantStop = false;

        protected override void Start()
        {
            base.Start();
        }

        public override void ShowPanel(bool boolean)
        {
            // Scaling the win text image to zero before the base call keeps it from being visible
            // when the panel appears.
            winTxtImg.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowPanel(boolean);
        }

        protected override void ToggleAutoSpinSelection()
        {
            // Play Press effect
            StartCoroutine(PressEffect(slotMachineAutoStartButton));

            PlayAutoSpinButtonSFX();

            // Move Option button down.
            if (useHolderToMove)
            {
                // A stored coroutine is only set up when none exists, and an existing one is
                // stopped instead, so the holder path alternates between the two.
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
                float baseHeight = 0.215f;
                float baseLengthX = 0;
                // The loop bound comes from autoSpinValues but indexes autoSpinOptions, so
                // autoSpinOptions needs at least as many entries as autoSpinValues.
                for (int i = 0; i < autoSpinValues.Length; ++i)
                {
                    // Cancelling any running tween on the option first stops a quick second toggle
                    // from competing with the previous move on the same object.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float height;
                    LeanTweenType type;
                    if (!isOptionOpened)
                    {
                        type = LeanTweenType.easeOutBack;
                        // When opening, option i goes to optionButtonHeight * i + 0.215. For
                        // example, with optionButtonHeight 0.3, option 2 lands at 0.815 and option
                        // 0 at 0.215. Closing sends every option back to height 0.
                        if (i > 0)
                            height = optionButtonHeight * i + baseHeight;
                        else
                            height = baseHeight;
                    }
                    else
                    {
                        type = LeanTweenType.easeInBack;
                        height = 0;
                    }
                    Vector3 optionsPosition = new Vector3(baseLengthX, height, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], optionsPosition, 0.5f).setEase(type);
                }
            }
            // The flag is flipped only after both paths have read it, so each branch acts on the
            // state from before the toggle.
            isOptionOpened = !isOptionOpened;
        }

        public void SpinButtonDown(bool pressDown)
        {
            // Only EN and CN change the sprite, and any other locale leaves the button untouched.
            // Entry 2 of the locale's sprite name array is the base name, and "_down" is appended
            // for the pressed look.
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

        protected override void InstantStopNormalSpin()
        {
            // While disableInstantStop is true, instant-stop requests are ignored and the spin
            // runs to its normal end.
            if (disableInstantStop)
                return;

            base.InstantStopNormalSpin();
        }
    }
}
