namespace ValbeTia.SlotMachine.UnityUI
{
	/// <summary>
	/// The events that the SlotMachineController hands to its EventDispatcher, which passes them to every
	/// EventDispatcherReactor listening for them. Named group first (Generic, Spin, FreeSpin, Jackpot, panels), then what happened.
	/// </summary>
	public enum SlotMachineEvent
	{
		BetInfoPanel_SingleWinLineShown,
		FreeSpin_FreeSpinBetIdentifierUpdated,
		Generic_AppliedDefaultSepcs,
		Generic_AvailableBetAmountsSetted,
		Generic_CleanUpCalled,
		Generic_CoinsBalanceUpdated,
		Generic_CoinsLoopDurationUpdated,
		Generic_CrucialEventDetected,
		Generic_CrucialEventTriggered,
		Generic_EnterCrucialMode,
		Generic_ExitCrucialMode,
		Generic_ExitGameRequested,
		Generic_FreeSpinEnded,
		Generic_FreeSpinStarted,
		Generic_LoadingCompleted,
		Generic_LoggedIn,
		Generic_MDataUpdated,
		Generic_PlayerUpdatedTotalLineBet,
		Generic_PopOutPanelHided,
		Generic_PopOutPanelShowed,
		Generic_ReSpin_Ended,
		Generic_ReSpin_Started,
		Generic_Respin_PostLastRespin,
		Generic_SkipReelPresentationRequested,
		Generic_SwitchLayout,
		Generic_TopBarButtonClicked,
		Generic_TotalBetAmountUpdated,
		Jackpot_JackpotStatusUpdated,
		SettingPanel_FastSpinUpdated,
		Spin_Reel_ResultPresentEnded,
		Spin_Reel_ResultPresentStarted,
		Spin_Reel_StartedSpin,
		Spin_ResultPresentMatured,
		Spin_SpinRequested,
		Spin_SpinResultRetrieved,
		Spin_WinLine_LineShown,
		Spin_WinLine_ShowAllWinLine
	}
}
