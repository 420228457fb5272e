/*
 * Nested helpers and enums for SlotMachineController's spin flow. ReSpinHandler sends a spin
 * request that suits the current layout and holds a one-shot respin flag, which later presentation
 * queries read and clear. AutoSpinHandler counts down a run of automatic spins and asks for each
 * next spin through requestSpinAction after a coroutine delay on the MonoBehaviour given to Setup.
 * LineBetHandler chooses the line bet during setup and may restore a kept bet once every triggered
 * event is fulfilled. SkipPresentHandler forwards skip-present changes only when the state flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DrataVik.Slot;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI
{
	public partial class SlotMachineController : DrataVik.Slot.SlotMachineGame
	{
		/// <summary>
		/// Its settings come from the inspector, and Setup must supply requestSpinAction before
		/// HandleRespin is called.
		/// </summary>
		[System.Serializable]
		public class ReSpinHandler
		{
			public enum HandleMethod
			{
				/// <summary>
				/// Handling respin request with method according to current layout
				/// Eg .Spin -> requestSpin & FreeSpin -> requestFreeSpin
				/// </summary>
				SendDefaultSpinRequest,
			}

			[SerializeField]
			HandleMethod handleMethod;

			[SerializeField]
			bool useCustomResultPresentation;
			[SerializeField]
			bool skipReelSpinPresentation;
			[SerializeField]
			bool resultPresentSkippable;

			[SerializeField]
			bool useAccumulateWinAmountForWinEvent;

			[SerializeField]
			bool disableBalanceUpdate;
			
			Action<NetworkRequestHandler.RequestType, object[]> requestSpinAction;
			bool respinRequested;

			public void Setup(Action<NetworkRequestHandler.RequestType, object[]> requestSpinAction)
			{
				this.requestSpinAction = requestSpinAction;
			}

			public void HandleRespin(MainLayoutHandler.Layout currentLayout)
			{
				this.respinRequested = true;

				switch (handleMethod)
				{
					case HandleMethod.SendDefaultSpinRequest:
						// Layouts other than Normal and FreeSpin still set the respin flag but
						// send no request.
						if (currentLayout == MainLayoutHandler.Layout.Normal)
						{
							requestSpinAction(NetworkRequestHandler.RequestType.Spin, null);
						}
						else if (currentLayout == MainLayoutHandler.Layout.FreeSpin)
						{
							requestSpinAction(NetworkRequestHandler.RequestType.FreeSpin, null);
						}
						break;
				}
			}

			/// <summary>
			/// This consumes the flag. It returns "ReSpin" only when a respin is pending and custom
			/// presentation is enabled, and an empty key otherwise. After the call,
			/// ShouldSkipReelSpin and ReSpinRequested report false until the next HandleRespin.
			/// </summary>
			public string ResolvePostReelStopPresentKey()
			{
				if (this.respinRequested)
				{
					this.respinRequested = false;
					if (useCustomResultPresentation)
						return "ReSpin";
				}

				return "";
			}

			public bool ShouldSkipReelSpin()
			{
				if (this.respinRequested && this.skipReelSpinPresentation)
					return true;
				else
					return false;
			}

			public bool UseAccumulateWinAmountForWinEvent
			{
				get { return useAccumulateWinAmountForWinEvent; }
			}

			public bool DisableBalanceUpdate
			{
				get { return disableBalanceUpdate; }
			}

			public bool ReSpinRequested
			{
				get { return respinRequested; }
			}
		}

		public class SpinData
		{
			public MainLayoutHandler.Layout layout;
			public bool isReSpin;
			public bool isLastRespin;
		}

		[System.Serializable]
		public class AutoSpinHandler : FlowExecutor
		{
			/// <summary>
			/// The identifier and parameter given to ExecuteAutoSpin are sent unchanged with every
			/// spin request of the run.
			/// </summary>
			int spinIdentifier;
			public object spinParameter;

			/// <summary>
			/// The number of spins still to run. A value of -1 is never decremented, so the run
			/// continues until it is stopped or killed.
			/// </summary>
			int remainingSpinCount;
			bool autoSpining;
			bool interuptSpin;

			MonoBehaviour monoAuthority;
			Coroutine delayCr;

			int markedRemainingCount;

			/// <summary>
			/// In shell mode this handler starts no delay and does not count spins by itself, so
			/// the caller must call DoSpinCountIncrementHandler(true) to advance.
			/// </summary>
			[SerializeField]
			bool shellMode;
			public Action<int, object> requestSpinAction;
			public Action autoSpinStartedCallback;
			public Action autoSpinFinishedCallback;
			public Action<int> spinCountChangedCallback;
			public Action stopAutoSpinRequestedCallback;


			public int RemainingSpinCount
			{
				get { return remainingSpinCount; }
			}

			// One exmaple scenario to use this is:
			// 1. use AddSpinCount to add more spin count
			// 2. use MarkRemainingCount to mark the remaning count before the AddSpinCount
			// 3. killing the auto spin with "KillAutoSpin(true)" to review the spin numbers
			// 4. Re-start the AutoSpin with the markedRemainingCount  as it remembers the remaining count before the addition in the beginning
			public int MarkedRemainingCount
			{
				get { return markedRemainingCount; }
			}

			public void Setup(MonoBehaviour monoAuthority)
			{
				this.monoAuthority = monoAuthority;
			}

			/// <summary>
			/// Example: with count 3, the first spin is requested here. Later iterations drop the
			/// count to 2 and then 1, requesting a spin each time, and the drop to 0 ends the run,
			/// so three spins are made. A count of 0 is stored but starts nothing and fires no
			/// callback.
			/// </summary>
			public void ExecuteAutoSpin(int count, int spinIdentifier, object spinParameter)
			{
				this.remainingSpinCount = count;
				this.spinIdentifier = spinIdentifier;
				this.spinParameter = spinParameter;

				if (remainingSpinCount == 0)
					return;

				if (spinCountChangedCallback != null)
					spinCountChangedCallback(this.remainingSpinCount);

				interuptSpin = false;
				autoSpining = true;

				if (autoSpinStartedCallback != null)
					autoSpinStartedCallback();

				if (requestSpinAction != null)
					requestSpinAction(spinIdentifier, spinParameter);
			}

			public void AutoSpinNextInterationHandler(float delay)
			{
				if (!autoSpining)
					return;

				Debug.Log("SlotMachineController -> AutoSpinHandler -> AutoSpinNextInterationHandler(" + delay + ")");

				// Stopping any pending delay first keeps at most one delayed iteration alive.
				if (delayCr != null)
					monoAuthority.StopCoroutine(delayCr);

				if(!this.shellMode)
					delayCr = monoAuthority.StartCoroutine(DoRespin(delay));
			}

			public void SetShellMode(bool shellMode)
			{
				this.shellMode = shellMode;
			}

			private IEnumerator DoRespin(float delay)
			{
				if (!autoSpining)
					yield break;

				yield return new WaitForSeconds(delay);

				// Checked again because the run may have been killed during the wait.
				if (autoSpining)
					DoSpinCountIncrementHandler();
			}

			public void DoSpinCountIncrementHandler(bool ignoreShellMode = false)
			{
				if (shellMode && !ignoreShellMode)
					return;

				// An interrupted spin is not counted, because StopAutoSpin has already set the
				// count to 0.
				if (autoSpining && remainingSpinCount != -1 && !interuptSpin)
					remainingSpinCount--;

				if (spinCountChangedCallback != null)
					spinCountChangedCallback(this.remainingSpinCount);

				// Either case ends the run and clears the interruption before
				// autoSpinFinishedCallback is called.
				if (remainingSpinCount == 0 || interuptSpin)
				{
					autoSpining = false;
					interuptSpin = false;

					if (autoSpinFinishedCallback != null)
						autoSpinFinishedCallback();
				}
				else
				{
					if (requestSpinAction != null)
						requestSpinAction(spinIdentifier, spinParameter);
				}
			}

			public void StopAutoSpin()
			{
				// Only the first stop during a running run has any effect. The run stays active,
				// so the next iteration finishes it and fires autoSpinFinishedCallback.
				if (autoSpining && !interuptSpin)
				{
					stopAutoSpinRequestedCallback();
					interuptSpin = true;	
					remainingSpinCount = 0;
				}
			}

			public void KillAutoSpin(bool markBeforeKill = false)
			{
				// Unlike StopAutoSpin, this ends the run at once without calling
				// autoSpinFinishedCallback. With markBeforeKill, a nonzero count is saved to
				// MarkedRemainingCount.
				if (markBeforeKill && remainingSpinCount != 0)
					MarkRemainingCount();

				autoSpining = false;
				interuptSpin = false;
				remainingSpinCount = 0;

				if (delayCr != null)
					monoAuthority.StopCoroutine(delayCr);
			}

			/// <summary>
			/// Runs the next iteration now instead of after the delay.
			/// </summary>
			public void SkipDelay()
			{
				if (!autoSpining)
					return;

				if (delayCr != null)
					monoAuthority.StopCoroutine(delayCr);

				DoSpinCountIncrementHandler();
			}

			public bool IsAutoSpining()
			{
				return autoSpining;
			}

			public bool IsSpinInterupted()
			{
				return interuptSpin;
			}

			/// <summary>
			/// Changes the count directly and does not fire spinCountChangedCallback.
			/// </summary>
			public void AddSpinCount(int extraCount)
			{
				this.remainingSpinCount += extraCount;
			}

			public void SetSpinCount(int targetCount)
			{
				this.remainingSpinCount = targetCount;
			}
			
			public void MarkRemainingCount()
			{
				markedRemainingCount = remainingSpinCount;
			}

			public void ResetRemainingCountMarking()
			{
				markedRemainingCount = 0;
			}
		}

		public class LineBetHandler : FlowExecutor
		{
			List<CrucialEventConditionChecker.CrucialEventType> remainingEvents;
			bool activated;
			long keptLineBet;

			SlotDataController slotDataController;
			MonoBehaviour monoAuthority;
			Action<long, bool> updateBetTextAction;

			public void Setup(List<CrucialEventConditionChecker.CrucialEventType> triggeredEvents, SlotDataController slotDataController, Action<long, bool> updateBetTextAction, MonoBehaviour monoAuthority)
			{
				this.slotDataController = slotDataController;
				this.monoAuthority = monoAuthority;
				this.updateBetTextAction = updateBetTextAction;

				var mData = slotDataController.GetMDataClone;

				// With no triggered events, the current bet is used if it is among the available
				// amounts. Otherwise the default is used if that is available. When neither is
				// available, no bet is set and FireError is called.
				if (triggeredEvents.Count == 0)
				{
					long targetLineBet = 0;
					if (CommonFunction.IsListContainsItem(slotDataController.AvailableBetAmounts, slotDataController.LineBet))
					{
						targetLineBet = slotDataController.LineBet;
					}
					else if (CommonFunction.IsListContainsItem(slotDataController.AvailableBetAmounts, mData.defaultLineBet))
					{
						targetLineBet = mData.defaultLineBet;
					}

					if (targetLineBet != 0)
					{
						UpdateLineBet(targetLineBet, true);
					}
					else
					{
						FireError(40701);
					}
				}
				else
				{
					// With triggered events, the current bet is applied even when it is not
					// available. If it also differs from a nonzero default, the default is kept so
					// it can be restored later.
					if (slotDataController.LineBet != mData.defaultLineBet &&
						mData.defaultLineBet != 0 &&
						!CommonFunction.IsListContainsItem(slotDataController.AvailableBetAmounts, slotDataController.LineBet))
					{
						activated = true;
						keptLineBet = slotDataController.GetMDataClone.defaultLineBet;
					}
					UpdateLineBet(slotDataController.LineBet, true);
				}

				// The list is kept by reference, so OnConditionFulfilled removes items from the
				// caller's list.
				remainingEvents = triggeredEvents;
			}

			public void OnConditionFulfilled(CrucialEventConditionChecker.CrucialEventType eventType)
			{
				if (!activated)
					return;

				if (!remainingEvents.Contains(eventType))
					return;

				remainingEvents.Remove(eventType);
			}

			/// <summary>
			/// Restores the kept default once every triggered event has been reported fulfilled,
			/// then stops tracking. Nothing happens unless Setup turned tracking on.
			/// </summary>
			public void OnDeactiveDetectionChecking()
			{
				if (!activated)
					return;

				if (remainingEvents.Count == 0)
				{
					UpdateLineBet(keptLineBet, true);
					activated = false;
				}
			}

			void UpdateLineBet(long amount, bool enforceUIBetOptions)
			{
				updateBetTextAction(amount, enforceUIBetOptions);
			}
		}

		/// <summary>
		/// setSkipPresentParameterAction must be assigned before use. It is called only when the
		/// activation state actually changes, so repeated calls do nothing.
		/// </summary>
		public class SkipPresentHandler
		{
			public Action<bool> setSkipPresentParameterAction;

			bool skipPresentActivated;

			public void ActiveSkipPresent()
			{
				if (!skipPresentActivated)
				{
					skipPresentActivated = true;
					setSkipPresentParameterAction(true);
				}
			}

			public void DeactiveSkipPresentChecking()
			{
				if (skipPresentActivated)
				{
					skipPresentActivated = false;
					setSkipPresentParameterAction(false);
				}
			}

			public bool SkipActivated
			{
				get { return this.skipPresentActivated; }
			}
		}

		public enum PreFreeSpinCustomActionIdentifier
		{
			SendRequest,
			SetFreeType,
			SetFreeSpinTotalCount,
		}

		/// <summary>
		/// Free spin flow variant.
		/// Normal is a full flow start from showing free spin trigger -> entering free spin with free spin intro-outro -> resuming back to the main game
		/// SkipedStarter is when "Skip Intro-outro Flag" is marked, flow will directly show the bonus scene with directly starting the free spin process 
		/// </summary>
		public enum FreeSpinFlowVariant
		{
			Normal, SkipedStarter
		}

		public enum SlotMachineState
		{
			Idle,
			SpinStarted,
			PresentSpining,
			PresentResult,
			ResultMatured,
			BackLobbyRequested
		}
	}
}
