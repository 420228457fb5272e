/*
 * Base for a custom result presentation step that subclasses fill in by deciding availability,
 * doing the pre-presentation work and running the presentation. PrePresentation clears the state
 * flags and raises its event. PresentationAvailable records the subclass answer, and
 * StartPresentation runs the work. PresentationCompleted is then polled until the subclass calls
 * NotifyPresentationCompleted.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public abstract class CustomResultPresentCandidate : MonoBehaviour {

		[SerializeField]
		private string presentGroupKey;
		[SerializeField]
		private TriggerEvent candidateEvent;

		private bool presentationAvailable = false;
		private bool presentationCompleted = false;
		

		protected abstract bool IsPresentationAvailable();
		protected abstract void ExecutePrePresentation();
		protected abstract void ExecutePresentation();

		public string PresentGroupKey => presentGroupKey;

		public void PrePresentation()
		{
			// Both flags are cleared here so a previous round's state cannot carry into this one;
			// availability is recorded only when PresentationAvailable is later called.
			presentationAvailable = false;
			presentationCompleted = false;

			if (candidateEvent != null)
				candidateEvent.onPrePresentation.Invoke();

			ExecutePrePresentation();
		}

		public void StartPresentation()
		{
			ExecutePresentation();

			if (candidateEvent != null)
				candidateEvent.onStartPresentation.Invoke();
		}

		public bool PresentationAvailable()
		{
			// The answer is cached because PresentationCompleted decides whether to wait based on
			// this stored value, not on a fresh query.
			presentationAvailable = IsPresentationAvailable();
			return presentationAvailable;
		}

		public bool PresentationCompleted()
		{
			// Returns false only while a presentation was reported available and has not yet
			// notified completion; if it was unavailable or never queried, it returns true at
			// once.
			if (presentationAvailable && !presentationCompleted)
				return false;

			// Reporting completion clears both flags, so any further call also returns true until
			// the next round.
			presentationAvailable = false;
			presentationCompleted = false;
			return true;
		}

		protected void NotifyPresentationCompleted()
		{
			presentationCompleted = true;
		}

		[Serializable]
		public class TriggerEvent
		{
			public UnityEvent onPrePresentation = new UnityEvent();
			public UnityEvent onStartPresentation;
		}

	}
}
