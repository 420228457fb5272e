/*
 * Drives the spin button's look from machine events. A ready-to-spin event shows the start sprite
 * and clears the auto-spin label. An instant-stop event shows the stop sprite, and both events
 * leave the button clickable. Auto-spin count changes update the label, and ToggleOptionPanel
 * swings the option panel in or out by rotating it about the z axis.
 */
using UnityEngine;
using UnityEngine.UI;


using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Spin button definition.
    /// </summary>
    public class SpinButton : MonoBehaviour
    {

        /// <summary>
        /// Seconds the option panel takes to rotate in or out.
        /// </summary>
        public float panelToggleDuration = 0.25f;

        public State currentState;

        /// <summary>
        /// The sprite start spin.
        /// </summary>
        public Sprite spriteStartSpin;

        /// <summary>
        /// The sprite stop spin.
        /// </summary>
        public Sprite spriteStopSpin;

        /// <summary>
        /// The option panel.
        /// </summary>
        public GameObject optionPanel;

        /// <summary>
        /// The spin button reference Image.
        /// </summary>
        public GameObject spinButton;

        public Text textAutoSpinCount;

        public int autoSpinCount;

        /// <summary>
        /// Flipped as soon as a toggle starts, so it gives the target position even while the
        /// rotation is still running.
        /// </summary>
        bool _isOptionPanelShown = false;

        public bool IsOptionPanelShown
        {
            get
            {
                return _isOptionPanelShown;
            }
        }

        /// <summary>
        /// Label font size captured in Awake and restored whenever a finite count is shown.
        /// </summary>
        int textAutoSpinFontSize;

        void Awake()
        {
            // The panel flag starts false, so here this only clears the auto-spin label. The font
            // size is read afterward and is unchanged by it.
            ResetState();
            textAutoSpinFontSize = textAutoSpinCount.fontSize;
        }

        void ResetState()
        {
            if (_isOptionPanelShown == true)
                ToggleOptionPanel();
            
            textAutoSpinCount.text = string.Empty;
        }

        void OnEnable()
        {
            SlotMachineEvent.ReadyToSpin += ChangeToStart;
            SlotMachineEvent.AllowInstantStop += ChangeToStop;
            SlotMachineEvent.OnAutoSpinCountChanged += UpdateAutoSpinCount;
        }

        void OnDisable()
        {
            SlotMachineEvent.ReadyToSpin -= ChangeToStart;
            SlotMachineEvent.AllowInstantStop -= ChangeToStop;
            SlotMachineEvent.OnAutoSpinCountChanged -= UpdateAutoSpinCount;
        }

        void ChangeToStart()
        {
            ChangeState(State.Start);
        }

        void ChangeToStop()
        {
            ChangeState(State.Stop);
        }

        /// <summary>
        /// Toggles the option panel. This allow player to have option pannel to select coin per spin and Auto Spin if needed.
        /// </summary>
        public void ToggleOptionPanel()
        {
            // Stops any rotation in progress. The new rotation starts from the fixed end angle,
            // not from the panel's current angle.
            LeanTween.cancel(optionPanel);

            float fromValue = 0f;
            float toValue = 0f;
            // Hidden sits at -180 degrees and shown at 0, so showing rotates from -180 to 0 and
            // hiding from 0 to -180.
            if (_isOptionPanelShown == false)
            {
                fromValue = -180f;
                toValue = 0f;
            }
            else
            {
                fromValue = 0f;
                toValue = -180f;
            }


            LeanTween.value(optionPanel, fromValue, toValue, panelToggleDuration).setOnUpdate(value =>
            {
                optionPanel.GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.forward * value);
            });


            _isOptionPanelShown = !_isOptionPanelShown;
            
            Debug.Log("Toggle the option panel to show: " + _isOptionPanelShown);
        }
        
        /// <summary>
        /// Updates the auto spin count.
        /// </summary>
        public void UpdateAutoSpinCount(int count = 0)
        {
            autoSpinCount = count;

            // -1 means unlimited auto-spin and is shown as an infinity sign at size 75. Positive
            // counts show as digits, and 0 or any other negative clears the label.
            if (autoSpinCount == -1)
            {
                textAutoSpinCount.text = "∞";
                textAutoSpinCount.fontSize = 75;
            }
            else
            {
                textAutoSpinCount.text = autoSpinCount > 0 ? autoSpinCount.ToString() : string.Empty;
                textAutoSpinCount.fontSize = textAutoSpinFontSize;
            }
        }
        
        /// <summary>
        /// Changes to specific game state: Start or Stop.
        /// </summary>
        void ChangeState(State state)
        {
            switch (state)
            {
                case State.Start:
                    SetInteractable(true);
                    // Returning to Start clears the auto-spin label, while the Stop state leaves
                    // it showing.
                    UpdateAutoSpinCount(0);
                    currentState = State.Start;
                    spinButton.GetComponent<Image>().sprite = spriteStartSpin;
                    break;

                case State.Stop:
                    SetInteractable(true);
                    currentState = State.Stop;
                    spinButton.GetComponent<Image>().sprite = spriteStopSpin;
                    break;
            }

            currentState = state;
        }

        /// <summary>
        /// Set spin button interactable
        /// </summary>
        /// <param name="isInteractable">If set to <c>true</c> is interactable.</param>
        public void SetInteractable(bool isInteractable = true)
        {
            spinButton.GetComponent<Button>().interactable = isInteractable;
        }

        /// <summary>
        /// SpinButton state.
        /// </summary>
        public enum State
        {
            Start,

            Stop
        }
    }


}
