/*
 * Provides a static hub of slot-machine events that any object can subscribe to, with one Do
 * method to raise each event. Every dispatcher first checks whether the event has any subscribers,
 * so raising an event nobody listens to does nothing. Handlers run synchronously in subscription
 * order before the Do call returns, and an exception in one handler stops the ones after it.
 * Because the events are static, they keep references to their subscribers until those subscribers
 * unsubscribe.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// All members are static, so the class works only as a namespace for shared events and is
    /// never used as an instance.
    /// </summary>
    public class SlotMachineEvent
    {
        /// <summary>
        /// Parameterless signature shared by the nine events declared just below it.
        /// </summary>
        public delegate void GeneralHandler();
        public static event GeneralHandler AllowInstantStop;
        public static event GeneralHandler ReadyToSpin;
        public static event GeneralHandler SpinButtonUnavailable;
        public static event GeneralHandler OnResetDisplayEvent;
        public static event GeneralHandler OnQuickSpinEvent;
        public static event GeneralHandler OnReelClimaxEvent;
        public static event GeneralHandler OnAnimateYetiJackpotEvent;
        public static event GeneralHandler OnAllWinLinePlay;
        public static event GeneralHandler OnRandomSymbol;

        /// <summary>
        /// Passes the current SlotData to four events: the normal display, the free-spin display,
        /// ready and winning.
        /// </summary>
        public delegate void UpdateDisplayHandler(SlotData data);
        public static event UpdateDisplayHandler UpdateDisplay;
        public static event UpdateDisplayHandler UpdateFreeSpinDisplay;
        public static event UpdateDisplayHandler Ready;
        public static event UpdateDisplayHandler OnWinningEvent;

        public delegate void OnSlotMachineReady(SlotMachineCore currentSlotMachine);
        public static event OnSlotMachineReady OnSlotMachineReadyEvent;

        public delegate void OnGameInfoReady(SlotData.Specification specData);
        public static event OnGameInfoReady OnGameInfoReadyEvent;

        /// <summary>
        /// Has the same shape as GeneralHandler but is a separate delegate type, so instances of
        /// the two are not interchangeable even though the same method can handle either.
        /// </summary>
        public delegate void UpdateUserBalanceHandler();
        public static event UpdateUserBalanceHandler UpdateUserBalance;

        public delegate void PopUpHandler(int mode);
        public static event PopUpHandler ShowEnterFeaturePopUp;

        public delegate void UpdateAutoSpinCountHandler(int count);
        public static event UpdateAutoSpinCountHandler OnAutoSpinCountChanged; // Show number of times the game can be auto played

        /// <summary>
        /// Used by four show/hide style events; DoBigWinEvent and DoJackpotEvent default the flag
        /// to true.
        /// </summary>
        public delegate void BooleanHandler(bool isShow);
        public static event BooleanHandler OnBigWinEvent;
        public static event BooleanHandler OnInputDisabledEvent;
        public static event BooleanHandler OnHotHotReSpinEvent;
        public static event BooleanHandler OnJackpotEvent; //for room2300

        public delegate void FreeSpinRemains(int count);
        public static event FreeSpinRemains OnFreeSpinCountChanged;

        public delegate void WinLineHandler(int winLineCount);
        public static event WinLineHandler OnWinLineEvent;

        public delegate void CalculateIconPayout(double totalBet);
        public static event CalculateIconPayout OnTotalBetChange;

        /// <summary>
        /// Both the mode being left and the mode being entered are passed, so subscribers can react
        /// to the transition itself.
        /// </summary>
        public delegate void ChangeGameModeHandler(SlotMachineCore.GameMode currentMode , SlotMachineCore.GameMode enterMode);
        public static event ChangeGameModeHandler OnGameModeChange;

        /// <summary>
        /// A single event carries both reel states for one reel, told apart by startSpin.
        /// </summary>
        public delegate void ReelStatusHandler(bool startSpin, int reelIndex);
        public static event ReelStatusHandler OnReelStatusChange;

        public delegate void SingleWinLineHandler(WinningLine winLine); // for room 2500 Y
        public static event SingleWinLineHandler OnSingleWinLinePlay; // for room 2500 Y

        public delegate void WinSymbolHandler(WinningSymbol winSymbol); // for room 2500 Y
        public static event WinSymbolHandler OnWinSymbolPlay;

        public delegate void SetCanvasGroupInteractable(bool interactable); // for room 2700
        public static event SetCanvasGroupInteractable OnSetCanvasGroupInteractable; // for room 2700

        /// <summary>
        /// The symbol is passed as an int despite the parameter name.
        /// </summary>
        public delegate void PayTableWinningLineIndicatorHandler(WinningLine winline, int symbolName);
        public static event PayTableWinningLineIndicatorHandler OnPayTableWinningLineIndicatorHandler;

        public delegate void ResetPayTableIndicatorHandler();
        public static event ResetPayTableIndicatorHandler OnResetPayTableIndicatorHandler;

        public delegate void ReelSpinComplete(int reelIndex);
        public static event ReelSpinComplete OnReelSpinComplete;

        public delegate void ReelAssignSymbol(int reelIndex, int symbol, int reelMultiplier);
        public static event ReelAssignSymbol OnReelAssignSymbol;

        #region Event Dispatcher

        /// <summary>
        /// Every dispatcher follows this pattern: a null event means there are no subscribers, so
        /// the check skips the call instead of throwing.
        /// </summary>
        public static void DoFreeSpinCountChanged(int count)
        {
            if (OnFreeSpinCountChanged != null)
            {
                OnFreeSpinCountChanged(count);
            }
        }

        public static void DoSlotMachineReady(SlotMachineCore currentSlotMachine)
        {
            if (OnSlotMachineReadyEvent != null)
            {
                OnSlotMachineReadyEvent(currentSlotMachine);
            }
        }

        public static void DoGameInfoReady(SlotData.Specification specData)
        {
            if (OnGameInfoReadyEvent != null)
            {
                OnGameInfoReadyEvent(specData);
            }
        }

        public static void DoResetDisplayEvent()
        {
            if (OnResetDisplayEvent != null)
            {
                OnResetDisplayEvent();
            }
        }

        public static void DoWinLineEvent(int winLineCount)
        {
            if (OnWinLineEvent != null)
            {
                OnWinLineEvent(winLineCount);
            }
        }

        public static void DoReelClimaxEvent()
        {
            if (OnReelClimaxEvent != null)
            {
                OnReelClimaxEvent();
            }
        }

        public static void DoAnimateYetiJackpotEvent()
        {
            if (OnAnimateYetiJackpotEvent != null)
            {
                OnAnimateYetiJackpotEvent();
            }
        }

        /// <summary>
        /// Defaults to true, so a bare DoJackpotEvent() asks subscribers to show.
        /// </summary>
        public static void DoJackpotEvent(bool isShow = true)
        {
            if (OnJackpotEvent != null)
            {
                OnJackpotEvent(isShow);
            }
        }

        public static void DoOnHotHotReSpinEvent(bool isShow)
        {
            if (OnHotHotReSpinEvent != null)
            {
                OnHotHotReSpinEvent(isShow);
            }
        }

        /// <summary>
        /// Defaults to true in the same way; passing false signals hiding.
        /// </summary>
        public static void DoBigWinEvent(bool isShow = true)
        {
            if (OnBigWinEvent != null)
            {
                OnBigWinEvent(isShow);
            }
        }

        public static void DoInputDisabled(bool isShow)
        {
            if (OnInputDisabledEvent != null)
            {
                OnInputDisabledEvent(isShow);
            }
        }

        public static void DoQuickSpinEvent()
        {
            if (OnQuickSpinEvent != null)
            {
                OnQuickSpinEvent();
            }
        }

        public static void DoUpdateAutoSpinCount(int count)
        {
            if (OnAutoSpinCountChanged != null)
            {
                OnAutoSpinCountChanged(count);
            }
        }

        public static void DoUpdateDisplay(SlotData data)
        {
            if (UpdateDisplay != null)
            {
                UpdateDisplay(data);
            }
        }

        public static void DoUpdateFreeSpinDisplay(SlotData data)
        {
            if (UpdateFreeSpinDisplay != null)
            {
                UpdateFreeSpinDisplay(data);
            }
        }

        /// <summary>
        /// Raises UpdateUserBalance, which takes no arguments, so subscribers must read the balance
        /// from elsewhere.
        /// </summary>
        public static void DoUpdateBalance()
        {
            if (UpdateUserBalance != null)
            {
                UpdateUserBalance();
            }
        }

        /// <summary>
        /// Ready uses the same SlotData signature as UpdateDisplay but is a separate event with its
        /// own subscribers.
        /// </summary>
        public static void DoReady(SlotData data)
        {
            if (Ready != null)
            {
                Ready(data);
            }
        }

        public static void DoWinning(SlotData data)
        {
            if (OnWinningEvent != null)
            {
                OnWinningEvent(data);
            }
        }

        /// <summary>
        /// Despite its name, this raises ReadyToSpin, so handlers registered there run when a spin
        /// ends.
        /// </summary>
        public static void DoSpinEnd()
        {
            if (ReadyToSpin != null)
            {
                ReadyToSpin();
            }
        }

        public static void DoAllowInstantStop()
        {
            if (AllowInstantStop != null)
            {
                AllowInstantStop();
            }
        }

        public static void DoSpinButtonUnavailable()
        {
            if (SpinButtonUnavailable != null)
            {
                SpinButtonUnavailable();
            }
        }

        /// <summary>
        /// The mode integer is forwarded unchanged; what each value means is up to the subscribers.
        /// </summary>
        public static void DoShowEnterFeaturePopUp(int _mode)
        {
            if (ShowEnterFeaturePopUp != null)
            {
                ShowEnterFeaturePopUp(_mode);
            }
        }

        /// <summary>
        /// Raises OnTotalBetChange, whose delegate type is named CalculateIconPayout, with the new
        /// total bet.
        /// </summary>
        public static void DoUpdateTotalBet(double totalBet)
        {
            if (OnTotalBetChange != null)
            {
                OnTotalBetChange(totalBet);
            }
        }

        /// <summary>
        /// The argument order must match the delegate's: current mode first, then the mode being
        /// entered.
        /// </summary>
        public static void DoUpdateGameMode(SlotMachineCore.GameMode curMode, SlotMachineCore.GameMode enteringMode)
        {
            if (OnGameModeChange != null)
            {
                OnGameModeChange(curMode, enteringMode);
            }
        }

        public static void DoUpdateReelStatus(bool startSpin, int reelIndex)
        {
            if (OnReelStatusChange != null)
            {
                OnReelStatusChange(startSpin, reelIndex);
            }
        }

        public static void DoUpdateSingleWinLine(WinningLine winLine) // for room 2500 Y
        {
            if (OnSingleWinLinePlay != null)
            {
                OnSingleWinLinePlay(winLine);
            }
        }

        public static void DoUpdateWinningSymbol(WinningSymbol winSymbol)
        {
            if (OnWinSymbolPlay != null)
            {
                OnWinSymbolPlay(winSymbol);
            }
        }

        public static void DoUpdateAllWinLine()
        {
            if (OnAllWinLinePlay != null)
            {
                OnAllWinLinePlay();
            }
        }

        public static void DoRandomSymbol()
        {
            if (OnRandomSymbol != null)
            {
                OnRandomSymbol();
            }
        }

        public static void DoSetCanvasGroupInteractable(bool interactable)
        {
            if (OnSetCanvasGroupInteractable != null)
            {
                OnSetCanvasGroupInteractable(interactable);
            }
        }

        /// <summary>
        /// Pairs a winning line with a symbol index for pay-table highlighting; DoResetPayTable
        /// below clears it.
        /// </summary>
        public static void DoUpdateWinLinePayTableIndicator(WinningLine winLine, int symbolName)
        {
            if (OnPayTableWinningLineIndicatorHandler != null)
            {
                OnPayTableWinningLineIndicatorHandler(winLine, symbolName);
            }
        }

        public static void DoResetPayTable()
        {
            if (OnResetPayTableIndicatorHandler != null)
            {
                OnResetPayTableIndicatorHandler();
            }
        }

        public static void DoReelSpinComplete(int index)
        {
            if (OnReelSpinComplete != null)
            {
                OnReelSpinComplete(index);
            }
        }

        /// <summary>
        /// All three arguments are ints and are passed by position, so swapping symbol and
        /// multiplier would still compile but send the wrong values.
        /// </summary>
        public static void DoReelAssignSymbol(int index, int symbol, int reelMultiplier)
        {
            if (OnReelAssignSymbol != null)
            {
                OnReelAssignSymbol(index, symbol, reelMultiplier);
            }
        }

        #endregion
    }
}
