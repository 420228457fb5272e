/*
 * Slides a help panel in and out with a LeanTween move and switches which help page shows by
 * scaling pages between zero and one. Show(index, useCloseButton) swaps the page directly and asks
 * the top UI bar to open help, or, if help is already open, slides the panel out, swaps the page
 * in the completion callback and slides it back in. ShowCloseButton swaps the close button against
 * the left and right page buttons and picks the background.
 */
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine {
	public class HelpManagerV2 : HelpManagerV1 {
		public GameObject normalBackground;
		public GameObject extendedBackground;
		public GameObject closeButton;

		protected float showPositionY;
		private tk2dUIItem helpCloseButton;

		protected override void Awake () {
			base.Awake ();
			helpCloseButton = closeButton.GetComponent<tk2dUIItem> ();

			// Every page stays active, so only its scale decides whether it is visible.
			for (int x = 0; x < helpDetails.Length; x++) {
				helpDetails [x].SetActive (true);
			}
		}

		protected override void Start () {
			base.Start ();
			ShowCloseButton (false);
		}

		protected override void OnEnable () {
			base.OnEnable ();
			helpCloseButton.OnClick += ClosePopUp;
		}

		protected override void OnDisable () {
			base.OnDisable ();
			helpCloseButton.OnClick -= ClosePopUp;
		}

		public void ClosePopUp () {
			audioManager.UIButtonSfx (audioManager.clip.topUIBtnSfx);
			SM_TopUIBarManager.Instance.ClearAllPopUp ();
		}

		public override void Show (bool isShow = true) {
			Show (isShow, null);
		}

		public virtual void Show (bool isShow = true, Action showFinishAction = null) {
			// The panel moves to showPositionY when showing and to 3.5 when hiding, z fixed at -3,
			// over 0.25 seconds; the close button is reset only once a hide has finished.
			LeanTween.move (gameObject, new Vector3 (0f, isShow ? showPositionY : 3.5f, -3f), 0.25f).setEase (LeanTweenType.easeInOutQuad).setOnComplete (() => {
				if (!isShow) {
					ShowCloseButton (false);
				}
				if (showFinishAction != null) {
					showFinishAction ();
				}
			});
		}

		public virtual void ShowCloseButton (bool isShow) {
			if (closeButton != null) {
				closeButton.SetActive (isShow);
			}
			if (slotMachineHelpLeftButton != null) {
				slotMachineHelpLeftButton.SetActive (!isShow);
			}
			if (slotMachineHelpRightButton != null) {
				slotMachineHelpRightButton.SetActive (!isShow);
			}

			// The backgrounds switch only when both are assigned, with the extended one paired
			// with the close button.
			if (normalBackground != null && extendedBackground != null) {
				normalBackground.SetActive (!isShow);
				extendedBackground.SetActive (isShow);
			}
		}

		public override void Show (int index, bool useCloseButton) {
			// With three pages, index 3 or -1 logs an error and changes nothing.
			if (index < 0 || index >= helpDetails.Length) {
				Debug.LogError ("Index out of range - index : " + index);
				return;
			} else {
				if (SM_TopUIBarManager.Instance.inHelp) {
					// The old page is swapped only after the panel has slid off screen.
					Show (false, () => {
						audioManager.UIButtonSfx (audioManager.clip.topUIBtnSfx);
						helpDetails [helpDetailsNumber].transform.localScale = Vector3.zero;
						helpDetailsNumber = index;
						helpDetails [helpDetailsNumber].transform.localScale = Vector3.one;

						ShowCloseButton (useCloseButton);
						Show ();
					});
				} else {
					helpDetails [helpDetailsNumber].transform.localScale = Vector3.zero;
					helpDetailsNumber = index;
					helpDetails [helpDetailsNumber].transform.localScale = Vector3.one;

					ShowCloseButton (useCloseButton);
					SM_TopUIBarManager.Instance.PressHelpButton ();
				}
			}
		}
	}
}
