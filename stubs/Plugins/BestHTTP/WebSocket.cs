// Stand-in for the BestHTTP plug-in's WebSocket: a real client connection through System.Net.WebSockets whose
// open, message, closed and error callbacks run on the engine's main thread (EngineLoop.Post).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public class WebSocket
    {
        readonly Uri uri;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);

        public Action<WebSocket> OnOpen;
        public Action<WebSocket, string> OnMessage;
        public Action<WebSocket, ushort, string> OnClosed;
        public Action<WebSocket, Exception> OnError;

        public WebSocket(Uri uri) { this.uri = uri; }

        public void Open() => Task.Run(async () =>
        {
            try { await socket.ConnectAsync(uri, CancellationToken.None); }
            catch (Exception e) { EngineLoop.Post(() => OnError?.Invoke(this, e)); return; }
            EngineLoop.Post(() => OnOpen?.Invoke(this));
            await Receive();
        });

        async Task Receive()
        {
            var buffer = new byte[8192];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                            message.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            if (socket.State == WebSocketState.CloseReceived)
                                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                            break;
                        }
                        // In this stub a binary message is also decoded as UTF-8 and handed to
                        // OnMessage, unlike BestHTTP, which gives binary messages to OnBinary.
                        string text = Encoding.UTF8.GetString(message.ToArray());
                        EngineLoop.Post(() => OnMessage?.Invoke(this, text));
                    }
                }
                ushort code = (ushort)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                string reason = socket.CloseStatusDescription ?? "";
                EngineLoop.Post(() => OnClosed?.Invoke(this, code, reason));
            }
            catch (Exception e) { EngineLoop.Post(() => OnError?.Invoke(this, e)); }
        }

        public void Send(string message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            Task.Run(async () =>
            {
                await sending.WaitAsync();
                try { await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None); }
                catch (Exception e) { EngineLoop.Post(() => OnError?.Invoke(this, e)); }
                finally { sending.Release(); }
            });
        }

        public void Close()
        {
            if (socket.State != WebSocketState.Open) return;
            Task.Run(async () =>
            {
                try { await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); }
                catch (Exception e) { EngineLoop.Post(() => OnError?.Invoke(this, e)); }
            });
        }
    }
}
