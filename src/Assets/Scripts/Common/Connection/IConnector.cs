namespace GSLibrary.Common.Connection {
    /// <summary>A game controller registered with a DataManager, told when the game connection closes.</summary>
    public interface IConnector {
        void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);
    }
}
