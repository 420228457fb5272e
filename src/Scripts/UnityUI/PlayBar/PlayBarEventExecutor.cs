/*
 * Turns play bar events into typed calls. Setup binds each event type to a private handler on a
 * new GenericEventHandler, and ExecuteEvent fires events through it. Each handler unpacks its
 * positional parameters and calls a protected virtual Do method. Subclasses override the Do
 * methods, and a few base versions drive the PlayBarInterface given to Setup: they switch the bet
 * info win duration between normal and auto spin, and they disable or enable the stop spin button.
 * A coroutine tracked in winAmountKillCR clears the win amount shortly after a spin request unless
 * a winning result stops it first.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
	public abstract class PlayBarEventExecutor : MonoBehaviour
	{
	    /// <summary>
	    /// Seconds given to the bet info panel as win amount presentation time outside auto spin;
	    /// it is restored when auto spin ends.
	    /// </summary>
	    [SerializeField]
	    private float normalSpinBetInfoWinAmountPresentDuration = 4.0f;
        /// <summary>
        /// Shorter win presentation time applied while auto spin runs.
        /// </summary>
        [SerializeField]
	    private float autoSpinBetInfoWinAmountPresentDuration = 2.0f;
        /// <summary>
        /// Delay after a spin request before the old win amount text is reset.
        /// </summary>
        [SerializeField]
	    private float postSpinWinAmountAliveDuration = 1.5f;

        /// <summary>
        /// Created fresh on each Setup call, so calling ExecuteEvent before Setup throws on a null
        /// handler.
        /// </summary>
        private GenericEventHandler eventHandler;

        private PlayBarInterface uiInterface;
        /// <summary>
        /// Pending reset coroutine, or null when none is running; a new spin request or a winning
        /// result uses it to stop the reset.
        /// </summary>
        private Coroutine winAmountKillCR;

        /// <summary>
        /// Must run before any ExecuteEvent. It stores the interface used by the base Do methods,
        /// registers every handler, and calls DoSetup last so subclasses can add their own setup.
        /// </summary>
        public void Setup(PlayBarInterface playBarInterface)
        {
            uiInterface = playBarInterface;

            eventHandler = new GenericEventHandler();

            eventHandler.RegisterEvent(EventType.LoginSucced, OnLoginSucced);
            eventHandler.RegisterEvent(EventType.ApplyDefaultSpec, OnApplyDefaultSpec);
            eventHandler.RegisterEvent(EventType.LayoutSwitched, OnLayoutSwitched);
            eventHandler.RegisterEvent(EventType.SpinRequestSent, OnSpinRequestSent);
            eventHandler.RegisterEvent(EventType.AutoSpinStarted, OnAutoSpinStarted);
            eventHandler.RegisterEvent(EventType.AutoSpinCountUpdated, OnAutoSpinCountUpdated);
            eventHandler.RegisterEvent(EventType.AutoSpinStopRequested, OnAutoSpinStopRequested);
			eventHandler.RegisterEvent(EventType.AutoSpinEnded, OnAutoSpinEnded);
            eventHandler.RegisterEvent(EventType.ReceivedSpinResult, OnReceivedSpinResult);
            eventHandler.RegisterEvent(EventType.ReelReusltDisplayFinished, OnReelResultDisplayFinish);
			eventHandler.RegisterEvent(EventType.ReelResultDisplayMatured, OnReelResultDisplayMatured);
            eventHandler.RegisterEvent(EventType.LineStartedShowing, OnLineStartedShowing);
			eventHandler.RegisterEvent(EventType.PopOutConfirmedToTrigger, OnPopOutConfirmedToTrigger);
			eventHandler.RegisterEvent(EventType.PopOutCompleted, OnPopOutCompleted);
			eventHandler.RegisterEvent(EventType.SpecialSpinSpinSetup, OnSpecialSpinSpinSetup);
			eventHandler.RegisterEvent(EventType.SpecialSpinCleanUp, OnSpecialSpinCleanUp);
			eventHandler.RegisterEvent(EventType.CrucialEventDetected, OnCrucialEventDetected);
            eventHandler.RegisterEvent(EventType.ReelResultSkipRequested, OnReelResultSkipRequested);
            eventHandler.RegisterEvent(EventType.BetAmountUpdated, OnBetAmountUpdated);
            eventHandler.RegisterEvent(EventType.ReelSpinStarted, OnReelSpinStarted);
            eventHandler.RegisterEvent(EventType.ReelStartedToPresentResult, OnReelStartedToPresentResult);
            eventHandler.RegisterEvent(EventType.SwitchLayoutRequested, OnSwitchLayoutRequested);
			eventHandler.RegisterEvent(EventType.SpecialSpinRetrigger, OnSpecialSpinRetrigger);
            eventHandler.RegisterEvent(EventType.ReelResultDisplayStateChanged, OnReelResultDisplayStateChanged);
            eventHandler.RegisterEvent(EventType.ResultPresentationSkipEnabilitySetted, OnResultPresentationSkipEnabilitySetted);

            DoSetup(playBarInterface);
        }

        /// <summary>
        /// Parameters must match what the target handler unpacks by position. Unboxing needs the
        /// exact type, so passing an int where a long is read throws InvalidCastException, and too
        /// few items throw IndexOutOfRangeException.
        /// </summary>
        public void ExecuteEvent(EventType eventType, params object[] parameters)
        {
            eventHandler.FireEvent(eventType, parameters);
        }

        private void OnLoginSucced(object[] parameters)
		{
            SlotDataController slotData = (SlotDataController)parameters[0];

			DoLoginSuccess(slotData); 
		}

		private void OnApplyDefaultSpec(object[] parameters)
		{
            DefaultSpec defaultSpec = (DefaultSpec)parameters[0];

            DoApplyDefaultSpec(defaultSpec);
        }

		private void OnSwitchLayoutRequested(object[] parameters)
        {
            // Expects the layout first and the flag for stopping the presentation second.
            var layOut = (SlotMachineController.MainLayoutHandler.Layout)parameters[0];
            bool stopPresentation = (bool)parameters[1];

            DoSwitchLayoutRequested(layOut, stopPresentation);
        }

        private void OnLayoutSwitched(object[] parameters)
        {
            DoLayoutSwitched();
        }

		private void OnSpinRequestSent(object[] parameters)
		{
            DoSpinRequestSent();
		} 

		private void OnAutoSpinStarted(object[] parameters)
		{
			DoAutoSpinStarted();
		}

		private void OnAutoSpinCountUpdated(object[] parameters)
		{
		    int remainingCount = (int)parameters[0];
            DoAutoSpinCountUpdated(remainingCount);
		}

		private void OnAutoSpinStopRequested(object[] parameters)
		{
			DoAutoSpinStopRequested(); 
		}

        private void OnAutoSpinEnded(object[] parameters)
        {
            DoAutoSpinEnded();
        }

        private void OnReceivedSpinResult(object[] parameters)
		{ 
            SlotDataController slotData = (SlotDataController)parameters[0];

            DoReceivedSpinResult(slotData);
		}

		private void OnReelStartedToPresentResult(object[] parameters)
		{
            bool skipable = (bool)(parameters[0]);

			DoReelStartedToPresentResult(skipable);
		}

		private void OnReelResultDisplayFinish(object[] parameters)
		{
            // Three boxed longs in order: this win, the total win and the accumulated bet.
            long winAmount = (long)parameters[0];
            long totalWin = (long)parameters[1];
            long accummulatedBetAmount = (long)parameters[2];

            DoReelResultDisplayFinish(winAmount, totalWin, accummulatedBetAmount);
		}

		private void OnReelResultDisplayMatured(object[] parameters)
		{
			DoReelResultDisplayMatured();
		}

		private void OnLineStartedShowing(object[] parameters)
		{
            // Two boxed ints: the line index, then the coins won.
            int lineIndex = (int)parameters[0];
            int coinsWin = (int)parameters[1];

            DoLineStartedShowing(lineIndex, coinsWin);
		}

		private void OnPopOutConfirmedToTrigger(object[] parameters)
		{
			PopOutController.PopOutType popOutType = (PopOutController.PopOutType)parameters [0];
			DoPopOutConfirmedToTrigger (popOutType); 
		}

		private void OnPopOutCompleted(object[] parameters)
		{
			PopOutController.PopOutType popOutType = (PopOutController.PopOutType)parameters [0];
			DoPopOutCompleted (popOutType); 
		}

		private void OnSpecialSpinSpinSetup(object[] parameters)
		{
			var slotData = (SlotDataController) parameters [0];
			DoSpecialSpinSetup (slotData); 
		}

		private void OnSpecialSpinCleanUp(object[] parameters)
		{
			var slotData = (SlotDataController) parameters [0];
			DoSpecialSpinCleanUp (slotData);
		}

		private void OnCrucialEventDetected(object[] parameters)
		{
			DoCrucialEventDetected (); 
		}

        private void OnReelResultSkipRequested(object[] parameters)
        {
            DoReelResultSkipRequested();
        }

        private void OnBetAmountUpdated(object[] parameter)
        {
            long amount = (long)parameter[0];
            DoBetAmountUpdated(amount);
        }

        private void OnReelSpinStarted(object[] parameter)
        {
            DoReelSpinStarted();
        }

        private void OnSpecialSpinRetrigger(object[] parameter)
        {
            var slotData = (SlotDataController)parameter[0];

            DoSpecialSpinRetrigger(slotData);
        }

        private void OnReelResultDisplayStateChanged(object[] parameter)
        {
            // Target state first, then whether the display can be skipped.
            ReelResultPresentExecutor.ExecutorState targetState = (ReelResultPresentExecutor.ExecutorState)parameter[0];
            bool skippable = (bool)parameter[1];

            DoReelResultDisplayStateChanged(targetState, skippable);
        }

        private void OnResultPresentationSkipEnabilitySetted(object[] parameter)
        {
            bool toEnable = (bool)parameter[0];
            DoResultPresentationSkipEnabilitySetted(toEnable);
        }

		#region "Virtual methods"

		/// <summary>
		/// Runs at the end of Setup, after every handler is registered.
		/// </summary>
		protected virtual void DoSetup(PlayBarInterface playBarInterface)
        { }

        protected virtual void DoLoginSuccess(SlotDataController slotData)
        { }

        protected virtual void DoApplyDefaultSpec(DefaultSpec defaultSpec)
        { }

        protected virtual void DoSwitchLayoutRequested(SlotMachineController.MainLayoutHandler.Layout layOut, bool stopPresentation)
        { }

        protected virtual void DoLayoutSwitched()
        { }

		/// <summary>
		/// Cuts any running win amount presentation and shows the pre-spin message. If a win amount
		/// is still displayed, it restarts the reset timer so at most one reset coroutine is
		/// pending. Overrides that want to keep this behaviour should call the base version.
		/// </summary>
		protected virtual void DoSpinRequestSent()
        {
		    uiInterface.SkipBetInfoWinAmountPresentation();
            uiInterface.ShowBetInfoPanelPreSpinMessage();

            if (!uiInterface.IsBetAmountTextEmpty())
            {
                if (winAmountKillCR != null)
                {
                    StopCoroutine(winAmountKillCR);
                }
                
                winAmountKillCR = StartCoroutine(ExecuteResetAmountWinText());
            }
		} 

		protected virtual void DoSpecialSpinSetup(SlotDataController slotData)
		{ }

		protected virtual void DoSpecialSpinCleanUp(SlotDataController slotData)
		{ }

		protected virtual void DoCrucialEventDetected()
		{ }

        protected virtual void DoReelResultSkipRequested()
        { }

        protected virtual void DoBetAmountUpdated(long amount)
        { }

        protected virtual void DoReelSpinStarted()
        { }

        /// <summary>
        /// Shortens win presentation to the auto spin value, 2 seconds by default.
        /// </summary>
        protected virtual void DoAutoSpinStarted()
		{
            uiInterface.UpdateBetInfoPanelWinAmountPresentDuration(autoSpinBetInfoWinAmountPresentDuration);
		}

		protected virtual void DoAutoSpinCountUpdated(int remainingCount)
		{ }

		protected virtual void DoAutoSpinStopRequested()
		{ }

        /// <summary>
        /// Puts back the normal presentation time, 4 seconds by default.
        /// </summary>
        protected virtual void DoAutoSpinEnded()
        {
            uiInterface.UpdateBetInfoPanelWinAmountPresentDuration(normalSpinBetInfoWinAmountPresentDuration);
        }

		/// <summary>
		/// A nonzero total win stops the reset started by DoSpinRequestSent so the timer does not
		/// clear the win amount text; a zero win lets the timer run.
		/// </summary>
		protected virtual void DoReceivedSpinResult(SlotDataController slotData)
		{
            if (slotData.TotalWin != 0L && winAmountKillCR != null)
            {
                StopCoroutine(winAmountKillCR);
            }
		}

		/// <summary>
		/// Presentation of certain reel result can skip by checking 'skipable' is true.
		/// </summary>
		/// <param name="skipable">If set to <c>true</c> skipable.</param>
		protected virtual void DoReelStartedToPresentResult(bool skipable)
        {
        }

        /// <summary>
        /// When the result display finishes, the stop spin button is made non-interactable but
        /// stays visible.
        /// </summary>
        protected virtual void DoReelResultDisplayFinish(long winAmount, long totalWin, long accummulatedBetAmount)
        {
            uiInterface.SetStopSpinButtonEnable(false);
        }

		protected virtual void DoReelResultDisplayMatured()
        { }

		protected virtual void DoLineStartedShowing(int lineIndex, int coinsWin)
		{
        }

		protected virtual void DoPopOutConfirmedToTrigger(PopOutController.PopOutType type)
		{ }

		protected virtual void DoPopOutCompleted(PopOutController.PopOutType type)
		{ }

        protected virtual void DoSpecialSpinRetrigger(SlotDataController slotData)
        { }

        /// <summary>
        /// Only the Stopped state clears the win amount; other states and the skippable flag are
        /// ignored here.
        /// </summary>
        protected virtual void DoReelResultDisplayStateChanged(ReelResultPresentExecutor.ExecutorState targetState, bool skippable)
        {
            if (targetState == ReelResultPresentExecutor.ExecutorState.Stopped)
            {
                uiInterface.ResetWinAmountText();
            }
        }

        /// <summary>
        /// Enabling first swaps in the stop button, which ActivateStopSpinButton skips while its
        /// lock is set, then makes it interactable. Disabling only makes it non-interactable and
        /// leaves whichever button is shown.
        /// </summary>
        protected virtual void DoResultPresentationSkipEnabilitySetted(bool toEnable)
        {
            if (toEnable)
            {
                uiInterface.ActivateStopSpinButton();
            }

            uiInterface.SetStopSpinButtonEnable(toEnable);
        }

        #endregion

        /// <summary>
        /// Waits postSpinWinAmountAliveDuration, then resets the win text only if it is not still
        /// sliding. It clears winAmountKillCR in either case so the next spin request sees no
        /// pending reset.
        /// </summary>
        private System.Collections.IEnumerator ExecuteResetAmountWinText()
        {
            yield return new WaitForSeconds(postSpinWinAmountAliveDuration);

            if (!uiInterface.IsBetAmountTextSliding())
            {
                uiInterface.ResetWinAmountText();
            }
            
            winAmountKillCR = null;
        }
    }
}
