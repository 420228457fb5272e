namespace Fenrivia.Slot
{
    // The error codes the Fenrivia games report to the host (IGameHelper.ReportError) through GameImpl.OnError.
    public enum FenriviaErrorCode
    {
        ERR_CLIENT_INSF_COIN = 9201,
    }
}
