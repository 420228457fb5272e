namespace DrataVik.StarterPack.Net {
    /// <summary>Receives the outcome of a connector's request, told apart by the connector's Id.</summary>
    public interface IRequester {
        void OnRequestSuccess(string response, string connectorId);
        void OnRequestFailed(int code, string message, string connectorId);
    }
}
