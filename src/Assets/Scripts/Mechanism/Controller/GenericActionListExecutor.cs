/*
 * Runs a list of steps one after another on coroutines, each step waiting for the previous one to
 * finish. A step is either a coroutine factory or a plain action paired with a wait condition, and
 * a skip flag or pre-execute predicate can pass over it. Callbacks report each index as it starts
 * and finishes. A completion callback runs once the list ends without looping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class GenericActionListExecutor : MonoBehaviour
	{
		public class ActionProperties
		{
			public Func<IEnumerator> action;

			Action nonCoroutineAction;
			Func<bool> nonCoroutinePredicate;
			Func<bool> preExecutePredicate;
			bool skip;

			public ActionProperties(Func<IEnumerator> action)
			{
				this.action = action;
			}

			/// <summary>
			/// Wraps a plain action so it can run as a step: the action runs at once, then the step
			/// waits while predicate returns true.
			/// </summary>
			public ActionProperties(Action action, Func<bool> predicate)
			{
				this.nonCoroutineAction = action;
				this.nonCoroutinePredicate = predicate;
				this.action = NonCoroutineCompentator;
			}

			public void SetPreExecutePredicate(Func<bool> preExecutePredicate)
			{
				this.preExecutePredicate = preExecutePredicate;
			}

			public void SetSkip(bool skip)
			{
				this.skip = skip;
			}
			
			public IEnumerator NonCoroutineCompentator()
			{
				nonCoroutineAction();
				return new WaitWhile(nonCoroutinePredicate);
			}

			/// <summary>
			/// A pre-execute predicate, once set, takes precedence over the skip flag.
			/// </summary>
			public bool ShouldSkip()
			{
				if (preExecutePredicate == null)
					return skip;
				else
					return preExecutePredicate();
			}
		}

		Coroutine actionCoroutine;
		Coroutine executingActionCoroutine;
		Action completedCallback;

		public Action<int> progreeStartingCallback;
		public Action<int> progressReportingCallback;

		bool actioInterupted;
		int currentExecutingIndex;

		public int CurrentExecutingIndex
		{
			get { return currentExecutingIndex; }
		}

		/// <summary>
		/// Starting a new list stops the previous list's driving coroutine and replaces its
		/// completion callback.
		/// </summary>
		public void ExecuteAction(List<ActionProperties> actionList, bool looping = false, Action completedCallback = null)
		{
			actioInterupted = false;
			this.completedCallback = completedCallback;

			if (actionCoroutine != null)
				StopCoroutine(actionCoroutine);

			actionCoroutine = StartCoroutine(PerformActionCoroutine(actionList, looping));
		}

		/// <summary>
		/// Stopping both coroutines means the completion callback is not invoked.
		/// </summary>
		public void StopExecution()
		{
			if (executingActionCoroutine != null)
				StopCoroutine(executingActionCoroutine);

			if (actionCoroutine != null)
				StopCoroutine(actionCoroutine);

			actioInterupted = true;
		}

		IEnumerator PerformActionCoroutine(List<ActionProperties> actionList, bool looping)
		{
			do
			{
				bool yielded = false;
				for (int i = 0; i < actionList.Count; i++)
				{
					currentExecutingIndex = i;

					if (!actionList[i].ShouldSkip())
						executingActionCoroutine = StartCoroutine(actionList[i].action());

					if (progreeStartingCallback != null)
						progreeStartingCallback(i);

					// The skip test runs a second time here; the step is awaited only when both
					// checks say it is not skipped.
					if (!actionList[i].ShouldSkip())
					{
						yielded = true;
						yield return executingActionCoroutine;
					}

					if (progressReportingCallback != null)
						progressReportingCallback(i);

					// break ends only the current pass; with looping the do-while still starts
					// another pass.
					if (actioInterupted)
						break;
				}

				// When every step was skipped, this yield makes each looping pass wait a frame, so
				// the loop does not run again and again within one frame.
				if (looping && !yielded)
					yield return null;
			} while (looping);

			if (completedCallback != null)
				completedCallback();
		}
	}
}
