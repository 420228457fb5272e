using System;

namespace ValbeTia.SlotMachine
{
    /// <summary>A room's jackpot win pop-up: shows the won jackpot, then runs the exit callback and the done action.</summary>
    public interface IJackpotWinAnimation
    {
        void ActivateJackpotAnimation(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null);
        void SetCallBackOnExit(Action callBackAction);
    }
}
