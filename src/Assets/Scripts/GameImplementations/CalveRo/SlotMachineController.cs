/*
 * Part of the slot machine controller that turns crucial events (free spin, retrigger, jackpot,
 * big win, five of a kind, respin, bonus game) into pop-out panels, and reacts as each panel hides
 * by opening the next panel or restoring the play bar, win text and audio. TriggerPopOut disables
 * the top bar and jackpot top bar and enters crucial mode; OnPopOutPanelHided re-enables them and
 * exits, so the two are called in pairs. The result presentation handler is wired here to
 * callbacks that pick events, show win lines, set slotMachineState to ResultMatured and then Idle,
 * and pace auto spin. The file also parses the login response, sets up and cleans up the
 * tournament, and feeds line bet changes into the data handler and play bar.
 */
using System.Collections.Generic;
using Integrate;
using Newtonsoft.Json.Linq;
using DrataVik.Slot;
using Shell.Stucture;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Setting;
using ValbeTia.SlotMachine.UnityUI.Tournament;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.UnityUI.TopBar;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        private void FreeSpinRetriggerHandler()
        {
            // Adds the retriggered spin count to the remaining auto spins before the pop-out
            // opens. The flag set afterwards records that the play bar's retrigger event is still
            // owed.
            autoSpinHandler.AddSpinCount(slotDataHandler.GetFreeSpinDataClone.addFreeSpins);
            TriggerPopOut(PopOutController.PopOutType.FreeSpin_Retrigger, slotDataHandler);
            freeSpinRetriggerPropertiesApplyTracker = true;
        }

        /// <summary>
        /// Fires the play bar retrigger event on every call and clears the flag, so a later
        /// OnFreeSpinRetriggerPanelHided won't fire it a second time.
        /// </summary>
        private void ApplyFreeSpinRetriggerProperties(object[] parameter)
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.SpecialSpinRetrigger, slotDataHandler);
            freeSpinRetriggerPropertiesApplyTracker = false;
        }

        /// <summary>
        /// Fallback path: fires the retrigger event only when ApplyFreeSpinRetriggerProperties
        /// hasn't already run and cleared the flag since the retrigger was raised.
        /// </summary>
        private void OnFreeSpinRetriggerPanelHided()
        {
            if (freeSpinRetriggerPropertiesApplyTracker)
            {
                mainLayoutHandler.ExecuteEvent(PlayBar.EventType.SpecialSpinRetrigger, slotDataHandler);
                freeSpinRetriggerPropertiesApplyTracker = false;
            }
        }

        /// <summary>
        /// First step of the jackpot chain: starter panel, then mini game, then final panel, with
        /// each hide handler below opening the next.
        /// </summary>
        private void JackpotTriggeredHandler()
        {
            TriggerPopOut(PopOutController.PopOutType.JackpotStarter);
            // The spec decides whether the play bar is moved out while the jackpot panels are on
            // screen; OnJackpotPanelFinalHided brings it back.
            if (defaultSpec.JackpotData.ShouldHidePlayBar())
            {
                mainLayoutHandler.SetCurrentLayoutTransition(false);
            }
        }

        private void OnJackpotPanelStarterHided()
        {
            TriggerPopOut(PopOutController.PopOutType.MiniGame_Jackpot, slotDataHandler.GetJackpotDataClone);
            // The jackpot play info in the paytable is requested only when the spec asks for it.
            if (defaultSpec.JackpotData.ShouldShowPaytableContent())
            {
                paytableController.RequestPopoutContent(PaytableController.ContentType.JackpotPlayInfo);
            }
        }

        private void OnJackpotMiniGameHided()
        {
            TriggerPopOut(PopOutController.PopOutType.JackpotFinal, slotDataHandler.GetJackpotDataClone);
        }
        private void OnJackpotPanelFinalHided()
        {
            // Brings the play bar back only when it is hidden, such as after
            // JackpotTriggeredHandler moved it away.
            if (!mainLayoutHandler.PlayBarShowed)
            {
                mainLayoutHandler.SetCurrentLayoutTransition(true);
            }
            // The coin count-up length depends on the layout, the jackpot amount and the events
            // triggered this spin; the same value is used for the win text and sent to listeners
            // so they stay in step.
            float delay = defaultSpec.GeneralDelay.GetCoinLoopDuration(mainLayoutHandler.CurrentLayout, slotDataHandler.GetJackpotDataClone.amount, crucialEventConditionChecker.RetreiveTriggeredEvent());
            mainLayoutHandler.CurrentPlayBarInterface.SetWinAmountText(slotDataHandler.GetJackpotDataClone.amount, delay);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsLoopDurationUpdated, delay);
            audioHandler.SetSpinWinBgmVolume(mainLayoutHandler.CurrentLayout, 1, false, true, true);
        }

		/// <summary>
		/// Serialized and created inline; SetupTournament also makes a new one if this is null at
		/// setup time.
		/// </summary>
		[SerializeField] private TournamentHandler tournamentHandler = new TournamentHandler();
        private void TriggerBigWinHandler()
        {
            TriggerPopOut(PopOutController.PopOutType.BigWin, slotDataHandler.WinRatio, slotDataHandler.TotalWin);
        }

        private void TriggerBonusGameHandler()
        {
            // Starter panel and BonusGame panel get the same bonus data and total bet;
            // OnBonusGameStarterEnded opens the second panel.
            TriggerPopOut(PopOutController.PopOutType.BonusGameStarter, slotDataHandler.GetBonusDataClone, slotDataHandler.TotalBet);
        }

        private void OnBonusGameStarterEnded()
        {
            TriggerPopOut(PopOutController.PopOutType.BonusGame, slotDataHandler.GetBonusDataClone, slotDataHandler.TotalBet);
        }

        private void ReportBonusGameStatus(object[] parameters)
        {
            networkRequestHandler.SendRequest(NetworkRequestHandler.RequestType.BonusGame);
        }


        private void OnBonusGameEnded()
        {
            // Tells the line bet handler that the bonus game condition it was watching has been
            // met.
            lineBetHandler.OnConditionFulfilled(CrucialEventConditionChecker.CrucialEventType.BonusGame);
            // When a respin is still pending, the bonus win is added to the respin accumulated
            // win.
            if (slotDataHandler.GetRespinDataClone.nextRespin != 0) // Possibly redunant.
            {
                slotDataHandler.UpdateRespinAccumulateWinAmount(SlotDataController.WinData.WinIdentifier.BonusGame);   
            }

            // Delay 0 puts the total win on the play bar right away, with no count-up.
            mainLayoutHandler.CurrentPlayBarInterface.SetWinAmountText(slotDataHandler.TotalWin, 0);
        }

        private void ProcessBonusGameResult(NetworkRequestHandler.RequestType requestType,
            object[] parameters)
        {
            
            
        }
        
        private void SetupConditionChecker()
        {
            // Prepares the condition checker that the Peek and Retreive calls in this file read
            // from.
            crucialEventConditionChecker.Setup();
        }

        /// <summary>
        /// Meant to be the main entry point for externals to add value if condition for crucial event checking.
        /// </summary>
        private void UpdateConditionCheckerValue(CrucialEventConditionChecker.ConditionChecker checker, float value)
        {
            crucialEventConditionChecker.UpdateChecker(checker, value);
        }

        /// <summary>
        /// Returns whether any crucial event is pending. With triggerEvents false the check has no
        /// side effects; otherwise the play bar and dispatcher are told about the pending list.
        /// </summary>
        private bool PeekCrucialEvents(bool triggerEvents = true)
        {
            var triggeredEvents = crucialEventConditionChecker.PeekTriggeredEvent();

            if (triggeredEvents.Count != 0)
            {
                if (triggerEvents)
                {
                    mainLayoutHandler.ExecuteEvent(PlayBar.EventType.CrucialEventDetected);
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_CrucialEventDetected, triggeredEvents);
                }

                return true;
            }

            return false;
        }

        private void OnAllPendingPopOutsCompleted()
        {
        }
        
        private bool CheckCrucialEventsTriggered(CrucialEventConditionChecker.CrucialEventType eventType, out int modifier)
        {
            // Returns the modifier of the first triggered entry whose type matches; with
            // duplicates of one type, later modifiers are ignored. On no match the out value is 0
            // and the result false. Passed to the result presentation handler in
            // SetupResultPresent.
            var triggeredEvent = crucialEventConditionChecker.RetreiveTriggeredEvent();

            if (triggeredEvent.Count != 0)
            {
                for (int i = 0; i < triggeredEvent.Count; i++)
                {
                    if (triggeredEvent[i].crucialEvent == eventType)
                    {
                        modifier = triggeredEvent[i].eventModifier;
                        return true;
                    }
                }
            }

            modifier = 0;
            return false;
        }
        
        /// <summary>
        /// Locks the top bar and jackpot top bar while a panel is up; OnPopOutPanelHided unlocks
        /// them. topBarController may be null, so it is checked; jackpotHandler is not.
        /// </summary>
        private void TriggerPopOut(PopOutController.PopOutType popOutType, params object[] parameter)
        {
            if (topBarController != null)
            {
                topBarController.SetButtonsEnable(false);
            }
            jackpotHandler.SetTopBarInteractable(false);
            
            // Play bar and crucial mode are updated before the panel itself is asked to show.
            OnPopOutConfirmedToTriggerCallback(popOutType);
            
            popOutHandler.TriggerPopOut(popOutType, parameter);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PopOutPanelShowed, popOutType);
        }
        
        private void OnPopOutConfirmedToTriggerCallback(PopOutController.PopOutType type)
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.PopOutConfirmedToTrigger, type);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_EnterCrucialMode);
        }
        
        /// <summary>
        /// PostCrucialEvent is set to 1 only when the pre free spin final panel hides; any other
        /// panel hide resets it to 0.
        /// </summary>
        private void OnPopOutPanelHided(PopOutController.PopOutType type, bool blankTrigger)
        {
            if (type == PopOutController.PopOutType.PreFreeSpinFinal)
            {
                crucialEventConditionChecker.UpdateChecker(CrucialEventConditionChecker.ConditionChecker.PostCrucialEvent, 1);
            } else
            {
                crucialEventConditionChecker.UpdateChecker(CrucialEventConditionChecker.ConditionChecker.PostCrucialEvent, 0);
            }
            
            // The presentation handler hears first that the panel finished, then the play bar,
            // then listeners, and crucial mode ends last.
            resultPresentHandler.CurrentPopOutCompleted(type);
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.PopOutCompleted, type);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PopOutPanelHided, type);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_ExitCrucialMode);
            if (topBarController != null)
            {
                topBarController.SetButtonsEnable(true);
            }
            jackpotHandler.SetTopBarInteractable(true);
        }

        private void SetupJackpot()
        {
            // The jackpot handler gets the dispatcher and error controller before Setup runs.
            jackpotHandler.AuthorizeEventDispatcher(UpdateDispatcherEvent, errorMessageController);
			JackpotPanelController jackpotPanelController;
			// Each jackpot UI piece comes from its loaded prefab canvas when one is registered,
			// searching inactive children too; otherwise from a scene-wide FindObjectOfType.
			if(requiredComponentHandler.IsComponentLoaded(RequiredComponentHandler.ComponentIdentifier.JackpotWinnerCanvas))
			{
				jackpotPanelController= requiredComponentHandler.GenerateAndGetPrefabCanvasComponent(RequiredComponentHandler.ComponentIdentifier.JackpotWinnerCanvas).GetComponentInChildren<JackpotPanelController>(true) ;
			}
			else 
			{
				jackpotPanelController = GameObject.FindObjectOfType<JackpotPanelController>() ;
			}
			
			JackPotTopBarController jackpotTopBarController;
			if(requiredComponentHandler.IsComponentLoaded(RequiredComponentHandler.ComponentIdentifier.TopJackpotCanvas))
			{
				jackpotTopBarController = requiredComponentHandler.GenerateAndGetPrefabCanvasComponent(RequiredComponentHandler.ComponentIdentifier.TopJackpotCanvas).GetComponentInChildren<JackPotTopBarController>(true);
			}
			else 
			{
				jackpotTopBarController = GameObject.FindObjectOfType<JackPotTopBarController>() ;
			}
			
         	jackpotHandler.Setup(jackpotPanelController, jackpotTopBarController, slotDataHandler.MaxAvailableBet,
                slotDataHandler.TotalBet, defaultSpec.GetJackpotIconSprite());
        }

        private void SetJackpotSlotId()
        {
            jackpotHandler.SetSlotId(AdaptiveGameManager.Instance.CurrentGameId);
        }

        private void UpdateJackpotMaxBetAmount()
        {
            jackpotHandler.UpdateMaxBetAmount(slotDataHandler.MaxServerTotalBet);
        }

        private void ProcessJackpotRequestResult(NetworkRequestHandler.RequestType requestType, object[] parameters)
        {
            // Expects at least eight parameters: four long values at indices 0 to 3, then four
            // JackpotWinnerData lists at 4 to 7. A wrong type throws InvalidCastException and
            // fewer items throw IndexOutOfRangeException.
            jackpotHandler.ApplyData((long) parameters[0], (long) parameters[1], (long) parameters[2],
                (long) parameters[3], (List<JackpotWinnerData>) parameters[4],
                (List<JackpotWinnerData>) parameters[5], (List<JackpotWinnerData>) parameters[6],
                (List<JackpotWinnerData>) parameters[7]);
        }

        /// <summary>
        /// The paytable works out jackpot progress from every selectable bet amount together with
        /// the line count.
        /// </summary>
        private void UpdatePaytableJackpotProgress()
        {
            var possibleBets = slotDataHandler.AvailableBetAmounts;
            var availableLines = slotDataHandler.TotalLines;
            
            paytableController.UpdateJackpotProgressAmount(possibleBets, availableLines);
        }
        
        private void FiveOfAKindTriggeredHandler()
        {
            TriggerPopOut(PopOutController.PopOutType.FiveOfAKind);
        }

        private void SetupReSpinHandler()
        {
            // RequestSpin is handed over so the respin handler can start the next spin itself.
            reSpinHandler.Setup(RequestSpin);
        }

        private void ReSpinTriggeredHandler()
        {
            reSpinHandler.HandleRespin(mainLayoutHandler.CurrentLayout);
        }

        private bool ReSpinCoinBlanaceUpdatePassed()
        {
            // Balance update is allowed when no respin is pending, on the last respin, or when the
            // respin handler hasn't turned off balance updates. Only a mid-sequence respin with
            // updates disabled returns false.
            return slotDataHandler.GetRespinDataClone.nextRespin == 0 || spinData.isLastRespin || !reSpinHandler.DisableBalanceUpdate;
        }

        public void FireHoldedResultPresentation()
        {
            // Public way to run a presentation the result handler is holding.
            resultPresentHandler.ExecuteCurrentPresentation();
        }
        private void SetupResultPresent()
        {
            // One pre-trigger delay per crucial event type from the spec. Index i is cast to the
            // enum, so the keys are the members whose values are 0 to n-1; for four members,
            // values 0, 1, 2 and 3.
            var crucialEventDelays = new Dictionary<CrucialEventConditionChecker.CrucialEventType, float>();
            for (int i = 0; i < System.Enum.GetValues(typeof(CrucialEventConditionChecker.CrucialEventType)).Length; i++)
            {
                var eventType = (CrucialEventConditionChecker.CrucialEventType) i;
                crucialEventDelays.Add(eventType, defaultSpec.GeneralDelay.CrucialEventDelay.GetPreTriggerEventDelay(eventType));
            }
            
            // Every callback defined in this file that drives the spin result flow is registered
            // here, so this must run before any result is presented.
            resultPresentHandler.Setup(this , 
                defaultSpec.GeneralDelay.MinResultPresentMatureTime, 
                crucialEventDelays,
                CheckCrucialEventsTriggered, 
                TriggerCrucialEvent, 
                ResultPresentRequestShowLine,
                ResultPresentCompleted,
                OnResultMatured,
                OnResultPresentActionTriggered,
                winLineHandler.IsPendingWinLineWin);
        }
        
        private void StopResultPresent()
        {
            // Stops the maturing coroutine first, then the running presentation, then clears any
            // win lines still shown.
            resultPresentHandler.CancelMatureCoroutine();
            resultPresentHandler.StopPresentation();
            winLineHandler.StopPresentWinLines();
        }
        
        /// <summary>
        /// Picks what to run for the event and calls it at once when skipping, or after a delay
        /// otherwise. Highlighting, symbol activation and sound happen right away. Unlisted event
        /// types leave the call null and only the dispatcher is notified.
        /// </summary>
        private void TriggerCrucialEvent(CrucialEventConditionChecker.CrucialEventType eventType, int modifier)
        {
            System.Action crucialEventCall = null;
            
            switch (eventType)
            {
                case CrucialEventConditionChecker.CrucialEventType.FreeSpin:
                    HandleFreeSpinSymbolHighlight();
                    audioHandler.PlayFreeSpinEventTriggerSfx();
                    crucialEventCall = () =>
                    {
                        // The modifier from the condition checker is read as the free spin flow
                        // variant.
                        FreeSpinTriggeredHandler((FreeSpinFlowVariant) modifier);
                    };
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.PreFreespin:
                    HandleFreeSpinSymbolHighlight();
                    audioHandler.PlayPreFreeSpinEventTriggerSfx();
                    crucialEventCall = PreFreeSpinTriggeredHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish:
                    // Quick spin can be toggled again once free spins finish; OnAutoSpinStarted
                    // turned the option off.
                    settingHandler.SetSettingOptionEnable(true, Setting.OptionType.ToggleQuickSpin);
                    crucialEventCall = FreeSpinFinishTriggeredHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.Jackpot:
                    reelFlowHandler.SetForegroundSymbolsState(defaultSpec.SymbolData.JackpotId, ReelSymbolState.Activate);
                    audioHandler.PlayJackpotEventTriggerSfx();
                    crucialEventCall = JackpotTriggeredHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.BigWin:
                    crucialEventCall = TriggerBigWinHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.FiveOfAKind:
                    crucialEventCall = FiveOfAKindTriggeredHandler;
                    break;
                    
                case CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger:
                    crucialEventCall = FreeSpinRetriggerHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.ReSpin:
                    crucialEventCall = ReSpinTriggeredHandler;
                    break;
                
                case CrucialEventConditionChecker.CrucialEventType.BonusGame:
                    reelFlowHandler.SetForegroundSymbolsState(defaultSpec.SymbolData.BonusId, ReelSymbolState.Activate);
                    audioHandler.PlayBonusGameEventTriggerSfx();
                    crucialEventCall = TriggerBonusGameHandler;
                    break;
            }

            if (crucialEventCall != null)
            {
                // When skip is on, both delays are bypassed and the handler runs at once.
                if (skipPresentHandler.SkipActivated)
                {
                    crucialEventCall.Invoke();
                }
                else
                {
                    // Delay is the shared pre-trigger delay plus this event's post-trigger delay,
                    // such as 0.5 + 1.0 = 1.5 seconds.
                    CommonFunction.DelayCall(this, 
                        defaultSpec.GeneralDelay.PreCrucialEventTriggerDelay + 
                        defaultSpec.GeneralDelay.CrucialEventDelay.GetPostTriggerEventDelay(eventType), 
                        crucialEventCall);  
                }
                
                
            }
            // Sent for every event type, including ones that schedule nothing.
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CrucialEventTriggered, eventType);
        }
        
        private void ResultPresentRequestShowLine(LinePresentVariant variant)
        {
            winLineHandler.PresentWinLines(variant);

            // Only the ShowAll variant updates win amount and audio; other variants just present
            // lines.
            if (variant == LinePresentVariant.ShowAll)
            {
                var remainingSymbolWin = slotDataHandler.TotalWin;

                if (slotDataHandler.TotalLinesWin != 0)
                {
                    
                    
                    // The count-up length is based on the line win, while the text counts up to
                    // the total win. With lines paying 40 and a total of 100, text rises to 100
                    // over the time set for 40.
                    audioHandler.SetSpinWinBgmVolume(mainLayoutHandler.CurrentLayout, 1, false, true, true);
                    audioHandler.PlayWinBgm(mainLayoutHandler.CurrentLayout, slotDataHandler.WinRatio,
                        autoSpinHandler.IsAutoSpining(), mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.FreeSpin);
                    var delay = defaultSpec.GeneralDelay.GetCoinLoopDuration(mainLayoutHandler.CurrentLayout, slotDataHandler.GetWinDataClone.TotalLinesWin,
                        crucialEventConditionChecker.RetreiveTriggeredEvent());
                    mainLayoutHandler.CurrentPlayBarInterface.SetWinAmountText(remainingSymbolWin, delay);
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsLoopDurationUpdated, delay);

                    mainLayoutHandler.CurrentPlayBarInterface.ShowBetInfoWinRemark();
                    
                    UpdateDispatcherEvent(SlotMachineEvent.Spin_WinLine_ShowAllWinLine);
                }
                else
                {
                    // With no line win, the game over message appears only when there are line
                    // properties to show.
                    if (winLineHandler.HaveShowLineProperties())
                    {
                        mainLayoutHandler.CurrentPlayBarInterface.ShowBetInfoGameOverMessage();
                    }
                }
            }
            // Runs for every variant, whether or not anything won.
            audioHandler.SetWinLineSymbolPlayCount(winLineHandler.ShowLinePropertiesCount());
        }

        private void OnResultMatured()
        {
            // Skip checking stops once the result is mature; after this the SkipActivated check in
            // TriggerCrucialEvent no longer changes.
            skipPresentHandler.DeactiveSkipPresentChecking();
            
            slotMachineState = SlotMachineState.ResultMatured;
            
            UpdateDispatcherEvent(SlotMachineEvent.Spin_ResultPresentMatured);

            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.ReelResultDisplayMatured);
            
            float delay;
            // Crucial results without their own block state use the crucial delay; all others use
            // the miss delay when no line won and the hit delay otherwise.
            if (resultPresentHandler.IsCurrentVariantCrucial() && !resultPresentHandler.IsCurrentVariantHasCustomPresentationBlockState())
            {
                delay = defaultSpec.GeneralDelay.AutoSpinDelay.CrucialDelay;
            }
            else
            {
                delay = slotDataHandler.GetWinDataClone.TotalLinesWin == 0
                    ? defaultSpec.GeneralDelay.AutoSpinDelay.MissDelay : defaultSpec.GeneralDelay.AutoSpinDelay.HitDelay;
            }

            // During a respin sequence, auto spin advances only on the last respin; the respin
            // handler drives the spins before it.
            if (!spinData.isReSpin || spinData.isLastRespin)
            {
                autoSpinHandler.AutoSpinNextInterationHandler(delay);    
            }
            
            // Outside free spin layout, spin music is muted on a miss, on a crucial result with no
            // win amount sliding, or on a non-crucial last respin that won lines.
            if (mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.FreeSpin && 
                (slotDataHandler.TotalLinesWin == 0  ||
                 (resultPresentHandler.IsCurrentVariantCrucial() && !mainLayoutHandler.IsCurrentLayoutWinAmountSliding()) ||
                 (slotDataHandler.TotalLinesWin != 0 && !resultPresentHandler.IsCurrentVariantCrucial() && spinData.isLastRespin)))
            {
                // Only lower the volume when there is no current win highlighted in parallel with crucial event.
                
                audioHandler.SetSpinBgmVolume(mainLayoutHandler.CurrentLayout, 0, false, false); 
            }
            // Outside free spin layout, the balance is sent to listeners when the last respin
            // matures.
            if (mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.FreeSpin && spinData.isLastRespin)
            {
                UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, slotDataHandler.CoinBalance);  
            }

            tournamentHandler.IsTimeOutedChecking();

            if (lineBetHandler != null)
            {
                lineBetHandler.OnDeactiveDetectionChecking();
            }
        }

        /// <summary>
        /// Called when presentation ends; state goes from ResultMatured back to Idle.
        /// </summary>
        private void ResultPresentCompleted()
        {
            slotMachineState = SlotMachineState.Idle;
        }

        /// <summary>
        /// Currently, possible result presentation action is not connected to Hold button, intentionally.
        /// </summary>
        /// <param name="actionId">Action identifier.</param>
        /// <param name="skipable">is action skip <b>able</b></param>
        private void OnResultPresentActionTriggered(ResultPresentHandler.ActionIdentifier actionId, bool skipable)
        {
            // Once the result is mature, skip changes no longer reach the play bar.
            if (slotMachineState != SlotMachineState.ResultMatured)
            {
                mainLayoutHandler.ExecuteEvent(PlayBar.EventType.ResultPresentationSkipEnabilitySetted, skipable);
            }
        }

        private void SkipCurrentResultPresentationAction()
        {
            // Skip is requested first; the current action is read afterwards and checked against
            // the three line-presenting actions.
            resultPresentHandler.SkipCurrentPresentation();

            if (resultPresentHandler.CurrentPresentationAction() ==
                ResultPresentHandler.ActionIdentifier.PresentLineShowAll ||
                resultPresentHandler.CurrentPresentationAction() ==
                ResultPresentHandler.ActionIdentifier.PresentLineNormal ||
                resultPresentHandler.CurrentPresentationAction() ==
                ResultPresentHandler.ActionIdentifier.PresentLineFullFlow)
            {
                // If the current skip result performance is involved with line presentation, revert it to it's initial state.
                winLineHandler.StopPresentWinLines();
            }
        }
		private void LoginSuccessReponseHandler(string jsonString)
        {
            #region SimulateCode
            // A non-null override response from the request handler replaces the server JSON
            // before parsing.
            var testString = networkRequestHandler.GetOverrideSimulateResponse();

            if (testString != null)
            {
                jsonString = testString;
            }
            #endregion

            var jsonNode = JSON.Parse(jsonString);

            // Protocol version is stored before the status check, so it is kept even when the
            // status is an error.
            networkRequestHandler.ProtocolVersion = ((string) jsonNode["ProtocolVersion"]);
            
            var status = jsonNode["Status"].AsInt;

            // Any status other than 200 goes to the error controller and no game data is applied.
            if (status != 200)
            {
                errorMessageController.HandleUnExpectedErrorCode(status);
                return;
            }
            
            var resolver = networkRequestHandler.GetResolver();
            
            // Initial data setup.
            slotDataHandler.NetworkReceivedSetup((SlotDataController.BetData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.BetData, jsonNode),
                (SlotDataController.MData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.MData, jsonNode),
                (SlotDataController.PreFreeSpinData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.PreFreeSpin, jsonNode),
                (SlotDataController.FreeSpinData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.FreeSpinData, jsonNode),
                (SlotDataController.SubFeatureData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.SubFeatureData, jsonNode),
                (SlotDataController.MultiplierData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.MultiplierData, jsonNode),
                (SlotDataController.BonusData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.BonusGameData, jsonNode),
                (SlotDataController.GameData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.GameData, jsonNode), this);

            // Session id is stored after the initial data setup, and respin data and last reels
            // are applied after it.
            networkRequestHandler.SessionId = (string) jsonNode["SessionId"];
            
            slotDataHandler.ApplyRespinData((SlotDataController.RespinData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.RespinData, jsonNode), this);

            // Reels start with the previous spin's symbols, read from the LastSpinResult key.
            reelFlowHandler.SetupReelsForegroundSymbols((ReelResultData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.ReelResultData, jsonNode, "LastSpinResult"));
        }

        private int[][] LastSpinResultToInt2DArray(JSONArray lastSpinResultNode)
        {
            // Builds a jagged array with one row per reel node. For example
            // [{"Symbols":[1,2,3]},{"Symbols":[4,5]}] gives {{1,2,3},{4,5}}, so rows can differ in
            // length.
            var lastSpinResult = new int[lastSpinResultNode.Count][];
            
            for (int i = 0; i < lastSpinResultNode.Count; i++)
            {
                var symbolNodeArr = lastSpinResultNode[i]["Symbols"].AsArray;
                var symbols = new int[symbolNodeArr.Count];
                for (int j = 0; j < symbolNodeArr.Count; j++)
                {
                    symbols[j] = symbolNodeArr[j].AsInt;
                }

                lastSpinResult[i] = symbols;
            }

            return lastSpinResult;
        }
        
        private void SetupTournament()
        {
			if (tournamentHandler == null) {
				tournamentHandler = new TournamentHandler();
			}
            // Dispatcher access is granted before the tournament data check, so it is set even
            // when no tournament runs.
            tournamentHandler.AuthorizeEventDispatcher(UpdateDispatcherEvent, errorMessageController);

            // No tournament data means no leaderboard and jackpot UI stays as is.
            if (AdaptiveGameManager.Instance.TournamentRawData == null)
            {
                return;
            }
			var tournamentCanvas = requiredComponentHandler.GenerateAndGetPrefabCanvasComponent(RequiredComponentHandler.ComponentIdentifier.TournamentLeaderboard);
            if (tournamentCanvas == null)
            {
                Debug.LogError("On SlotMachineControllery - > SetupTournament: Unable to generate tournament controller prefab");
                return;
            }
            var tournamentLeaderboard = tournamentCanvas.GetComponentInChildren<TournamentLeaderboardController>();

            // The state callback reads slotMachineState on each call, so the tournament handler
            // always sees the current state.
            tournamentHandler.Setup(true, tournamentLeaderboard, errorType =>
                {
                    errorMessageController.FireError(errorType);
                }, () => { return slotMachineState;},
                () => { ExecuteBackToLobby();}, this);

            // While a tournament runs, the jackpot top bar is hidden and its button turned off and
            // dormant.
            jackpotHandler.SetTopBarActive(false);
            if (topBarController != null)
            {
                topBarController.SetButtonsEnable(false, TopBarButtonType.Jackpot);
                topBarController.SetButtonDormant(true, TopBarButtonType.Jackpot);
            }
        }
        private void CleanUpTournament()
        {
            Debug.Log("SlotMachineController -> CleanUpTournament");
            // Returns early unless a tournament handler exists and is enabled.
            if (tournamentHandler == null || !tournamentHandler.TournamentEnabled)
            {
                return;
            }

            // Auto spin is stopped before the tournament is cleaned up.
            if (autoSpinHandler.IsAutoSpining())
            {
                autoSpinHandler.StopAutoSpin();
            }
            
            tournamentHandler.CleanUp();
        }

        public void UpdateAutoSpinHitDelay(float duration)
        {
            // Changes the spec in place, so later OnResultMatured calls use the new hit delay
            // between auto spins.
            defaultSpec.GeneralDelay.AutoSpinDelay.HitDelay = duration;
        }

        public void StartAutoSpin(int spinCount)
        {
            // Line bet is taken from the bet index selected on the normal play bar before auto
            // spin starts, since ExecuteAutoSpin reads LineBet.
            slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[mainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex()], this);
            autoSpinHandler.ExecuteAutoSpin(spinCount, 1, slotDataHandler.LineBet);
        }

        private void OnAutoSpinRequestSpin(int requestType, object requestParam)
        {
            // The int request type from the auto spin handler is cast back to the request enum.
            RequestSpin((NetworkRequestHandler.RequestType) requestType, requestParam);
        }

        private void OnAutoSpinStarted()
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinStarted);
            // Quick spin can't be toggled during auto spin and fast spin is forced on.
            settingHandler.SetSettingOptionEnable(false, Setting.OptionType.ToggleQuickSpin);
            settingHandler.FastSpin = true;
        }

        private void OnAutoSpinEnded()
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinEnded);
            // Only the toggle option is re-enabled; FastSpin keeps its value.
            settingHandler.SetSettingOptionEnable(true, Setting.OptionType.ToggleQuickSpin);
        }

        private void OnAutoSpinCountChanged(int remainingCount)
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinCountUpdated, remainingCount);
        }


        private void OnAutoSpinStopRequested()
        {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinStopRequested);
        }

        private void SetupLineBetHandler()
        {
            // A new handler replaces any old one each time this runs.
            lineBetHandler = new LineBetHandler();

            var bookedCheckerTypeList = crucialEventConditionChecker.PeekTriggeredEvent();
            var selectedBookedCheckerTypeList = new List<CrucialEventConditionChecker.CrucialEventType>();

            // Only BonusGame, FreeSpin and ReSpin entries are kept, in order and with any
            // duplicates; OnBonusGameEnded reports the BonusGame condition back.
            for (int i = 0; i < bookedCheckerTypeList.Count; i++)
            {
                if (bookedCheckerTypeList[i] == CrucialEventConditionChecker.CrucialEventType.BonusGame 
                    || bookedCheckerTypeList[i] == CrucialEventConditionChecker.CrucialEventType.FreeSpin 
                    || bookedCheckerTypeList[i]  == CrucialEventConditionChecker.CrucialEventType.ReSpin)
                {
                    selectedBookedCheckerTypeList.Add(bookedCheckerTypeList[i]);
                }
            }

            lineBetHandler.AuthorizeEventDispatcher(UpdateDispatcherEvent, errorMessageController);
            lineBetHandler.Setup(selectedBookedCheckerTypeList, slotDataHandler, LineBetHandlerRequestUpdateBetDisplayText, this);
        }

        public void SetLineBet(long amount)
        {
            // Outside callers always update the play bar default bet too.
            LineBetHandlerRequestUpdateBetDisplayText(amount, true);
        }
        private void LineBetHandlerRequestUpdateBetDisplayText(long amount, bool enforceBetHandlerValue)
        {
            // The text shows TotalBet worked out by the data handler after the new line bet, not
            // the amount passed in.
            slotDataHandler.SetLineBet(amount, this);
            mainLayoutHandler.CurrentPlayBarInterface.SetBetAmountText(slotDataHandler.TotalBet);

            // When true, the normal play bar's default bet follows the new total bet; the line bet
            // handler can pass false.
            if (enforceBetHandlerValue)
            {
                mainLayoutHandler.NormalPlayBar.SetDefaultLineBetAmount(slotDataHandler.TotalBet);
            }
        }

        private void SetupSkipPresentHandler()
        {
            // A new handler each call; TriggerCrucialEvent and OnResultMatured use it, so it is
            // set up before results are presented.
            skipPresentHandler = new SkipPresentHandler();
            // Skip parameter changes go to both the crucial event delay skip and the play bar
            // transition skip.
            skipPresentHandler.setSkipPresentParameterAction += resultPresentHandler.SetSkipCrucialEventTriggerDelay;
            skipPresentHandler.setSkipPresentParameterAction += mainLayoutHandler.SetSkipPlayBarTransition;
        }
    }
}
