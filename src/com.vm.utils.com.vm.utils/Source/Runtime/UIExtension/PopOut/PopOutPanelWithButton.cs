/*
 * Adds a button to the panel that becomes interactable buttonEnableDelay seconds after activation.
 * A click makes it non-interactable and hides the panel after postClickHideDelay. Completion stops
 * any coroutine still pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
	public class PopOutPanelWithButton : PopOutPanel 
	{
		[SerializeField]
		Button buttonReference;
		[SerializeField]
		float buttonEnableDelay;
		[SerializeField]
		float postClickHideDelay = 0f;

		Coroutine enableButtonCoroutine = null;
		Coroutine hidePanelDelayCoroutine = null;

		protected override void ExecuteSetup (object[] parameters)
		{
			base.ExecuteSetup (parameters);
			// The button's listener is attached during setup, so clicks have no effect until Setup
			// has run.
			buttonReference.onClick.AddListener (OnButtonClicked);
		}

		protected override void ExecuteActive ()
		{
			base.ExecuteActive ();
			// Setting interactable to true is left to this coroutine alone; the button keeps its
			// current state until the delay passes.
			enableButtonCoroutine = StartCoroutine (SetButtonEnable ());
		}

		protected override void ExecuteCompleted ()
		{
			base.ExecuteCompleted ();
			// Stopping both coroutines keeps a late enable or a second Hide from firing after the
			// panel has completed.
			if (enableButtonCoroutine != null)
				StopCoroutine (enableButtonCoroutine);
			if (hidePanelDelayCoroutine != null)
				StopCoroutine (hidePanelDelayCoroutine);
		}

		void OnButtonClicked()
		{
			// Stopping the enable coroutine keeps a click made during the delay from being undone
			// when it later sets interactable back to true.
			if (enableButtonCoroutine != null)
				StopCoroutine (enableButtonCoroutine);
			buttonReference.interactable = false;
			hidePanelDelayCoroutine = StartCoroutine (PendingHidePanel ());
		}

		IEnumerator SetButtonEnable()
		{
			yield return new WaitForSeconds (buttonEnableDelay);
			buttonReference.interactable = true;
		}

		IEnumerator PendingHidePanel()
		{
			yield return new WaitForSeconds (postClickHideDelay);
			Hide ();
		}
	}
}
