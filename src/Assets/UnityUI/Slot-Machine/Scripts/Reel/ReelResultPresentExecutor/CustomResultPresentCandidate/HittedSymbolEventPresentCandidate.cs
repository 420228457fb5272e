/*
 * Fires eventKey on every symbol whose cell in the first result is hit. The presentation counts as
 * available only when a hit exists at pre-presentation time. The coroutine waits prePresentDelay,
 * raises onStartHitPresentation, fires the symbol events, then waits presentDuration and reports
 * completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class HittedSymbolEventPresentCandidate : CustomResultPresentCandidate {
		[SerializeField]
		private string eventKey;
		[SerializeField]
		private float prePresentDelay;
		[SerializeField]
		private float presentDuration;

		[SerializeField]
		private ReelController reelController;

		[Header("Hitted Event")]
		[SerializeField]
		private UnityEvent onStartHitPresentation;
		

		private ReelObject[] reelObjects;

		private bool presentationValid = false;

		#region [ Override ResultPresentCandidate methods ]
		protected override void ExecutePrePresentation()
		{
			// This check indexes ResultData[0] directly, so a result must exist before
			// pre-presentation.
			presentationValid = HasHittedIndex();
		}

		protected override void ExecutePresentation()
		{
			// The coroutine starts even without hits; the hit list is then empty, so no symbol
			// events fire, though onStartHitPresentation still does.
			StartCoroutine(InvokeSymbolsWithHittedIndex());
		}

		protected override bool IsPresentationAvailable() => presentationValid;

		#endregion

		public void UpdatePrePresentDelay(float value)
		{
			prePresentDelay = value;
		}

		private void Awake()
		{
			reelObjects = reelController.GetReelObjects();
		}

		private bool HasHittedIndex()
		{
			int[][] hittedIndex = reelController.ResultData[0].hitStatus;
			for(int i = 0; i < hittedIndex.Length; i++)
			{
				for(int j = 0; j < hittedIndex[i].Length; j++)
				{
					if (hittedIndex[i][j] != 0)
						return true;
				}
			}
			return false;
		}

		IEnumerator InvokeSymbolsWithHittedIndex()
		{
			if(prePresentDelay != 0f)
				yield return new WaitForSeconds(prePresentDelay);

			if(onStartHitPresentation != null)
				onStartHitPresentation.Invoke();

			// get hitted index
			int[][] hittedIndex = reelController.ResultData[0].hitStatus;
			// All hit cells are collected as (reel, cell) pairs before any event fires.
			List<Vector2> hittedIndices = new List<Vector2>();
			for (int i = 0; i < hittedIndex.Length; i++)
			{
				for (int j = 0; j < hittedIndex[i].Length; j++)
				{
					if(hittedIndex[i][j] != 0)
						hittedIndices.Add(new Vector2(i, j));
				}
			}

			// Invoke symbol state change
			for(int i = 0; i < hittedIndices.Count; i++)
				reelController.GetSymbolObject((int)hittedIndices[i].x, (int)hittedIndices[i].y).FireEvent(eventKey);

			// yield wait
			yield return new WaitForSeconds(presentDuration);
			// When the presentation was unavailable, the base PresentationCompleted has already
			// returned true, so nothing waits on this call.
			NotifyPresentationCompleted();
		}

	}
}
