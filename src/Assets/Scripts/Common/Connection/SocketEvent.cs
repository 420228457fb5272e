namespace GSLibrary.Common.Connection {
    /// <summary>The events a SocketClient raises.</summary>
    public enum SocketEvent {
        /// <summary>
        /// Declaration order sets the underlying values 0 to 3.
        /// </summary>
        ON_CONNECT,
        ON_MESSAGE,
        ON_ERROR,
        ON_DISCONNECT
    }
}
