/*
 * Runs the normal play bar: an auto-spin dropdown, a stop-auto button, a fast-spin toggle, an
 * auto-spin remaining-count display, and a nested BetAmountHandler that steps through a list of
 * bet amounts. Awake wires the dropdown, the stop-auto button and the toggle, while Setup must run
 * before any bet list is applied because the handler gets its delegates there. A bet change goes
 * from a handler button through SetIndex to OnBetAmountUpdated, which reports the amount and
 * writes the bet text. A start-spin click reports the handler's current index, and SetCallbacks
 * gives the base class this class's private forwarders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar {
	public class NormalPlayBarInterface : PlayBarInterface {
		[SerializeField]
		private SelectableItemGroup autoSpinDropDown;

		[SerializeField]
		private SelectableEventReactor stopAutoSpinButton;

		[SerializeField]
		private Toggle fastSpinToggle;

		[SerializeField]
		private Text autoSpinRemainingCountText;

		[SerializeField]
		private Image autoSpinRemainingCountImage;

		[SerializeField]
		private Sprite infinitySprite;

		[Serializable]
		public class BetAmountHandler {
			[SerializeField]
			private Button increaseButton;

			[SerializeField]
			private Button decreaseButton;

			[SerializeField]
			private Button toMaxButton;

			[SerializeField]
			public IntEvent onBetAmountIndexUpdated = new IntEvent();

			private List<long> availableBetAmounts;
			private int currentBetIndex;

			private MonoBehaviour monoAuthority;
			private Action<long> setBetAmountTextAction;
			private Action<Selectable, bool> setComponentInteractableAction;
			private Action onButtonClicked;

			public Button IncreaseButton {
				get { return increaseButton; }
			}

			public Button DecreaseButton {
				get { return decreaseButton; }
			}

			public Button ToMaxButton {
				get { return toMaxButton; }
			}

			public int CurrentBetIndex {
				get { return currentBetIndex; }
			}

			/// <summary>
			/// Resetting the index to -1 makes the next SetAvailableBetAmounts pick the highest
			/// amount; listeners are added again on each call.
			/// </summary>
			public void Setup(MonoBehaviour monoAuthority, Action<long> setBetAmountTextAction, Action<Selectable, bool> setComponentInteractableAction, Action onButtonClicked) {
				currentBetIndex = -1;
				this.monoAuthority = monoAuthority;
				this.setBetAmountTextAction = setBetAmountTextAction;
				this.setComponentInteractableAction = setComponentInteractableAction;
				this.onButtonClicked = onButtonClicked;
				increaseButton.onClick.AddListener(OnIncreaseBetAmountButtonClicked);
				decreaseButton.onClick.AddListener(OnDecreaseBetAmountButtonClicked);
				toMaxButton.onClick.AddListener(OnToMaxBetAmountButtonClicked);
			}

			/// <summary>
			/// The current index is kept if it is still in range; the first time, or when the list
			/// has shrunk, the last (highest) entry is chosen. Example: index 5 and a new list of 3
			/// gives index 2. The list is expected to be non-empty.
			/// </summary>
			public void SetAvailableBetAmounts(List<long> availableBetAmounts) {
				setComponentInteractableAction(decreaseButton, true);
				setComponentInteractableAction(increaseButton, true);
				this.availableBetAmounts = availableBetAmounts;
				if (currentBetIndex == -1 || currentBetIndex >= availableBetAmounts.Count) {
					currentBetIndex = availableBetAmounts.Count - 1;
				}
				SetIndex(currentBetIndex);
			}

			/// <summary>
			/// Scans the whole list, so the last matching entry wins; with no match the index falls
			/// back to 0 and false is returned. Needs a list already set.
			/// </summary>
			public bool SetDefaultLineBetAmounts(long lineBet) {
				bool found = false;
				currentBetIndex = 0;
				for (int i = 0; i < availableBetAmounts.Count; i++) {
					if (availableBetAmounts[i] == lineBet) {
						found = true;
						currentBetIndex = i;
					}
				}
				SetIndex(currentBetIndex);
				return found;
			}

			public int GetCurrentBetIndex() {
				return currentBetIndex;
			}

			/// <summary>
			/// Valid only once a list is set, because the index is -1 before that.
			/// </summary>
			public long GetCurrentBetAmount() {
				return availableBetAmounts[currentBetIndex];
			}

			public void SetComponentsEnable(bool enable) {
				setComponentInteractableAction(increaseButton, enable);
				setComponentInteractableAction(decreaseButton, enable);
				setComponentInteractableAction(toMaxButton, enable);
				// When enabling, SetIndex turns the buttons at the ends of the range back off; it
				// also fires the index event and the amount callback again.
				if (enable) {
					SetIndex(currentBetIndex);
				}
			}

			public Selectable[] GetAllInteractableComponents() {
				return new Selectable[] {
					increaseButton,
					decreaseButton,
					toMaxButton
				};
			}

			/// <summary>
			/// At the top of the list the index stays put, but onButtonClicked still runs.
			/// </summary>
			private void OnIncreaseBetAmountButtonClicked() {
				if (currentBetIndex < availableBetAmounts.Count - 1) {
					SetIndex(currentBetIndex + 1);
				}
				onButtonClicked();
			}

			private void OnDecreaseBetAmountButtonClicked() {
				if (currentBetIndex > 0) {
					SetIndex(currentBetIndex - 1);
				}
				onButtonClicked();
			}

			private void OnToMaxBetAmountButtonClicked() {
				SetIndex(availableBetAmounts.Count - 1);
				onButtonClicked();
			}

			/// <summary>
			/// The parameter hides the field, so the field is written through this. The text
			/// delegate is the owner's OnBetAmountUpdated, which also reports the amount. Example
			/// with 3 amounts at index 2: decrease on, increase and to-max off; with a single
			/// amount all three are off.
			/// </summary>
			private void SetIndex(int currentBetIndex) {
				this.currentBetIndex = currentBetIndex;
				onBetAmountIndexUpdated.Invoke(currentBetIndex);
				setBetAmountTextAction(availableBetAmounts[currentBetIndex]);
				if (currentBetIndex <= 0) {
					setComponentInteractableAction(decreaseButton, false);
				}
				else {
					setComponentInteractableAction(decreaseButton, true);
				}
				if (currentBetIndex >= availableBetAmounts.Count - 1) {
					setComponentInteractableAction(increaseButton, false);
					setComponentInteractableAction(toMaxButton, false);
				}
				else {
					setComponentInteractableAction(increaseButton, true);
					setComponentInteractableAction(toMaxButton, true);
				}
			}

			/// <summary>
			/// Re-applies the index so the button states fit it again, for example after a bulk
			/// enable turned every button on.
			/// </summary>
			public void RefreshCurrentBetIndex() {
				SetIndex(currentBetIndex);
			}
		}

		[SerializeField]
		private BetAmountHandler betAmountHandler;

		/// <summary>
		/// Set by SetCallbacks; all but changeBetButtonClickedCallback are null-checked before use.
		/// </summary>
		private Action<int> startSpinButtonClickedCallback;
		private Action stopSpinButtonClickedCallback;
		private Action<int> autoSpinDropDownValueChangedCallback;
		private Action<bool> fastSpinToggleValueChangedCallback;
		private Action stopAutoSpinButtonClickedCallback;
		private Action<long> betAmountUpdatedCallback;
		private Action changeBetButtonClickedCallback;

		public BetAmountHandler BetAmountHandleComponent {
			get { return betAmountHandler; }
		}

		protected override void Awake() {
			base.Awake();
			autoSpinDropDown.Setup(OnAutoSpinDropdownValueChanged);
			stopAutoSpinButton.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnStopAutoSpinButtonClicked);
			stopAutoSpinButton.gameObject.SetActive(false);
			// The toggle is set off before its listener is attached, so this starting value does
			// not reach the callback.
			fastSpinToggle.isOn = false;
			fastSpinToggle.onValueChanged.AddListener(OnFastSpinToggled);
		}

		public void SetupAutoSpin(List<SelectableItemGroup.ItemSetupProperties> autoSpinDropdownValue) {
			autoSpinDropDown.SetupOptions(autoSpinDropdownValue);
		}

		public void Setup() {
			// The handler's text delegate is OnBetAmountUpdated, so every index change also
			// notifies betAmountUpdatedCallback.
			betAmountHandler.Setup(this, OnBetAmountUpdated, SetComponentInteractable, OnBetRelatedButtonClicked);
		}

		public void SetupAvailableBetAmount(List<long> availableBetAmounts) {
			betAmountHandler.SetAvailableBetAmounts(availableBetAmounts);
		}

		public bool SetDefaultLineBetAmount(long amount) {
			return betAmountHandler.SetDefaultLineBetAmounts(amount);
		}

		public void SetCallbacks(
			Action<int> startSpinButtonClickedCallback,
			Action stopSpinButtonClickedCallback,
			Action<int> autoSpinDropDownValueChangedCallback,
			Action<bool> fastSpinToggleValueChangedCallback,
			Action stopAutoSpinButtonClickedCallback,
			Action<long> betAmountUpdatedCallback,
			Action changeBetButtonClickedCallback,
			Action winAmountPresentCompletedCallback) {
			SetCallbacks(
				OnStartSpinButtonClicked,
				OnStopSpinButtonClicked,
				winAmountPresentCompletedCallback);
			this.startSpinButtonClickedCallback = startSpinButtonClickedCallback;
			this.stopSpinButtonClickedCallback = stopSpinButtonClickedCallback;
			this.autoSpinDropDownValueChangedCallback = autoSpinDropDownValueChangedCallback;
			this.fastSpinToggleValueChangedCallback = fastSpinToggleValueChangedCallback;
			this.stopAutoSpinButtonClickedCallback = stopAutoSpinButtonClickedCallback;
			this.betAmountUpdatedCallback = betAmountUpdatedCallback;
			this.changeBetButtonClickedCallback = changeBetButtonClickedCallback;
		}

		/// <summary>
		/// The bulk list holds the bet buttons, the toggle and the dropdown; the stop-auto button
		/// is not in it, so bulk enable and disable leave it alone.
		/// </summary>
		protected override Selectable[] GetAllInteractableComponents() {
			Selectable[] betAmountHandlerComponents = betAmountHandler.GetAllInteractableComponents();
			List<Selectable> components = new List<Selectable>();
			for (int i = 0; i < betAmountHandlerComponents.Length; i++) {
				components.Add(betAmountHandlerComponents[i]);
			}
			components.Add(fastSpinToggle);
			components.Add(autoSpinDropDown.GetSelectable());
			return components.ToArray();
		}

		public override void SetAllInteractableEnable(bool enable, Selectable[] exceptions = null) {
			base.SetAllInteractableEnable(enable, exceptions);
			// A bulk enable would also enable the bet buttons at the ends of the range; the
			// refresh turns those back off.
			if (enable) {
				betAmountHandler.RefreshCurrentBetIndex();
			}
		}

		private void OnBetAmountUpdated(long amount) {
			if (null != betAmountUpdatedCallback) {
				betAmountUpdatedCallback(amount);
			}
			SetBetAmountText(amount);
		}

		public int GetCurrentBetAmountIndex() {
			return betAmountHandler.GetCurrentBetIndex();
		}

		public void SetFastSpinToggle(bool isOn) {
			// Unity's Toggle fires onValueChanged when isOn changes, so this also reaches
			// fastSpinToggleValueChangedCallback.
			fastSpinToggle.isOn = isOn;
		}

		public void UpdateAvailableBetAmount(List<long> availableBetAmounts) {
			betAmountHandler.SetAvailableBetAmounts(availableBetAmounts);
		}

		public void SetFastSpinToggleEnable(bool enable) {
			SetComponentInteractable(fastSpinToggle, enable);
		}

		public void SetAutoSpinDropDownEnable(bool enable) {
			if (autoSpinDropDown.GetSelectable() == null) {
				return;
			}
			SetComponentInteractable(autoSpinDropDown.GetSelectable(), enable);
		}

		public void SetStopAutoSpinButtonActivate(bool activate) {
			if (stopAutoSpinButton == null) {
				return;
			}
			stopAutoSpinButton.gameObject.SetActive(activate);
		}

		public void SetStopAutoSpinButtonEnable(bool enable) {
			SetComponentInteractable(stopAutoSpinButton, enable);
		}

		public void SetBetAmountHandlerComponentsEnable(bool enable) {
			betAmountHandler.SetComponentsEnable(enable);
		}

		/// <summary>
		/// -1 means unlimited: the infinity sprite if one is assigned, otherwise the "∞" text.
		/// Other counts are shown minus one, so 5 displays "4".
		/// </summary>
		public void SetAutoSpinRemainingCountText(int count) {
			if (count == -1) {
				if (infinitySprite != null) {
					SetAutoSpinRemainingCountText(infinitySprite);
				}
				else {
					SetAutoSpinRemainingCountText("∞");
				}
				return;
			}
			SetAutoSpinRemainingCountText((count - 1).ToString());
		}

		/// <summary>
		/// The text and image overloads each show their own element and hide the other.
		/// </summary>
		private void SetAutoSpinRemainingCountText(string text) {
			if (null == autoSpinRemainingCountText) {
				return;
			}
			autoSpinRemainingCountText.gameObject.SetActive(true);
			autoSpinRemainingCountImage.gameObject.SetActive(false);
			autoSpinRemainingCountText.text = text;
		}

		private void SetAutoSpinRemainingCountText(Sprite image) {
			if (null == autoSpinRemainingCountImage) {
				return;
			}
			autoSpinRemainingCountText.gameObject.SetActive(false);
			autoSpinRemainingCountImage.gameObject.SetActive(true);
			autoSpinRemainingCountImage.sprite = image;
		}
			
		private void OnAutoSpinDropdownValueChanged(int selectedItemIndex) {
			if (null != autoSpinDropDownValueChangedCallback) {
				autoSpinDropDownValueChangedCallback(selectedItemIndex);
			}
		}

		private void OnFastSpinToggled(bool isOn) {
			if (null != fastSpinToggleValueChangedCallback) {
				fastSpinToggleValueChangedCallback(isOn);
			}
		}

		private void OnStartSpinButtonClicked() {
			if (null != startSpinButtonClickedCallback) {
				startSpinButtonClickedCallback(betAmountHandler.CurrentBetIndex);
			}
		}

		private void OnStopSpinButtonClicked() {
			if (null != stopSpinButtonClickedCallback) {
				stopSpinButtonClickedCallback();
			}
		}

		private void OnStopAutoSpinButtonClicked(SelectableEventReactor parameter, object[] parameters) {
			if (null != stopAutoSpinButtonClickedCallback) {
				stopAutoSpinButtonClickedCallback();
			}
		}

		private void OnBetRelatedButtonClicked() {
			// Not null-checked, so SetCallbacks must run before any bet button is clicked.
			changeBetButtonClickedCallback();
		}

		/// <summary>
		/// parameter[0] must be a bool, or the cast throws; as with SetFastSpinToggle, a change
		/// reaches the fast-spin callback.
		/// </summary>
		public void EventSetFastspin(object[] parameter) {
			fastSpinToggle.isOn = (bool) parameter[0];
		}
	}
}
