/*
 * Runs one slot machine round from play bar input, through the spin request and reel animation, to
 * the result presentation, and also drives the free-spin, pre-free-spin mini game and respin
 * flows. The play bar handlers end in RequestSpin, which checks coins, starts the reels and
 * launches a coroutine that deducts the bet and sends the network request once the reel start has
 * played. The network result handlers write the response into slotDataHandler and start a second
 * coroutine that shows the reel result; when the reels finish, OnReelResultDisplayFinish chooses
 * how the result is presented. slotMachineState moves from SpinStarted to PresentSpining to
 * PresentResult, and the stop buttons branch on it. The flags holdingForSpinPresentation and
 * holdForMinimalSpiningTime are shared by RequestSpin, the reel callbacks and both coroutines, and
 * spinData carries respin flags from one spin to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DrataVik;
using DrataVik.Slot;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using EventType = ValbeTia.SlotMachine.UnityUI.PlayBar.EventType;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        private void OnLayoutSwitched(MainLayoutHandler.Layout layout)
        {
            // Tells the layout a switch happened before any audio or state change, so play bars
            // can react to the new layout first.
            mainLayoutHandler.ExecuteEvent(EventType.LayoutSwitched, true);

            // Both the main and the spin background tracks are chosen per layout, so each switch
            // restarts them for the new layout.
            audioHandler.PlayBgm(layout);
            audioHandler.PlaySpinBgm(layout);

            if (layout == MainLayoutHandler.Layout.FreeSpin)
            {
                //非可以跳過feature playing 動畫
                skipPresentHandler.DeactiveSkipPresentChecking();
            }

            // When the result presenter is set to stop presenting on free-spin entry, the machine
            // is put back to Idle so stop buttons and the volume check in
            // OnPlayPanelWinAmountPresentationFinished treat it as not presenting.
            if (resultPresentHandler.StopPresentationWhenEnterFreeSpin)
            {
                slotMachineState = SlotMachineState.Idle;
            }
        }

        public void ExecutePressNormalStartSpinButton()
        {
            // Passes the play bar's selected index so the line bet is synced to the UI before
            // spinning.
            NormalPlayBarStartSpinButtonClicked(mainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex());
        }

        private void NormalPlayBarStartSpinButtonClicked(int betAmountIndex = -1)
        {
            // The default of -1 means keep the current line bet; any other value must be a valid
            // index into AvailableBetAmounts or the lookup throws.
            if (betAmountIndex != -1)
                slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[betAmountIndex], this);

            // The line bet is passed as the request parameter; RequestSpin may still refuse the
            // spin if the balance cannot cover the total bet.
            RequestSpin(NetworkRequestHandler.RequestType.Spin, slotDataHandler.LineBet);
        }

        private void NormalPlayBarStopSpinButtonClicked()
        {
            // While the result is being presented, stop skips the current presentation step; in
            // any other state it skips the reel result animation instead.
            if (slotMachineState == SlotMachineState.PresentResult)
            {
                SkipCurrentResultPresentationAction();
            }
            else
            {
                SkipReelResultPresentation();
            }
        }

        private void NormalPlayBarAutoSpinDropDownSelected(int itemIndex)
        {
            // The drop-down index is mapped to a spin count by the default spec, so the item order
            // must match the spec's list.
            StartAutoSpin(defaultSpec.GetAutoSpinCountByIndex(itemIndex));
        }

        private void NormalPlayBarFastSpinToggled(bool isOn)
        {
            settingHandler.FastSpin = isOn;
        }

        private void NormalPlayStopAutoSpinButtonClicked()
        {
            autoSpinHandler.StopAutoSpin();
        }

        private void OnLinePresentExecutorShowLine(object[] parameter)
        {
            // parameter[0] carries the line properties and parameter[1] an int index; both casts
            // throw if the executor sends other types.
            WinPresentController.WinShowPropertiesSet.Properties property = winLineHandler.GetWinLineShowProperties((int)parameter[1], (LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties)parameter[0]);

            // The same line index is sent to the play bar and to the dispatcher so the bet info
            // panel highlights the line being shown.
            mainLayoutHandler.ExecuteEvent(EventType.LineStartedShowing, property.lineIndex, property.coinWin);
            UpdateDispatcherEvent(SlotMachineEvent.BetInfoPanel_SingleWinLineShown, property.lineIndex);
        }

        private void FreeSpinPlayBarStartFreeSpinButtonClicked()
        {
            // Free spins run as an auto spin over the remaining free spin count, with the free
            // type taken from the current free spin data.
            autoSpinHandler.ExecuteAutoSpin(slotDataHandler.remainingFreeSpinCount, 3, slotDataHandler.GetFreeSpinDataClone.freeType);
        }

        private void FreeSpinPlayBarStartSpinButtonClicked()
        {
            // During free spins the start button only shortens the wait between automatic spins.
            autoSpinHandler.SkipDelay();
        }

        private void FreeSpinPlayBarStopSpinButtonClicked()
        {
            // Same branching as the normal play bar stop button: skip the presentation step when
            // presenting, otherwise skip the reel animation.
            if (slotMachineState == SlotMachineState.PresentResult)
            {
                SkipCurrentResultPresentationAction();
            }
            else
            {
                SkipReelResultPresentation();
            }
        }

        private void NormalPlayBarBetAmountUpdated(long amount)
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_TotalBetAmountUpdated, amount);
        }

        private void OnBetRelatedButtonClicked()
        {
            // Total line bet is the bet at the play bar's index times the line count, e.g. a bet
            // of 20 over 25 lines reports 500.
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PlayerUpdatedTotalLineBet, slotDataHandler.AvailableBetAmounts[mainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex()] * slotDataHandler.TotalLines);
        }

        private void OnPlayPanelWinAmountPresentationFinished()
        {
            // In the normal layout the balance is pushed only when ReSpinCoinBlanaceUpdatePassed
            // allows it; in free spins only the running total win text is updated.
            if (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.Normal)
            {
                // Free spin trigger/re-trigger win 的不要更新狗紙
                // 收集入buffer
                if (ReSpinCoinBlanaceUpdatePassed())
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, slotDataHandler.CoinBalance);
            }
            else if (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.FreeSpin)
            {
                mainLayoutHandler.FreeSpinPlayBar.SetTotalWinAmountText(slotDataHandler.TotalLinesWin);
            }
            // The win track is always faded to silent here, but the spin track only once the spin
            // has settled into ResultMatured or Idle, so it keeps playing if another spin already
            // started.
            audioHandler.SetSpinWinBgmVolume(mainLayoutHandler.CurrentLayout, 0, false, false, false);
            if (slotMachineState == SlotMachineState.ResultMatured || slotMachineState == SlotMachineState.Idle)
            {
                audioHandler.SetSpinBgmVolume(mainLayoutHandler.CurrentLayout, 0, false, false, false);
            }
        }

        public void FadeInFreeSpinEmpBGM()
        {
            // The four fade methods only differ in layout and target volume: 1 fades the emphasis
            // track in, 0 fades it out.
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.FreeSpin, 1, false, false, true);
        }

        public void FadeOutFreeSpinEmpBGM()
        {
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.FreeSpin, 0, false, false, true);
        }

        public void FadeInNormalEmpBGM()
        {
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.Normal, 1, false, false, true);
        }

        public void FadeOutNormalEmpBGM()
        {
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.Normal, 0, false, false, true);
        }

        private void SetupReel()
        {
            // Callbacks are registered before Setup so reel events raised during setup already
            // reach this controller; the last one keeps the win line handler's reel count in step.
            reelFlowHandler.SetupCallbacks(OnReelStartSpinFinished, OnReelReadyToPresent, OnReelResultDisplayFinish, OnReelSymbolsStateTriggered, OnReelPresentExecutorStateChanged, winLineHandler.UpdateTotalReelsCount);
            reelFlowHandler.Setup(defaultSpec.SymbolData.GetReelObjectSymbols().ToArray(), defaultSpec.SymbolData.GetSymbolsClimaxInfos().ToArray(), defaultSpec.GeneralDelay.MinReelSpinDuration);
        }

        private void OnReelStartSpinFinished()
        {
            // Clearing this flag lets RequestSpinCoroutine send its request and is one of the two
            // conditions RequestShowReelResultCoroutine waits on.
            holdingForSpinPresentation = false;
        }

        private void OnReelReadyToPresent()
        {
            // Cleared when the reels have spun for the minimum duration given to Setup, letting
            // the result be shown.
            holdForMinimalSpiningTime = false;
        }

        private IEnumerator RequestShowReelResultCoroutine(ReelResultData reelResult, bool fastMode)
        {
            // Waits for both the reel start animation and the minimum spin time; RequestSpin only
            // raises these flags when the reels actually spin.
            yield return new WaitWhile(() => holdForMinimalSpiningTime || holdingForSpinPresentation);
            slotMachineState = SlotMachineState.PresentSpining;

            // Called with true here at the start of presentation and with false in
            // OnReelResultDisplayFinish, where its return value is used.
            PeekCrucialEvents(true);

            ReelResultPresentExecutor.ExecutorState[] spinFilterState;
            // A respin that skips the reel spin presents only the Stopped state; a normal spin
            // goes through Spinning, Stopping and Stopped.
            if (reSpinHandler.ShouldSkipReelSpin())
            {
                spinFilterState = new ReelResultPresentExecutor.ExecutorState[] { ReelResultPresentExecutor.ExecutorState.Stopped };
            }
            else
            {
                spinFilterState = new ReelResultPresentExecutor.ExecutorState[] { ReelResultPresentExecutor.ExecutorState.Spinning, ReelResultPresentExecutor.ExecutorState.Stopping, ReelResultPresentExecutor.ExecutorState.Stopped };
            }

            // The sub feature data is captured before the result is applied, so the trigger
            // parameters reflect the data set by ProcessSpinResult.
            object[] triggerParameters = { slotDataHandler.GetSubFeatureDataClone };
            reelFlowHandler.ApplyReelResult(reelResult);
            // Hit locations and the win flag are read from data ProcessSpinResult already applied,
            // which is why this coroutine is only started after all Apply calls.
            reelFlowHandler.ShowReelResult(reelResult, fastMode ? ReelResultPresentExecutor.PresentVariant.FastMode : ReelResultPresentExecutor.PresentVariant.Normal, winLineHandler.GetHittedLocationIndexes(), slotDataHandler.TotalLinesWin != 0, spinFilterState, triggerParameters);

            // The play bar learns at the start whether this presentation can be skipped, so it can
            // enable or disable the stop button.
            mainLayoutHandler.ExecuteEvent(EventType.ReelStartedToPresentResult, reelFlowHandler.IsPresentationSkipable());
            UpdateDispatcherEvent(SlotMachineEvent.Spin_Reel_ResultPresentStarted);
        }

        private void OnReelSymbolsStateTriggered(ReelObjectSymbol symbolObject, ReelSymbolState state)
        {

        }

        private void OnReelResultDisplayFinish()
        {
            // From here the stop buttons skip presentation steps rather than the reel animation.
            slotMachineState = SlotMachineState.PresentResult;
            // Parameters sent to the layout: pending win line total (or 0 when none is pending),
            // total win, and accumulated bet amount.
            var parameters = new object[]{ winLineHandler.IsPendingWinLineWin() ? winLineHandler.GetPendingWinLineTotalWinAmount() : 0,
                    slotDataHandler.TotalWin, slotDataHandler.AccumulateBetAmount };
            mainLayoutHandler.ExecuteEvent(EventType.ReelReusltDisplayFinished, parameters);

            // Symbol and reel effect audio progress are reset so the next spin starts its sound
            // sequences from the beginning.
            audioHandler.ResetSymbolProgress();
            audioHandler.ResetReelEffectProgress();
            audioHandler.StartStopSpinStopMainEventMusicChecking();

            eventDispatcher.UpdateEvent(this, SlotMachineEvent.Spin_Reel_ResultPresentEnded, null);

            // post presentation 
            var postPresentationKey = "";
            // A non-empty key from the respin handler replaces the standard presentation with a
            // custom one.
            var internalPresentationKey = reSpinHandler.ResolvePostReelStopPresentKey();

            // overwrite post presentation by reSpinHandler
            if (internalPresentationKey != "")
            {
                postPresentationKey = internalPresentationKey;
            }

            // Presentation priority: a custom key first, then crucial events, then any win, then
            // no win; each case picks the normal or free-spin variant by the current layout.
            var hasCrucialEvents = PeekCrucialEvents(false);
            var hasTotalWin = slotDataHandler.TotalWin != 0;

            if (postPresentationKey != "")
            {
                resultPresentHandler.ExecutePresentation(postPresentationKey, ResultPresentHandler.Variant.Custom);
            }
            else
            {
                var variant = ResultPresentHandler.Variant.Normal_Crucial;

                if (hasCrucialEvents)
                {
                    // For example in the free-spin layout with no crucial events and a total win
                    // of 300, the chain below ends on FreeSpin_NonCrucial_Win.
                    variant = (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.Normal) ? ResultPresentHandler.Variant.Normal_Crucial : ResultPresentHandler.Variant.FreeSpin_Crucial;
                }
                else if (hasTotalWin)
                {
                    variant = (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.Normal) ? ResultPresentHandler.Variant.Normal_NonCrucial_Win : ResultPresentHandler.Variant.FreeSpin_NonCrucial_Win;
                }
                else
                {
                    variant = (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.Normal) ? ResultPresentHandler.Variant.Normal_NonCrucial_NonWin : ResultPresentHandler.Variant.FreeSpin_NonCrucial_NonWin;
                }
                resultPresentHandler.ExecutePresentation(variant);
            }

            // With no pending win line amount and no jackpot there is nothing to celebrate, so the
            // win track is silenced right away.
            if ( winLineHandler.GetPendingWinLineTotalWinAmount() == 0 && 
                 slotDataHandler.GetJackpotDataClone.amount == 0 )
            {
                audioHandler.SetSpinWinBgmVolume(mainLayoutHandler.CurrentLayout, 0, false, false, false);
            }
        }

        private void SkipReelResultPresentation()
        {
            // The layout and dispatcher are told of the skip before the reel executor is asked to
            // jump to its end.
            mainLayoutHandler.ExecuteEvent(EventType.ReelResultSkipRequested, null);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_SkipReelPresentationRequested, null);
            reelFlowHandler.SkipResultPresentExecution();
        }

        private void OnReelPresentExecutorStateChanged(ReelResultPresentExecutor.ExecutorState targetState)
        {
            // Skippability is re-evaluated for each executor state so the stop button tracks the
            // current phase.
            mainLayoutHandler.ExecuteEvent(EventType.ReelResultDisplayStateChanged, targetState, reelFlowHandler.IsPresentationSkipable(targetState));
        }

        private void OnWinLinePresentCompleted()
        {
            resultPresentHandler.CurrentLinePresentCompleted();
        }

        private void OnWinLinePresentExecutorWinLineShowedCallback( LinePresentVariant variant, 
                                                                    WinPresentController.WinShowPropertiesSet.Properties[] lineProp, 
                                                                    WinPresentController.WinSymbolProperties[][] symbolProp)
        {
            audioHandler.PlayWinLineSymbol(variant, lineProp, symbolProp);
        }

        public void SetupSpinData()
        {
            // Must run before AssembleSpinDataOnPreSpin, which reads spinData's flags from the
            // previous spin.
            spinData = new SpinData();
        }

        public void AssembleSpinDataOnPreSpin()
        {
            // spinData still holds the last spin's flags here: a respin requested after a
            // non-respin marks the respin start and resets the accumulated respin win with true.
            if (!spinData.isReSpin && reSpinHandler.ReSpinRequested)
            {
                UpdateDispatcherEvent(SlotMachineEvent.Generic_ReSpin_Started);
                slotDataHandler.ResetRespinAccumulateWinAmount(true);
            }
            else if (spinData.isLastRespin)
            {
                // The spin after the last respin reports that the respin sequence has ended.
                UpdateDispatcherEvent(SlotMachineEvent.Generic_ReSpin_Ended);
            }

            spinData.layout = mainLayoutHandler.CurrentLayout;
            // Overwritten only after the checks above, since they compare the previous spin with
            // the new request.
            spinData.isReSpin = reSpinHandler.ReSpinRequested;

            if (!spinData.isReSpin)
            {
                // Outside a respin sequence the accumulated respin win is reset with false.
                slotDataHandler.ResetRespinAccumulateWinAmount(false);
            }
        }

        public void AssembleSpinDataOnPostSpin()
        {
            // Update Respin Data
            spinData.isLastRespin = (spinData.isReSpin && slotDataHandler.GetRespinDataClone.nextRespin == 0);
            // A respin with nextRespin of 0 is the last one, e.g. the third of three respins
            // reports nextRespin 0 and completes the respin crucial event.
            if (spinData.isLastRespin)
            {
                lineBetHandler.OnConditionFulfilled(CrucialEventConditionChecker.CrucialEventType.ReSpin);
                UpdateDispatcherEvent(SlotMachineEvent.Generic_Respin_PostLastRespin);
            }

            // Win lines and scatters are accumulated while more respins are pending or this spin
            // is a respin; otherwise the total is reset.
            if (slotDataHandler.GetRespinDataClone.nextRespin != 0 || spinData.isReSpin)
            {
                slotDataHandler.UpdateRespinAccumulateWinAmount(SlotDataController.WinData.WinIdentifier.WinLine, SlotDataController.WinData.WinIdentifier.Scatter);
            }
            else
            {
                slotDataHandler.ResetRespinAccumulateWinAmount(false);
            }
        }

        private IEnumerator RequestSpinCoroutine(NetworkRequestHandler.RequestType requestType, object parameter)
        {
            // Waits only for the reel start animation, so the request goes out while reels are
            // already visibly spinning.
            yield return new WaitWhile(() => holdingForSpinPresentation);

            // Respin flags are assembled before the coin deduction below, which reads
            // spinData.isReSpin.
            AssembleSpinDataOnPreSpin();

            Debug.Log(string.Format("{0} request {1}", this, requestType));

            if (requestType == NetworkRequestHandler.RequestType.Spin)
            {
                // The total bet is deducted locally before sending; the balance is published
                // unless this is a respin with balance updates disabled.
                slotDataHandler.DeductCoin(slotDataHandler.TotalBet, this);
                if (!spinData.isReSpin || !reSpinHandler.DisableBalanceUpdate)
                {
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, slotDataHandler.CoinBalance);
                }
            }

            networkRequestHandler.SendRequest(requestType, parameter);
            mainLayoutHandler.ExecuteEvent(EventType.SpinRequestSent, null);
            // spinData is passed to listeners, so its respin flags must already be set by
            // AssembleSpinDataOnPreSpin.
            eventDispatcher.UpdateEvent(this, SlotMachineEvent.Spin_SpinRequested, spinData);
        }

        private void RequestSpin(NetworkRequestHandler.RequestType requestType, object parameter)
        {
            Debug.Log("SlotMachineController -> RequestSpin, requestType: "+requestType);

            // Any running result presentation is stopped before a new spin, including one refused
            // for lack of coins.
            StopResultPresent();

            // Response spin require coin maybe not required
            if (requestType == NetworkRequestHandler.RequestType.Spin)
            {
                // Stop auto spin while no coins left.
                if (!(reSpinHandler.ReSpinRequested) && slotDataHandler.CoinBalance < slotDataHandler.TotalBet)
                {
                    if (autoSpinHandler.IsAutoSpining())
                    {
                        autoSpinHandler.StopAutoSpin();
                        mainLayoutHandler.ExecuteEvent(EventType.AutoSpinEnded, null);
                    }

                    // Show Insufficient Coin
                    if (tournamentHandler.TournamentEnabled)
                    {
                        // In a tournament, a balance below the smallest available total bet means
                        // no bet can be placed, which is reported as out of coin rather than
                        // insufficient.
                        if (slotDataHandler.CoinBalance < slotDataHandler.MinAvailableTotalBet)
                            errorMessageController.FireError(ErrorMessageType.Tournament_OutOfCoin);
                        else
                            errorMessageController.FireError(ErrorMessageType.Tournament_InsufficientCoin);
                    }
                    else
                    {
                        if (errorMessageController != null)
                        {
                            errorMessageController.FireError(ErrorMessageType.InsufficientCoin);
                        }
                    }

                    return;
                }

                // Only Spin requests that passed the coin check add to the accumulated bet.
                slotDataHandler.AddAccumulateBetAmount(slotDataHandler.TotalBet, this);
            }

            slotMachineState = SlotMachineState.SpinStarted;

            UpdateDispatcherEvent(SlotMachineEvent.Spin_Reel_StartedSpin, null);

            audioHandler.SetSpinBgmVolume(mainLayoutHandler.CurrentLayout, 1, false, false, true);

            // 狀態重設
            reelFlowHandler.SetForegroundSymbolsState(ReelSymbolState.Idle);

            // When the respin handler skips the reel spin, neither flag is raised, so both
            // coroutines wait only on values left by earlier spins.
            if (!reSpinHandler.ShouldSkipReelSpin())
            {
                reelFlowHandler.RequestSpinReels(settingHandler.FastSpin ? ReelSpinExecutor.SpinVariant.QuickSpin : ReelSpinExecutor.SpinVariant.NormalSpin);
                holdingForSpinPresentation = true;
                holdForMinimalSpiningTime = true;
            }

            mainLayoutHandler.ExecuteEvent(EventType.ReelSpinStarted, null);

            // Any earlier request coroutine is stopped so only one request is pending at a time.
            if (requestSpinCr != null)
                StopCoroutine(requestSpinCr);

            requestSpinCr = StartCoroutine(RequestSpinCoroutine(requestType, parameter));

            audioHandler.SpinStartAudioHandler(mainLayoutHandler.CurrentLayout.ToString());
        }

        /// <summary>
        /// Processes the spin result received from the network.
        /// </summary>
        private void ProcessNormalSpinResult(NetworkRequestHandler.RequestType requestType, object[] parameters)
        {
            Debug.Log(string.Format("{0} received {1}", this, requestType));
            // Normal and free spin results share one handler; only the request type passed in
            // differs.
            ProcessSpinResult(requestType, parameters);
        }

        private void ProcessFreeSpinResult(NetworkRequestHandler.RequestType requestType, object[] parameters)
        {
            Debug.Log(string.Format("{0} received {1}", this, requestType));
            ProcessSpinResult(requestType, parameters);
        }

        /// <summary>
        /// ProcessSpinResult
        /// </summary>
        /// <param name="parameters">
        /// 0: Coin
        /// 1: ReelResult
        /// 2: WinLineResult
        /// 3: FreeSpinData
        /// 4: JackpotData
        /// 5: SubFeatureData
        /// 6: WinScatterResult
        /// 7: RespinData
        /// 8: MData
        /// 9: MultiplierData
        /// 10: BonusData
        /// 11: WinFormat
        /// 12: PreFreeSpinData
        /// 13: GameData
        /// </param>
        private void ProcessSpinResult(NetworkRequestHandler.RequestType requestType, object[] parameters)
        {
            // Each parameter is cast to the type listed in the summary above; a different type or
            // a shorter array throws before later data is applied.
            slotDataHandler.SetCoin((long)parameters[0], this);
            slotDataHandler.requestType = requestType;

            var bonusData = (SlotDataController.BonusData)parameters[10];
            var winLineResult = (NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[])parameters[2];
            var winScatterResult = (NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[])parameters[6];

            // Win lines are processed before ApplyWinData so the win line handler and slot data
            // agree on the same result.
            winLineHandler.ProcessWinLineNetworkRequest(winLineResult, winScatterResult);
            slotDataHandler.ApplyWinData(((NetworkRequestHandler.RequestHandler.RequestExecutor.WinFormat)parameters[11]).totalCoinsWin, 
                winLineResult, winScatterResult, bonusData, this);
            slotDataHandler.ApplyFreeSpinData((SlotDataController.FreeSpinData)parameters[3], this);
            slotDataHandler.ApplyPreFreeSpinData((SlotDataController.PreFreeSpinData)parameters[12], this);
            slotDataHandler.ApplyJackpotData((SlotDataController.JackpotData)parameters[4], this);
            slotDataHandler.ApplySubFeatureData((SlotDataController.SubFeatureData)parameters[5], this);
            slotDataHandler.ApplyRespinData((SlotDataController.RespinData)parameters[7], this);
            slotDataHandler.UpdateMDataFromNetwork((SlotDataController.MData)parameters[8], this);
            slotDataHandler.ApplyMultiplierData((SlotDataController.MultiplierData)parameters[9], this);
            slotDataHandler.ApplyBonusData(bonusData, this);
            slotDataHandler.ApplyGameData((SlotDataController.GameData)parameters[13], this);

            // Runs after ApplyRespinData because it reads nextRespin from the respin data just
            // applied.
            AssembleSpinDataOnPostSpin();

            UpdateConditionCheckerValue(CrucialEventConditionChecker.ConditionChecker.NetworkRequestType, (int)requestType);
            mainLayoutHandler.ExecuteEvent(EventType.ReceivedSpinResult, slotDataHandler);
            // The reel coroutine starts only after all data is applied, since it reads hit
            // locations and total line win.
            StartCoroutine(RequestShowReelResultCoroutine((ReelResultData)parameters[1], settingHandler.FastSpin));

            eventDispatcher.UpdateEvent(this, SlotMachineEvent.Spin_SpinResultRetrieved, slotDataHandler);
        }

        private void ProcessPreFreeSpinResult(NetworkRequestHandler.RequestType requestType, object[] parameters)
        {
            // The pre-free-spin response uses a different layout: 0 is free spin data, 1
            // pre-free-spin data, 2 the coin balance.
            slotDataHandler.requestType = requestType;
            slotDataHandler.SetCoin((long)parameters[2], this);

            slotDataHandler.ApplyFreeSpinData((SlotDataController.FreeSpinData)parameters[0], this);
            slotDataHandler.ApplyPreFreeSpinData((SlotDataController.PreFreeSpinData)parameters[1], this);

            UpdateConditionCheckerValue(CrucialEventConditionChecker.ConditionChecker.NetworkRequestType, (int)requestType);

            popOutHandler.NotifyPopOut(PopOutController.PopOutType.MiniGame_PreFreeSpin, slotDataHandler.GetPreFreeSpinDataClone);

            // When the spec says to exit on response, the mini game pop out is stopped right after
            // being notified.
            if (defaultSpec.PreFreeSpinData.ExitPreFreeSpinWhenReceiveRespond)
            {
                popOutHandler.NotifyStop(PopOutController.PopOutType.MiniGame_PreFreeSpin);
            }
        }

        private void PreFreeSpinTriggeredHandler()
        {
            // Auto spin is killed before the tournament timeout check, so it stays stopped even
            // when no pop out is shown.
            autoSpinHandler.KillAutoSpin(true);
            // tournament time out
            if (tournamentHandler.IsTimeOutedChecking())
                return;

            TriggerPopOut(PopOutController.PopOutType.PreFreeSpinStarter, slotDataHandler);
        }

        private void OnPreFreeSpinMiniGameReveal()
        {
            TriggerPopOut(PopOutController.PopOutType.MiniGame_PreFreeSpin, slotDataHandler);
        }

        private void OnPreFreeSpinCustomMessageReceived(object[] parameters)
        {
            // Expects exactly one string of the form identifier/value, e.g. "SetFreeType/2" sets
            // freeType to 2 and applies the data back.
            if (parameters == null || parameters.Length != 1)
            {
                Debug.LogError("invalid parameter received");
                return;
            }

            var paramStr = ((string)parameters[0]).Split('/');
            if (paramStr.Length != 2)
            {
                Debug.LogError("invalid parameter received");
                return;
            }

            // Enum.Parse throws when the first part names no identifier, and int.Parse throws when
            // the second part is not an integer.
            PreFreeSpinCustomActionIdentifier identifier = (PreFreeSpinCustomActionIdentifier)Enum.Parse(typeof(PreFreeSpinCustomActionIdentifier), paramStr[0]);
            switch (identifier)
            {
                case PreFreeSpinCustomActionIdentifier.SendRequest:
                    networkRequestHandler.SendRequest(NetworkRequestHandler.RequestType.PreFreeSpin, int.Parse(paramStr[1]));
                    break;
                case PreFreeSpinCustomActionIdentifier.SetFreeType:
                    // Each setter reads the current free spin data, changes one field and applies
                    // it back, so other fields keep their values.
                    SlotDataController.FreeSpinData freeSpinData = slotDataHandler.GetFreeSpinDataClone;
                    freeSpinData.freeType = int.Parse(paramStr[1]);
                    slotDataHandler.ApplyFreeSpinData(freeSpinData, this);
                    break;
                case PreFreeSpinCustomActionIdentifier.SetFreeSpinTotalCount:
                    SlotDataController.FreeSpinData fsd1 = slotDataHandler.GetFreeSpinDataClone;
                    fsd1.freeSpinTotalCount = int.Parse(paramStr[1]);
                    slotDataHandler.ApplyFreeSpinData(fsd1, this);
                    break;
                default:
                    break;
            }
        }

        private void OnPreFreeSpinGameCompleted()
        {
            // The final pop out shows the total win from the free spin play bar.
            TriggerPopOut(PopOutController.PopOutType.PreFreeSpinFinal, mainLayoutHandler.FreeSpinPlayBar.GetTotalWin());
        }

        private void OnPreFreeSpinGameFinalPanelHided()
        {
        }

        public void UpdateFreeSpinBetIdentifier(int enumIndex)
        {
            // The int is cast to the enum without checking its range.
            defaultSpec.FreeSpinData.SetEnterBetIdentifier((DefaultSpec.FreeSpin.EnterBetIdentifier)enumIndex);
            UpdateDispatcherEvent(SlotMachineEvent.FreeSpin_FreeSpinBetIdentifierUpdated, enumIndex);
        }

        public void UpdateFreeSpinSymbolHighlightVariant(int enumIndex)
        {
            defaultSpec.FreeSpinData.SetSymbolHighlightVariant((DefaultSpec.FreeSpin.SymbolHighlightVariant)enumIndex);
        }

        private void FreeSpinTriggeredHandler(FreeSpinFlowVariant variant)
        {
            Debug.Log("Trigger Free Spin");

            //InitFreeSpinData. 在client須要手動input第一次free spin之原因是 服務器端須透過先得知一些物件等狀態，方可生成第一次free spin的資料->js_triggerFreeSpin
            var freeSpinData = slotDataHandler.GetFreeSpinDataClone;
            // Only on the first entry, when both counts are zero, are the counts filled from the
            // pre-free-spin state's TotalFreeSpins, with one spin marked executed.
            if (freeSpinData.freeSpinTotalCount == 0 && freeSpinData.freeSpinExecutedCount == 0)
            {
                freeSpinData.freeSpinTotalCount = int.Parse(slotDataHandler.GetPreFreeSpinDataClone.preFreeSpinStateData["TotalFreeSpins"]);
                freeSpinData.freeSpinExecutedCount = 1;
                freeSpinData.freeSpinStateData = slotDataHandler.GetPreFreeSpinDataClone.preFreeSpinStateData;

                slotDataHandler.ApplyFreeSpinData(freeSpinData, this);
            }


            // 此段已為SkipPresent所做，勿刪
            audioHandler.SetSpinWinBgmVolume(MainLayoutHandler.Layout.Normal, 0);
            audioHandler.SetSpinBgmVolume(MainLayoutHandler.Layout.Normal, 0);
            mainLayoutHandler.NormalPlayBar.SkipBetInfoWinAmountPresentation();

            // The balance is published here because the normal win amount presentation was skipped
            // just above.
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, slotDataHandler.CoinBalance);

            autoSpinHandler.KillAutoSpin(true);

            // On tournament timeout neither the starter pop out nor the free-spin-started event is
            // raised.
            if (tournamentHandler.IsTimeOutedChecking())
                return;

            // 此段已為SkipPresent所做，勿刪
            if (variant == FreeSpinFlowVariant.SkipedStarter || skipPresentHandler.SkipActivated)
            {
                // A skipped starter or an active skip mode goes straight to setup, which then
                // starts the free spins itself.
                OnFreeSpinSetup(null);
            }
            else
            {
                TriggerPopOut(PopOutController.PopOutType.FreeSpinStarter, slotDataHandler);
            }

            UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinStarted, slotDataHandler.GetFreeSpinDataClone);
        }

        private void FreeSpinStarterCompleted()
        {

        }

        private void FreeSpinFinishTriggeredHandler()
        {
            // Uses the free spin play bar's total win for the final panel.
            TriggerPopOut(PopOutController.PopOutType.FreeSpinFinal, mainLayoutHandler.FreeSpinPlayBar.GetTotalWin());
        }

        private void OnFreeSpinSetup(object[] parameter)
        {
            // The layout is switched before the setup event and bet refresh so both act on the
            // free-spin play bar.
            RequestSwitchLayout(MainLayoutHandler.Layout.FreeSpin);
            mainLayoutHandler.ExecuteEvent(EventType.SpecialSpinSpinSetup, slotDataHandler);
            RefreshFreeSpinBetAmount();

            // In skip mode free spins start at once with no player input.
            if (skipPresentHandler.SkipActivated)
            {
                FreeSpinPlayBarStartFreeSpinButtonClicked();
            }
        }

        public void RefreshFreeSpinBetAmount()
        {
            long targetBet = 0;
            // AverageBet uses the average line bet, TotalBet keeps the current line bet, and any
            // other identifier leaves targetBet at 0, which is then set as the line bet.
            if (defaultSpec.FreeSpinData.GetEnterBetIdentifier() == ValbeTia.SlotMachine.UnityUI.DefaultSpec.FreeSpin.EnterBetIdentifier.AverageBet)
            {
                targetBet = slotDataHandler.AverageLineBet;
            }
            else if (defaultSpec.FreeSpinData.GetEnterBetIdentifier() == ValbeTia.SlotMachine.UnityUI.DefaultSpec.FreeSpin.EnterBetIdentifier.TotalBet)
            {
                targetBet = slotDataHandler.LineBet;
            }

            slotDataHandler.SetLineBet(targetBet, this);
            mainLayoutHandler.FreeSpinPlayBar.SetBetAmountText(slotDataHandler.TotalBet);
        }

        private void OnFreeSpinRevealed()
        {
        }

        private void OnFreeSpinCleanUp(object[] parameter)
        {
            RequestSwitchLayout(MainLayoutHandler.Layout.Normal);
            mainLayoutHandler.ExecuteEvent(EventType.SpecialSpinCleanUp, slotDataHandler);

            UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, slotDataHandler.CoinBalance);

            audioHandler.StartStopSpinStopMainEventMusicChecking();
            UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinEnded);
            autoSpinHandler.KillAutoSpin(false);

            // The line bet is restored from the normal play bar's index, undoing any free-spin bet
            // set by RefreshFreeSpinBetAmount.
            slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[mainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex()], this);
        }

        private void OnFreeSpinFinalPanelHided()
        {
            // The free-spin crucial event is marked done before detection checking is turned off.
            lineBetHandler.OnConditionFulfilled(CrucialEventConditionChecker.CrucialEventType.FreeSpin);
            lineBetHandler.OnDeactiveDetectionChecking();

            // Free Spin end resume auto spin
            if (defaultSpec.FreeSpinData.ResumeAutoSpinCheckingOnFinalEnd)
            {
                PostFreeSpinResumeAutoSpinChecking();
            }
        }

        public void PostFreeSpinResumeAutoSpinChecking()
        {
            // Auto spin resumes with the marked remaining count, and the mark is cleared so it
            // cannot resume twice.
            if (autoSpinHandler.MarkedRemainingCount != 0)
            {
                StartAutoSpin(autoSpinHandler.MarkedRemainingCount);
                autoSpinHandler.ResetRemainingCountMarking();
            }
        }

        private void HandleFreeSpinSymbolHighlight()
        {
            // All foreground symbols go dormant first so only the free-spin symbols activated
            // below stand out.
            if (defaultSpec.FreeSpinData.GetIsDormantOtherSymbolsOnTrigger())
            {
                reelFlowHandler.SetForegroundSymbolsState(ReelSymbolState.Dormant);
            }

            // All activates every free-spin symbol, Connected only those connected on the reels;
            // other variants leave the states as they are.
            switch (defaultSpec.FreeSpinData.GetSymbolHighlightVariant())
            {
                case ValbeTia.SlotMachine.UnityUI.DefaultSpec.FreeSpin.SymbolHighlightVariant.All:
                    reelFlowHandler.SetForegroundSymbolsState(defaultSpec.SymbolData.GetFreeSpinIds(), ReelSymbolState.Activate);
                    break;

                case ValbeTia.SlotMachine.UnityUI.DefaultSpec.FreeSpin.SymbolHighlightVariant.Connected:
                    reelFlowHandler.SetForegroundSymbolsState(reelFlowHandler.GetConnectedSymbolLocationIndexes(defaultSpec.SymbolData.GetFreeSpinIds(), true), ReelSymbolState.Activate);
                    break;
            }
        }
    }
}
