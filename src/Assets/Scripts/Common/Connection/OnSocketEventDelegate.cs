/*
 * The handler type that SocketClient chains per event type and calls from ProcessEvent.
 */
namespace GSLibrary.Common.Connection {
    public delegate void OnSocketEventDelegate(SocketBaseEvent evt);
}
