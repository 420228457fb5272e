/*
 * Names the steps of a spin's life that the play bars react to: login and layout, spin requests,
 * auto spins, reel results, pop-outs and special spins. The members take the default numbers from
 * 0 in the order listed, so inserting one in the middle renumbers every member after it.
 */
namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
	/// <summary>The events that the slot machine hands to its play bars (PlayBarEventController, PlayBarEventExecutor).</summary>
	public enum EventType
	{
		LoginSucced,
		ApplyDefaultSpec,
		SwitchLayoutRequested,
		LayoutSwitched,
		SpinRequestSent,
		AutoSpinStarted,
		AutoSpinCountUpdated,
		AutoSpinStopRequested,
		AutoSpinEnded,
		ReceivedSpinResult,
		ReelReusltDisplayFinished,
		ReelResultDisplayMatured,
		LineStartedShowing,
		PopOutConfirmedToTrigger,
		PopOutCompleted,
		SpecialSpinSpinSetup,
		SpecialSpinCleanUp,
		CrucialEventDetected,
		ReelResultSkipRequested,
		BetAmountUpdated,
		ReelSpinStarted,
		ReelStartedToPresentResult,
		SpecialSpinRetrigger,
		ReelResultDisplayStateChanged,
		ResultPresentationSkipEnabilitySetted
	}
}
