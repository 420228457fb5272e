/*
 * Keeps the normal-layout play bar in step with game events by showing, hiding, enabling and
 * disabling NormalPlayBarInterface controls; most overrides run the base step first. Two flags
 * carry state between events. autoSpining keeps controls locked between spins of an auto spin, and
 * disableByReelResult records whether the current result presentation cannot be skipped;
 * disabledByCrucialEvent is set when a crucial event arrives. In one spin the stop button appears
 * disabled when the result arrives, becomes enabled once a skippable presentation starts, and
 * gives way to the start button when the display finishes or matures.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar {
    public class NormalPlayBarEventExecutor : PlayBarEventExecutor {
        private NormalPlayBarInterface playBarInterface;
        private bool disabledByCrucialEvent;
        private bool autoSpining;
        private bool disableByReelResult;

        /// <summary>
        /// The cast throws InvalidCastException for any other interface type. The bet handler is
        /// wired before anything else, and every control stays disabled until a layout switch or a
        /// matured result enables it.
        /// </summary>
        protected override void DoSetup(PlayBarInterface playBarInterface) {
            base.DoSetup(playBarInterface);
            this.playBarInterface = (NormalPlayBarInterface)playBarInterface;
            this.playBarInterface.Setup();
            playBarInterface.SetAllInteractableEnable(false);
        }

        /// <summary>
        /// The server amounts are per line, so each is multiplied by the line count to give the
        /// totals the bar shows; for example 10 with 25 lines becomes 250.
        /// </summary>
        protected override void DoLoginSuccess(SlotDataController slotData) {
            if (slotData.AvailableBetAmounts != null) {
                List<long> availableBetAmounts = new List<long>();
                foreach (long amount in slotData.AvailableBetAmounts) {
                    availableBetAmounts.Add(amount * slotData.TotalLines);
                }
                playBarInterface.UpdateAvailableBetAmount(availableBetAmounts);
            }
        }

        /// <summary>
        /// Sets the bar's starting bet list and the auto-spin dropdown options.
        /// </summary>
        protected override void DoApplyDefaultSpec(DefaultSpec defaultSpec) {
            playBarInterface.SetupAvailableBetAmount(new List<long>(defaultSpec.availableBetValues));
            playBarInterface.SetupAutoSpin(defaultSpec.AutoSpinOptionStrings);
        }

        /// <summary>
        /// Entering the normal layout resets the bar: start button shown, controls enabled,
        /// stop-auto hidden and the auto-spin flag cleared.
        /// </summary>
        protected override void DoSwitchLayoutRequested(SlotMachineController.MainLayoutHandler.Layout targetLayout, bool stopPresentation) {
            base.DoSwitchLayoutRequested(targetLayout, stopPresentation);
            if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.Normal) {
                playBarInterface.ActiveStartSpinButton();
                playBarInterface.SetAllInteractableEnable(true);
                playBarInterface.SetStopAutoSpinButtonActivate(false);
                autoSpining = false;
            }
        }

        protected override void DoLayoutSwitched() {
            base.DoLayoutSwitched();
        }

        protected override void DoSpinRequestSent() {
            base.DoSpinRequestSent();
        }

        /// <summary>
        /// During auto spin, DoAutoSpinStarted has already locked the controls it needs, so the
        /// bulk disable is skipped.
        /// </summary>
        protected override void DoReelSpinStarted() {
            base.DoReelSpinStarted();
            if (!autoSpining) {
                playBarInterface.SetAllInteractableEnable(false);
            }
        }

        /// <summary>
        /// The stop button takes the start button's place but stays disabled until a skippable
        /// presentation begins.
        /// </summary>
        protected override void DoReceivedSpinResult(SlotDataController slotData) {
            base.DoReceivedSpinResult(slotData);
            playBarInterface.ActivateStopSpinButton();
            playBarInterface.SetStopSpinButtonEnable(false);
        }

        protected override void DoReelResultSkipRequested() {
            base.DoReelResultSkipRequested();
            playBarInterface.SetStopSpinButtonEnable(false);
        }

        /// <summary>
        /// disableByReelResult keeps this spin's skippability so DoCrucialEventDetected knows
        /// whether it may re-enable the stop button.
        /// </summary>
        protected override void DoReelStartedToPresentResult(bool skipable) {
            base.DoReelStartedToPresentResult(skipable);
            disableByReelResult = !skipable;
            if (skipable) {
                playBarInterface.SetStopSpinButtonEnable(true);
            }
        }

        protected override void DoReelResultDisplayFinish(long winAmount, long totalWin, long accummulatedBetAmount) {
            base.DoReelResultDisplayFinish(winAmount, totalWin, accummulatedBetAmount);
            playBarInterface.ActiveStartSpinButton();
        }

        /// <summary>
        /// Auto spin forces fast spin on and locks the toggle, the start button and the bet
        /// controls, leaving only the stop-auto button usable.
        /// </summary>
        protected override void DoAutoSpinStarted() {
            base.DoAutoSpinStarted();
            playBarInterface.SetFastSpinToggle(true);
            playBarInterface.SetStartSpinButtonEnable(false);
            playBarInterface.SetFastSpinToggleEnable(false);
            playBarInterface.SetBetAmountHandlerComponentsEnable(false);
            playBarInterface.SetStopAutoSpinButtonActivate(true);
            playBarInterface.SetStopAutoSpinButtonEnable(true);
            autoSpining = true;
        }

        protected override void DoAutoSpinCountUpdated(int remainingCount) {
            base.DoAutoSpinCountUpdated(remainingCount);
            playBarInterface.SetAutoSpinRemainingCountText(remainingCount);
            // A count of 1 marks the last spin, so the stop-auto button is hidden and the dropdown
            // locked.
            if (remainingCount == 1) {
                playBarInterface.SetStopAutoSpinButtonActivate(false);
                playBarInterface.SetAutoSpinDropDownEnable(false);
            }
        }

        /// <summary>
        /// Hides and locks stop-auto and the dropdown right away; DoAutoSpinEnded re-enables the
        /// dropdown and stop-auto's interactable state.
        /// </summary>
        protected override void DoAutoSpinStopRequested() {
            playBarInterface.SetStopAutoSpinButtonEnable(false);
            playBarInterface.SetAutoSpinDropDownEnable(false);
            playBarInterface.SetStopAutoSpinButtonActivate(false);
        }

        protected override void DoAutoSpinEnded() {
            base.DoAutoSpinEnded();
            playBarInterface.SetAutoSpinDropDownEnable(true);
            playBarInterface.SetStartSpinButtonEnable(true);
            playBarInterface.SetFastSpinToggleEnable(true);
            playBarInterface.SetBetAmountHandlerComponentsEnable(true);
            playBarInterface.SetStopAutoSpinButtonActivate(false);
            // Stop-auto is left hidden but interactable, so it is usable as soon as the next auto
            // spin shows it.
            playBarInterface.SetStopAutoSpinButtonEnable(true);
            autoSpining = false;
        }

        protected override void DoReelResultDisplayMatured() {
            base.DoReelResultDisplayMatured();
            playBarInterface.ActiveStartSpinButton();
            // Controls come back only outside auto spin; during auto spin they stay locked until
            // DoAutoSpinEnded.
            if (!autoSpining) {
                playBarInterface.SetAllInteractableEnable(true);
            }
        }

        protected override void DoLineStartedShowing(int lineIndex, int coinsWin) {
            playBarInterface.ShowBetInfoWinLine(lineIndex, coinsWin);
        }

        /// <summary>
        /// Pop-out and special-spin events change nothing on the normal bar.
        /// </summary>
        protected override void DoPopOutConfirmedToTrigger(PopOutController.PopOutType popOutType) {

        }

        protected override void DoPopOutCompleted(PopOutController.PopOutType popOutType) {

        }

        protected override void DoSpecialSpinSetup(SlotDataController slotData) {

        }

        protected override void DoSpecialSpinCleanUp(SlotDataController slotData) {

        }

        protected override void DoCrucialEventDetected() {
            base.DoCrucialEventDetected();
            disabledByCrucialEvent = true;
            // Every bulk control is locked, yet the stop button is re-enabled unless the current
            // result presentation was marked unskippable.
            playBarInterface.SetAllInteractableEnable(false);
            if (!disableByReelResult) {
                playBarInterface.SetStopSpinButtonEnable(true);
            }
        }

        protected override void DoReelResultDisplayStateChanged(ReelResultPresentExecutor.ExecutorState targetState, bool skippable) {
            base.DoReelResultDisplayStateChanged(targetState, skippable);
            // The stop button tracks the presentation's skippable state at each change.
            playBarInterface.SetStopSpinButtonEnable(skippable);
        }
    }
}
