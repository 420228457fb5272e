namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    /// <summary>
    /// The errors that ErrorMessageController prompts, each bound to its server error codes.
    /// </summary>
    public enum ErrorMessageType
    {
        BadRequest,
        UnAuthorize,
        InvalidBet,
        InsufficientCoin,
        UnsupportedProtocol,
        IntervalServerError,
        MultipleRequest,
        ForceExitGame,
        ConnectionTimeOut,
        UnknwonError,
        Tournament_InsufficientCoin,
        Tournament_OutOfCoin,
        Tournament_Ended,
        Tournament_ExitGame,
        Tournament_SessionExpired
    }
}
