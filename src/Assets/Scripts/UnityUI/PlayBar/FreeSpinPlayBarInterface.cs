/*
 * Drives the free-spin play bar: a start-free-spin button, a running total win, the remaining spin
 * count and an optional multiplier badge, layered on PlayBarInterface. SetCallbacks hands the base
 * class this class's own spin and stop handlers, then stores the caller's actions, so base clicks
 * reach the caller through null-checked forwarders. The total win is kept by a UITextNumberSlider
 * on the text, whose TargetedValue is the running sum that updates, resets and reads all share.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar {
	public class FreeSpinPlayBarInterface : PlayBarInterface {
		[SerializeField]
		private Button startFreeSpinButton;

		[SerializeField]
		private Text totalWinAmountText;

		[SerializeField]
		private Text freeSpinLeftText;

		[SerializeField]
		private Text multiplierText;

		[SerializeField]
		private GameObject multiplierObject;

		public Button StartFreeSpinButton {
			get { return startFreeSpinButton; }
		}

		private Action startFreeSpinButtonClickedCallback;
		private Action startSpinButtonClickedCallback;
		private Action stopSpinButtonClickedCallback;

		protected override void Awake() {
			base.Awake();
		}

		/// <summary>
		/// Call once per setup, because each call adds one more onClick listener to the
		/// start-free-spin button.
		/// </summary>
		public void SetCallbacks(
			Action startFreeSpinButtonClickedCallback,
			Action startSpinButtonClickedCallback,
			Action stopSpinButtonClickedCallback,
			Action winAmountPresentCompletedCallback) {
			SetCallbacks(
				OnStartSpinButtonClicked,
				OnStopSpinButtonClicked,
				winAmountPresentCompletedCallback);
			this.startFreeSpinButtonClickedCallback = startFreeSpinButtonClickedCallback;
			this.startSpinButtonClickedCallback = startSpinButtonClickedCallback;
			this.stopSpinButtonClickedCallback = stopSpinButtonClickedCallback;
			startFreeSpinButton.onClick.AddListener(OnStartFreeSpinButtonClicked);
		}

		/// <summary>
		/// Only the start-free-spin button is returned, so interactable toggling through the base
		/// class affects just that button here.
		/// </summary>
		protected override Selectable[] GetAllInteractableComponents() {
			return new Selectable[] {
				startFreeSpinButton
			};
		}

		public void SetStartFreeSpinButtonActive(bool toActive) {
			startFreeSpinButton.gameObject.SetActive(toActive);
		}

		public void SetStartFreeSpinButtonEnable(bool toEnable) {
			SetComponentInteractable(startFreeSpinButton, toEnable);
		}

		/// <summary>
		/// The amount is added to the slider's target rather than replacing it. Example: text shows
		/// "1,200", target is 1500 and amount is 300, so the number slides from 1200 to 1800.
		/// Unparsable text starts the slide at 0.
		/// </summary>
		public void SetTotalWinAmountText(long amount) {
			long currentAmount = 0;
			if (!long.TryParse(totalWinAmountText.text.Replace(",", ""), out currentAmount)) {
				currentAmount = 0;
			}
			totalWinAmountText.GetComponent<UITextNumberSlider>().SlideNumber(currentAmount, totalWinAmountText.GetComponent<UITextNumberSlider>().TargetedValue + amount);
		}

		public void SetFreeSpinLeftText(int remainingSpinCount) {
			int remainingSpinCountInt = remainingSpinCount;
			// Negative counts are clamped, so -1 is shown as "0".
			if (remainingSpinCountInt < 0) {
				remainingSpinCountInt = 0;
			}
			freeSpinLeftText.text = remainingSpinCountInt.ToString();
		}

		/// <summary>
		/// Missing references make this a no-op. Zero or less hides the badge, and 3 shows "x3".
		/// </summary>
		public void SetMultiplierText(int multiplier) {
			if (null == multiplierObject || null == multiplierText) {
				return;
			}
			else if (multiplier <= 0) {
				multiplierObject.gameObject.SetActive(false);
				return;
			}
			multiplierText.text = "x" + multiplier.ToString();
			multiplierObject.gameObject.SetActive(true);
		}

		public void ResetTotalWinAmount() {
			totalWinAmountText.text = 0.ToString();
			if (totalWinAmountText.GetComponent<UITextNumberSlider>() != null) {
				// Resetting the target makes the next SetTotalWinAmountText add from zero instead
				// of the old sum.
				totalWinAmountText.GetComponent<UITextNumberSlider>().ResetTargetedValue();
			}
		}

		public long GetTotalWin() {
			long totalWinAmount = 0;
			string totalWinString = "";
			// The slider target is preferred because it is already the final value while the text
			// may still be animating. A failed parse leaves the result at 0.
			if (totalWinAmountText.GetComponent<UITextNumberSlider>() != null) {
				totalWinString = totalWinAmountText.GetComponent<UITextNumberSlider>().TargetedValue.ToString();
			}
			else {
				totalWinString = totalWinAmountText.text;
			}
			long.TryParse(totalWinString.Replace(",", ""), out totalWinAmount);
			return totalWinAmount;
		}

		private void OnStartFreeSpinButtonClicked() {
			if (null != startFreeSpinButtonClickedCallback) {
				startFreeSpinButtonClickedCallback();
			}
		}

		private void OnStartSpinButtonClicked() {
			if (null != startSpinButtonClickedCallback) {
				startSpinButtonClickedCallback();
			}
		}

		private void OnStopSpinButtonClicked() {
			if (null != stopSpinButtonClickedCallback) {
				stopSpinButtonClickedCallback();
			}
		}
	}
}
