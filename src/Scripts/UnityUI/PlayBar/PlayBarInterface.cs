/*
 * Drives a slot machine play bar in Unity. It wires the start and stop spin buttons to actions
 * supplied by the caller and forwards bet and win display requests to a BetInfoPanel. Awake hooks
 * the button clicks to private handlers, which invoke whatever actions SetCallbacks has stored, so
 * clicks before SetCallbacks do nothing. Subclasses supply the other controls through
 * GetAllInteractableComponents. Every enable or disable path ends in SetComponentInteractable,
 * which can also toggle the raycast target of the control's Graphic. A lock flag can stop the stop
 * button from being swapped in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public abstract class PlayBarInterface : MonoBehaviour
    {
        /// <summary>
        /// When true, enabling or disabling a control also sets raycastTarget on its Graphic, so
        /// disabled controls stop catching pointer hits.
        /// </summary>
        [SerializeField]
		private bool bindRaycastWithInteractable;
        [SerializeField]
        private Button startSpinButton;
        [SerializeField]
        private Button stopSpinButton;
        [SerializeField]
        private Text betAmountText;
        [SerializeField]
        private BetInfoPanel betInfoPanel;

        private Action startSpinButtonClickedCallback;
        private Action stopSpinButtonClickedCallback;

        /// <summary>
        /// Set through SetLockStopButtonActivation. While it is true, ActivateStopSpinButton leaves
        /// button visibility unchanged, but ActiveStartSpinButton ignores it.
        /// </summary>
        private bool lockStopButtonActivation;

        /// <summary>
        /// Supplies the controls toggled by SetAllInteractableEnable. The result is read without a
        /// null check, so it must be a non-null array.
        /// </summary>
        protected abstract Selectable[] GetAllInteractableComponents();

        public Button StartSpinButton
        {
            get { return startSpinButton; }
        }

        public Button StopSpinButton
        {
            get { return stopSpinButton; }
        }

        protected virtual void Awake()
        {
            startSpinButton.onClick.AddListener(OnStartSpinButtonClicked);
            stopSpinButton.onClick.AddListener(OnStopSpinButtonClicked);
        }

        /// <summary>
        /// The third action is not stored here but handed straight to the bet info panel.
        /// </summary>
        protected void SetCallbacks(Action startSpinButtonClickedCallback, Action stopSpinButtonClickedCallback, Action winAmountPresentCompletedCallback)
        {
            this.startSpinButtonClickedCallback = startSpinButtonClickedCallback;
            this.stopSpinButtonClickedCallback = stopSpinButtonClickedCallback;

            betInfoPanel.RegisterCallbacks(winAmountPresentCompletedCallback);
        }

        public void SetStartSpinButtonEnable(bool enable)
        {
            SetComponentInteractable(startSpinButton, enable);
        }

        public void SetStopSpinButtonEnable(bool enable)
        {
            SetComponentInteractable(stopSpinButton, enable);
        }

        /// <summary>
        /// The two buttons are shown one at a time; this swap hides start and shows stop.
        /// </summary>
        public void ActivateStopSpinButton()
        {
            if (lockStopButtonActivation)
            {
                return;
            }

            StartSpinButton.gameObject.SetActive(false);
            StopSpinButton.gameObject.SetActive(true);
        }

        public void ActiveStartSpinButton()
        {
            StartSpinButton.gameObject.SetActive(true);
            StopSpinButton.gameObject.SetActive(false);
        }

        public void SetWinAmountText(long amount, float presentDuration)
        {
            betInfoPanel.ShowWinAmount(amount, presentDuration);
        }

        public void ResetWinAmountText()
        {
            betInfoPanel.ResetWinAmount();
        }

        public void SetBetAmountText(long amount)
        {
            // The format gives group separators and at least one digit, e.g. 1234567 becomes
            // "1,234,567" and 0 becomes "0"; the separator follows the current culture.
            betAmountText.text = amount.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Reports whether the panel's win amount is still sliding, not anything about the bet
        /// text.
        /// </summary>
        public bool IsBetAmountTextSliding()
        {
            return betInfoPanel.IsWinAmountSliding();
        }

        public bool IsBetAmountTextEmpty()
        {
            return betInfoPanel.IsWinAmountTextEmpty();
        }

        public void ShowBetInfoIdleMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.Idle);
        }

        public void ShowBetInfoPanelPreSpinMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.PreSpin);
        }

        public void ShowBetInfoWinRemark()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.WinBet);
        }

        public void ShowBetInfoWinLine(int winLineIndex, int winLineAmount)
        {
            // The index is shown one-based, so winLineIndex 0 is displayed as "1".
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.ShowWinLine, (winLineIndex + 1).ToString(), winLineAmount.ToString());
        }

        public void ShowBetInfoGameOverMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.NotWinBet);
        }

        public void ShowBetInfoEventWinMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.EventWin);
        }

        /// <summary>
        /// Each component that appears in exceptions is skipped; with null exceptions, every
        /// component is set.
        /// </summary>
        public virtual void SetAllInteractableEnable(bool enable, Selectable[] exceptions = null)
        {
            Selectable[] components = GetAllInteractableComponents();

			for (int i = 0; i < components.Length; i++)
			{
				bool toIgnore = false;

				if (exceptions != null)
				{
					for (int m = 0; m < exceptions.Length; m++)
					{
						if (components [i] == exceptions [m])
						{
							toIgnore = true;
							break;
						}
					}
				}

				if (!toIgnore)
				{
					SetComponentInteractable (components [i], enable);
				}
			}

            // These run after the loop and outside the exception check, so the two spin buttons
            // always take the new state, even when listed in exceptions.
            SetComponentInteractable(startSpinButton, enable);
            SetComponentInteractable(stopSpinButton, enable);
        }

        public void UpdateBetInfoPanelWinAmountPresentDuration(float duration)
        {
            betInfoPanel.UpdateWinAmountPresentationDuration(duration);
        }

        public void SkipBetInfoWinAmountPresentation()
        {
            betInfoPanel.SkipWinAmountPresentation();
        }

        public void SetLockStopButtonActivation(bool isLock)
        {
            lockStopButtonActivation = isLock;
        }

        private void OnStartSpinButtonClicked()
        {
            // The null check makes clicks that arrive before SetCallbacks do nothing.
            if (startSpinButtonClickedCallback != null)
            {
                startSpinButtonClickedCallback.Invoke();
            }
        }

        private void OnStopSpinButtonClicked()
        {
            if (stopSpinButtonClickedCallback != null)
            {
                stopSpinButtonClickedCallback.Invoke();
            }
        }

        public void SetComponentInteractable(Selectable component, bool interactable)
        {
            // Null entries are skipped silently, so an unassigned button or a null array element
            // causes no error.
            if (component == null)
            {
                return;
            }

            component.interactable = interactable;

            // Only a Graphic on the same GameObject as the control is changed; without one, only
            // interactable is set.
            if (bindRaycastWithInteractable && component.GetComponent<Graphic>() != null)
            {
                component.GetComponent<Graphic>().raycastTarget = interactable;
            }
        }
    }
}
