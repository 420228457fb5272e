using System.Collections.Generic;

namespace GSLibrary.Common.Connection {
    /// <summary>An event of a SocketClient with its parameters ("message", "errorMessage").</summary>
    public class SocketBaseEvent {
        public SocketEvent Type { get; private set; }
        public Dictionary<string, object> Params { get; private set; }

        public SocketBaseEvent(SocketEvent type, Dictionary<string, object> parameters = null) {
            Type = type;
            Params = parameters ?? new Dictionary<string, object>();
        }
    }
}
