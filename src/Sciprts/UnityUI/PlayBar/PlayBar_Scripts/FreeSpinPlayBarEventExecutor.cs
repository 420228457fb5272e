/*
 * Drives the free-spin play bar. Each lifecycle override calls the base executor first, where it
 * does, and then toggles buttons or text on the FreeSpinPlayBarInterface stored by DoSetup.
 * DoSetup must run before any other handler, because every one of them uses that field. The
 * pendingPostSwitchLayoutPresentation flag links two events: a switch into the free-spin layout
 * that keeps its presentation sets it, and the next DoReelResultDisplayMatured uses it to enable
 * the start-free-spin button. The spin, stop and skip handlers keep the start and stop buttons in
 * step with the reel phases.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public class FreeSpinPlayBarEventExecutor : PlayBarEventExecutor
    {
        private FreeSpinPlayBarInterface playBarInterface;
        /// <summary>
        /// Set when the bar enters the free-spin layout without stopping the presentation, and
        /// cleared after DoReelResultDisplayMatured uses it once.
        /// </summary>
        private bool pendingPostSwitchLayoutPresentation = false;

        protected override void DoSetup(PlayBarInterface playBarInterface)
        {
            // The downcast throws InvalidCastException if a different PlayBarInterface subtype is
            // passed in.
            this.playBarInterface = (FreeSpinPlayBarInterface)playBarInterface;
        }

        protected override void DoLoginSuccess(SlotDataController slotData)
        {

        }

        protected override void DoApplyDefaultSpec(DefaultSpec defaultSpec)
        {

        }

        protected override void DoSwitchLayoutRequested(SlotMachineController.MainLayoutHandler.Layout targetLayout, bool stopPresentation)
        {
            base.DoSwitchLayoutRequested(targetLayout, stopPresentation);

            // Any layout other than free spin locks every control on this bar.
            if (targetLayout != SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                playBarInterface.SetAllInteractableEnable(false);
            }

            else
            {
                // With the presentation stopped there is nothing to wait for, so the controls come
                // back at once; otherwise enabling the start-free-spin button waits until the
                // result display matures.
                if (stopPresentation)
                {
                    playBarInterface.SetAllInteractableEnable(true);
                }

                else
                {
                    pendingPostSwitchLayoutPresentation = true;
                }

                // Both ways into the free-spin layout show the start-free-spin button; only
                // whether it is enabled differs.
                playBarInterface.SetStartFreeSpinButtonActive(true);
            }

        }

        protected override void DoLayoutSwitched()
        {
            base.DoLayoutSwitched();
        }

        protected override void DoSpinRequestSent()
        {
            base.DoSpinRequestSent();

            playBarInterface.SetStartSpinButtonEnable(false);
        }

        protected override void DoAutoSpinStarted()
        {
            base.DoAutoSpinStarted();
            // Once auto spin is running, the start-free-spin button is hidden.
            playBarInterface.SetStartFreeSpinButtonActive(false);
        }

        protected override void DoAutoSpinCountUpdated(int remainingCount)
        {
            base.DoAutoSpinCountUpdated(remainingCount);
            // The count shown is one less than the value received, so a remainingCount of 5
            // displays 4.
            playBarInterface.SetFreeSpinLeftText(remainingCount-1);
        }

        protected override void DoAutoSpinStopRequested()
        {
            base.DoAutoSpinStopRequested();
        }

        protected override void DoAutoSpinEnded()
        {
            base.DoAutoSpinEnded();
        }

        protected override void DoReelSpinStarted()
        {
            base.DoReelSpinStarted();

            playBarInterface.SetStartSpinButtonEnable(false);
            playBarInterface.SetStopSpinButtonEnable(false);
        }

        protected override void DoReceivedSpinResult(SlotDataController slotData)
        {
            base.DoReceivedSpinResult(slotData);

            // The multiplier is taken from the free-spin data in the spin result, so the text
            // follows each result rather than the value set at setup.
            playBarInterface.SetMultiplierText(slotData.GetFreeSpinDataClone.multiplier);
            playBarInterface.ActivateStopSpinButton();
        }

        protected override void DoReelStartedToPresentResult(bool skipable)
        {
            base.DoReelStartedToPresentResult(skipable);

            // The stop button is enabled only when the presentation allows skipping; otherwise it
            // stays disabled from DoReelSpinStarted.
            if (skipable)
            {
                playBarInterface.SetStopSpinButtonEnable(true);
            }
        }

        protected override void DoReelResultSkipRequested()
        {
            base.DoReelResultSkipRequested();

            // Disabled right after a skip request, so a second skip cannot be requested for the
            // same result.
            playBarInterface.SetStopSpinButtonEnable(false);
        }

        protected override void DoReelResultDisplayFinish(long winAmount, long totalWin, long accummulatedBetAmount)
        {
            base.DoReelResultDisplayFinish(winAmount, totalWin, accummulatedBetAmount);

            playBarInterface.ActiveStartSpinButton();
        }

        protected override void DoReelResultDisplayMatured()
        {
            base.DoReelResultDisplayMatured();

            playBarInterface.ActiveStartSpinButton();
            playBarInterface.SetStartSpinButtonEnable(true);

            // Uses the flag set by DoSwitchLayoutRequested, so this extra enable happens once for
            // each switch into the free-spin layout.
            if (pendingPostSwitchLayoutPresentation)
            {
                playBarInterface.SetStartFreeSpinButtonEnable(true);
                pendingPostSwitchLayoutPresentation = false;
            }
        }

        protected override void DoLineStartedShowing(int lineIndex, int coinsWin)
        {
            playBarInterface.ShowBetInfoWinLine(lineIndex, coinsWin);
        }

        protected override void DoPopOutConfirmedToTrigger(PopOutController.PopOutType popOutType)
        {
            base.DoPopOutConfirmedToTrigger(popOutType);
        }

        protected override void DoPopOutCompleted(PopOutController.PopOutType popOutType)
        {

        }

        protected override void DoSpecialSpinSetup(SlotDataController slotData)
        {
            // A new special-spin round resets the total win and seeds the multiplier and remaining
            // count from slotData; a retrigger refreshes the same two texts but keeps the total
            // win.
            playBarInterface.ResetTotalWinAmount();
            playBarInterface.SetMultiplierText(slotData.currentFreeSpinMultiplier);
            playBarInterface.SetFreeSpinLeftText(slotData.remainingFreeSpinCount);
        }

        protected override void DoSpecialSpinCleanUp(SlotDataController slotData)
        {

        }

        protected override void DoBetAmountUpdated(long amount)
        {
            base.DoBetAmountUpdated(amount);

            playBarInterface.SetBetAmountText(amount);
        }

        protected override void DoCrucialEventDetected()
        {
            base.DoCrucialEventDetected();

            // Locks all controls; in this class, SetAllInteractableEnable(true) is called only
            // from DoSwitchLayoutRequested.
            playBarInterface.SetAllInteractableEnable(false);
        }

        protected override void DoSpecialSpinRetrigger(SlotDataController slotData)
        {
            playBarInterface.SetMultiplierText(slotData.currentFreeSpinMultiplier);
            playBarInterface.SetFreeSpinLeftText(slotData.remainingFreeSpinCount);
        }

        protected override void DoReelResultDisplayStateChanged(Reel.ReelResultPresentExecutor.ExecutorState targetState, bool skippable)
        {
            base.DoReelResultDisplayStateChanged(targetState, skippable);

            // The stop button follows whether the current presentation state can be skipped.
            playBarInterface.SetStopSpinButtonEnable(skippable);
        }
    }
}
