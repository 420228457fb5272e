namespace ValbeTia.Utils.WWWErrorHandler
{
    /// <summary>
    /// The error codes that the game services answer a request with (HTTP status or service code),
    /// each shown with its localized message by ErrorMessageManager.ErrorCode.
    /// </summary>
    public enum WWWRequestErrorResponseType
    {
        BadRequest = 400,
        Unauthorized = 401,
        InternalServerError = 500,
        StormblockError = 501,
        ServicesSPINUnavailable = 502,
        GameServerUnavailable = 503,
        ProtocolNotSupported = 505,
        ClientNotSupported = 506,
        SlotIDNotSupported = 507,
        InvalidBetLine = 701,
        InvalidBetValue = 702,
        InsufficientCoin = 703,
        InvalidLineValue = 704
    }
}
