/*
 * Animates reel symbols sliding between two local positions as a result presentation. Subclasses
 * decide availability and build the list of symbols and positions. ExecuteDropDown waits the
 * pre-delay, builds that list, then animates it either in one group or reel by reel with an
 * interval. It reports completion once every reel's group has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public abstract class DropDownPresentCandidate : CustomResultPresentCandidate {
		/// <summary>
		/// One symbol to move and the local positions it travels between; it is left exactly at
		/// endPos when its animation ends.
		/// </summary>
		public class DropDownCandidate
		{
			public ReelObjectSymbol symbolObject;
			public Vector3 startPos;
			public Vector3 endPos;

			public DropDownCandidate(ReelObjectSymbol symbolObject, Vector3 startPos, Vector3 endPos)
			{
				this.symbolObject = symbolObject;
				this.startPos = startPos;
				this.endPos = endPos;
			}
		}

		[SerializeField]
		private AnimationCurve symbolDropCurve;
		[SerializeField]
		private float symbolDropDuration;
		[SerializeField]
		private float betweenReelDropdownInterval;
		[SerializeField]
		protected ReelController reelController;
		[SerializeField]
		private float prePresentDelay;
		[SerializeField]
		private float postPresentDelay;
		[SerializeField]
		private TriggerEvent dropdownEvent;

		[SerializeField]
		private string onSymbolDropDownStartEventKey = "DropDown_Start";

		protected ReelObject[] reelObjects;
		protected SlotDataController slotData;

		private bool presentationValid = false;

		[Serializable]
		public class TriggerEvent
		{
			public UnityEvent onPreDropDown = new UnityEvent();
			public UnityEvent onStartDropDown;
			public UnityEvent onIndividualReelDropDown = new UnityEvent();
			public UnityEvent onFinishDropDown;

			public BoolEvent reportDropDownAvailabilityEvent;
		}

		/// <summary>
		/// The reel array is cached once, so reelController has to be assigned before Awake runs.
		/// </summary>
		private void Awake()
		{
			reelObjects = reelController.GetReelObjects();
		}

		public void UpdatePrePresentDelay(float value)
		{
			prePresentDelay = value;
		}

		protected override void ExecutePrePresentation()
		{
			// Validity is decided once here, and both IsPresentationAvailable and
			// ExecutePresentation reuse it for the rest of the round.
			presentationValid = IsDropDownPresentationAvailable();
			if (presentationValid && dropdownEvent != null)
				dropdownEvent.onPreDropDown.Invoke();
		}

		protected override bool IsPresentationAvailable() => presentationValid;

		protected override void ExecutePresentation()
		{
			// When not valid no coroutine starts; the base PresentationCompleted still returns
			// true because the recorded availability is false.
			if(presentationValid)
				StartCoroutine(ExecuteDropDown());
		}

		public abstract List<DropDownCandidate> ConstructDropDownCandidates();

		public abstract bool IsDropDownPresentationAvailable();

		/// <summary>
		/// True when any cell of the first result's hitStatus is nonzero; for example {{0,0},{0,3}}
		/// returns true at [1][1]. A null or empty ResultData returns false.
		/// </summary>
		protected bool HasHittedIndex()
		{
			if (reelController.ResultData == null || reelController.ResultData.Length == 0)
				return false;

			int[][] hittedIndex = reelController.ResultData[0].hitStatus;
			for (int i = 0; i < hittedIndex.Length; i++)
			{
				for (int j = 0; j < hittedIndex[i].Length; j++)
				{
					if (hittedIndex[i][j] != 0)
						return true;
				}
			}
			return false;
		}

		IEnumerator ExecuteDropDown()
		{
			if (prePresentDelay != 0)
				yield return new WaitForSeconds(prePresentDelay);

			// Candidates are built after the pre-delay, so subclasses read reel state as it is at
			// that moment.
			List<DropDownCandidate> dropDownCandidates = ConstructDropDownCandidates();

			if (dropdownEvent != null)
			{
				// With dropdownEvent set, an empty list reports false and completes without
				// animating or raising onFinishDropDown; without it, an empty list still goes
				// through the animation path.
				dropdownEvent.reportDropDownAvailabilityEvent.Invoke(dropDownCandidates.Count != 0);

				if (dropDownCandidates.Count == 0)
				{
					NotifyPresentationCompleted();
					yield break;
				}

				dropdownEvent.onStartDropDown.Invoke();
			}

			// Staggered mode visits reels 0 to N-1 in order and groups candidates whose
			// ResultIndex.x equals the current reel.
			if (betweenReelDropdownInterval != 0)
			{
				int executedReelCount = 0;
				// Reels without candidates count as finished at once so the final wait can reach
				// the reel count. For example, with 5 reels and drops on reels 1 and 3, reels 0, 2
				// and 4 count immediately and 1 and 3 count through callbacks, giving 5.
				int reelDropCompletedCount = 0;

				while (executedReelCount < reelController.GetReelObjects().Length)
				{
					bool containIndex = false;
					List<DropDownCandidate> tempCandidates = new List<DropDownCandidate>();

					for (int i = 0; i < dropDownCandidates.Count; i++)
					{
						if (dropDownCandidates[i].symbolObject.ResultIndex.x == executedReelCount)
						{
							tempCandidates.Add(dropDownCandidates[i]);
							containIndex = true;
						}
					}

					if (containIndex)
					{
						if (dropdownEvent != null)
							dropdownEvent.onIndividualReelDropDown.Invoke();

						StartCoroutine(ApplyDropDownOnReel(tempCandidates, () => reelDropCompletedCount++));
						// Only reels that actually drop add the interval, so empty reels cost no
						// time.
						yield return new WaitForSeconds(betweenReelDropdownInterval);
					}
					else
					{
						reelDropCompletedCount++;
					}
					executedReelCount++;
				}
				// Waits until every reel's group coroutine has called back.
				yield return new WaitUntil(() => reelDropCompletedCount >= reelController.GetReelObjects().Length);
			}
			else
			{
				// With a zero interval, all candidates move together in a single coroutine.
				bool dropFinished = false;

				StartCoroutine(ApplyDropDownOnReel(dropDownCandidates, () => dropFinished = true));

				yield return new WaitUntil(() => dropFinished);
			}


			if (postPresentDelay != 0)
				yield return new WaitForSeconds(postPresentDelay);

			// Completion is flagged before onFinishDropDown is raised.
			NotifyPresentationCompleted();

			if (dropdownEvent != null)
				dropdownEvent.onFinishDropDown.Invoke();
		}

		IEnumerator ApplyDropDownOnReel(List<DropDownCandidate> targetCandidates, Action callback)
		{
			for(int i = 0; i < targetCandidates.Count; i++)
			{
				targetCandidates[i].symbolObject.FireEvent(onSymbolDropDownStartEventKey);
			}

			float droppingDownCounter = 0;

			while (droppingDownCounter < symbolDropDuration)
			{
				droppingDownCounter += Time.deltaTime;
				// The curve is sampled at elapsed / duration; for example, with a 0.5 s duration
				// and 0.25 s elapsed it reads curve(0.5). LerpUnclamped lets curve values outside
				// 0 to 1 overshoot the end points. A zero duration skips the loop and snaps
				// straight to the end.
				float swapFactor = symbolDropCurve.Evaluate(droppingDownCounter / symbolDropDuration);

				for(int i = 0; i < targetCandidates.Count; i++)
				{
					DropDownCandidate candidate = targetCandidates[i];
					candidate.symbolObject.transform.localPosition = Vector3.LerpUnclamped(candidate.startPos, candidate.endPos, swapFactor);
				}

				yield return null;
			}

			// The last sampled frame can overshoot t = 1, so each symbol is snapped exactly onto
			// endPos.
			for (int i = 0; i < targetCandidates.Count; i++)
			{
				DropDownCandidate candidate = targetCandidates[i];
				candidate.symbolObject.transform.localPosition = candidate.endPos;
			}

			callback();
		}
	}
}
