/*
 * Connects over TCP on a background thread, splits the incoming UTF-8 stream into
 * newline-terminated messages and queues connect, message, error and disconnect events. The caller
 * drains that queue with ProcessEvent, which calls the delegates added per event type. Send writes
 * one line, locking on the stream. client and stream are shared between threads: ConnectSocket and
 * CleanUp replace them, and a reader publishes its stream or a connect failure only while its own
 * TcpClient is still the current one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GSLibrary.Common.Connection {
    /// <summary>
    /// A TCP client that sends and receives text messages, one a line. The socket is read on a
    /// thread of its own; its events wait in a queue until ProcessEvent raises them on the main thread.
    /// </summary>
    public class SocketClient {
        /// <summary>
        /// Bytes taken per read; a message longer than this is built up across several reads.
        /// </summary>
        private const int READ_BUFFER_SIZE = 8192;

        /// <summary>The setting for the game server a run connects to (this machine): it takes the place of the host the code names.</summary>
        public static string ServerHost = "127.0.0.1";

        /// <summary>When set, the port a run connects to in place of the one the code names.</summary>
        public static int ServerPort;

        /// <summary>
        /// Not locked, unlike the event queue: only AddEventDelegate and ProcessEvent use it, never
        /// the reader thread.
        /// </summary>
        private readonly Dictionary<SocketEvent, OnSocketEventDelegate> delegates = new Dictionary<SocketEvent, OnSocketEventDelegate>();
        /// <summary>
        /// Filled by the reader thread, Send and Enqueue, and drained by ProcessEvent; every access
        /// locks on the queue itself.
        /// </summary>
        private readonly Queue<SocketBaseEvent> events = new Queue<SocketBaseEvent>();
        private TcpClient client;
        private NetworkStream stream;

        public bool IsConnected {
            // TcpClient.Connected reflects the last socket operation, so this stays false until
            // the background connect has finished.
            get { return client != null && client.Connected; }
        }

        public void AddEventDelegate(SocketEvent type, OnSocketEventDelegate eventDelegate) {
            OnSocketEventDelegate current;
            delegates.TryGetValue(type, out current);
            // current is null when no handler exists yet, and null + d is d; adding the same
            // handler twice makes it run twice per event.
            delegates[type] = current + eventDelegate;
        }

        public void ConnectSocket(string ip, int port) {
            // Closes any previous connection first and clears its stream, so that connection's
            // reader can no longer publish into the fields.
            CleanUp();
            TcpClient tcp = new TcpClient();
            // Set before the thread starts so that Run's client == tcp check sees this connection
            // as the current one.
            client = tcp;
            string host = string.IsNullOrEmpty(ServerHost) ? ip : ServerHost;
            // A non-empty ServerHost replaces ip, and a ServerPort above zero replaces port; with
            // ServerPort 0 the given port is used.
            int serverPort = ServerPort > 0 ? ServerPort : port;
            Thread reader = new Thread(() => Run(tcp, host, serverPort));
            // A background thread does not keep the process alive on exit.
            reader.IsBackground = true;
            reader.Start();
        }

        public void Send(string data) {
            // Read into a local once, so a CleanUp that clears the field between the check and the
            // write does not matter.
            NetworkStream output = stream;
            if (output == null) {
                // Sending before the connect completes gives an ON_ERROR event instead of an
                // exception.
                Enqueue(SocketEvent.ON_ERROR, "errorMessage", "Socket is not connected");
                return;
            }
            try {
                byte[] bytes = Encoding.UTF8.GetBytes(data + "\n");
                // The lock keeps writes from different threads from interleaving bytes within a
                // line.
                lock (output) {
                    output.Write(bytes, 0, bytes.Length);
                }
            } catch (Exception e) {
                Enqueue(SocketEvent.ON_ERROR, "errorMessage", e.Message);
            }
        }

        public void ProcessEvent() {
            // Runs until the queue is empty, raising events in order; handlers run outside the
            // lock, so they can Send or enqueue, and anything they enqueue is raised in this same
            // call.
            while (true) {
                SocketBaseEvent evt;
                lock (events) {
                    if (events.Count == 0) {
                        return;
                    }
                    evt = events.Dequeue();
                }
                OnSocketEventDelegate handler;
                // Events of a type with no handler are dropped.
                if (delegates.TryGetValue(evt.Type, out handler) && handler != null) {
                    handler(evt);
                }
            }
        }

        public void CleanUp() {
            TcpClient tcp = client;
            client = null;
            // The fields are cleared before the close, so the reader of the old connection no
            // longer counts as current.
            stream = null;
            if (tcp != null) {
                try {
                    // Shutdown also ends a Read that is blocked in the reader thread; the errors
                    // thrown when the socket never connected or is already closed are ignored.
                    tcp.Client?.Shutdown(SocketShutdown.Both);
                } catch (SocketException) {
                } catch (ObjectDisposedException) {
                }
                tcp.Close();
            }
        }

        private void Run(TcpClient tcp, string ip, int port) {
            NetworkStream input;
            try {
                tcp.Connect(ip, port);
                input = tcp.GetStream();
                // A CleanUp or new ConnectSocket during the connect leaves stream null, so a
                // replaced connection is never written to.
                if (client == tcp) {
                    stream = input;
                }
            } catch (Exception e) {
                // Connect failures of a connection that was already replaced are dropped.
                if (client == tcp) {
                    Enqueue(SocketEvent.ON_ERROR, "errorMessage", e.Message);
                }
                return;
            }
            Enqueue(SocketEvent.ON_CONNECT, null, null);

            byte[] buffer = new byte[READ_BUFFER_SIZE];
            // The decoder keeps state between reads, so a multi-byte character split across two
            // reads still decodes correctly.
            Decoder decoder = Encoding.UTF8.GetDecoder();
            StringBuilder line = new StringBuilder();
            try {
                int read;
                // Read returns 0 when the peer closes the connection, which ends the loop.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                    char[] chars = new char[decoder.GetCharCount(buffer, 0, read)];
                    decoder.GetChars(buffer, 0, read, chars, 0);
                    foreach (char c in chars) {
                        if (c == '\n') {
                            // A trailing carriage return is trimmed and empty lines are skipped:
                            // the bytes "ab\r\n\n" give the single message "ab".
                            string message = line.ToString().TrimEnd('\r');
                            line.Length = 0;
                            if (message.Length > 0) {
                                Enqueue(SocketEvent.ON_MESSAGE, "message", message);
                            }
                        } else {
                            line.Append(c);
                        }
                    }
                }
            } catch (IOException) {
            } catch (ObjectDisposedException) {
            }
            // Text after the last newline is dropped when the connection ends.
            tcp.Close();
            // Raised at the end of every session that connected, including one ended by CleanUp.
            Enqueue(SocketEvent.ON_DISCONNECT, null, null);
        }

        private void Enqueue(SocketEvent type, string key, object value) {
            // Without a key the event carries an empty parameter map.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (key != null) {
                parameters.Add(key, value);
            }
            lock (events) {
                events.Enqueue(new SocketBaseEvent(type, parameters));
            }
        }
    }
}
