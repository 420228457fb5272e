namespace GSLibrary.Common.Connection {
    /// <summary>The state a game is in when its connection closes.</summary>
    public enum GSGameState {
        Connected,
        Disconnected
    }
}
