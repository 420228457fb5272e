/*
 * Runs the game socket against a TcpListener on the loopback address and steps engine frames while
 * waiting on socket tasks. GameDataManager records connection callbacks in calls and incoming
 * payloads in messages; it turns ping-pong on at verification and off at reconnecting or
 * disconnecting. Peer is the server side of one connection and sends plain lines or lines
 * AES-encrypted with Key; the client sends its encrypted lines back wrapped in square brackets.
 * Each test calls Start, connects with Key, "##" and a ticket, accepts the client and reads that
 * ticket line. It then answers with a control line and checks the recorded callbacks.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using GSLibrary.Common.Security;
using UnityEngine;
using Xunit;

namespace Program.Tests.LobbyNet
{
    /// <summary>The game socket (GSSocketManager through DataManager), answered by a loopback server in the test.</summary>
    [Collection("Engine")]
    public class GameSocketTests
    {
        /// <summary>
        /// Appears before "##" in every connect string and is also the Peer's AES key, so the
        /// server side encrypts with the key the client is handed.
        /// </summary>
        const string Key = "k3y";

        /// <summary>A game's data manager as the games write theirs, reduced to the socket: pings once verified.</summary>
        class GameDataManager : DataManager
        {
            /// <summary>
            /// Holds callback names in the order they fire; the tests compare this order and search
            /// it for entries such as "Disconnect SESSION_EXPIRED".
            /// </summary>
            public readonly List<string> calls = new List<string>();
            public readonly List<string> messages = new List<string>();

            public override void Register(IConnector connector) { }
            public override void Unregister(IConnector connector) { }
            /// <summary>
            /// Receives decrypted payloads; the first test expects the JSON exactly as the peer
            /// sent it.
            /// </summary>
            public override void OnReceiveIncomingMessage(string data, bool restore = false) { messages.Add(data); }
            protected override bool isLoginScene() { return false; }
            public override void OnSuspend() { calls.Add("Suspend"); }
            public override void OnRequestReconnect() { }
            public override void OnCheckVersionFailed() { }
            public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink) { }
            public override void LoginSuccess() { }
            public override void OnLoginFailed(GSConnectionErrorType typeId) { calls.Add("LoginFailed " + typeId); }
            public override void OnConnectingSocket() { calls.Add("Connecting"); }
            public override void OnConnectSocketSuccess() { calls.Add("Connected"); }
            public override void OnConnectSocketFailed() { calls.Add("ConnectFailed"); }
            public override void OnVerifying() { }
            /// <summary>
            /// Ping-pong starts only once the connection is verified; the first encrypted line the
            /// client sends after that is read in the first test.
            /// </summary>
            public override void OnVerifySuccess() { calls.Add("Verified"); EnabledPingPong(); }
            public override void OnVerifyFailed() { calls.Add("VerifyFailed"); }
            public override void OnReconnecting() { calls.Add("Reconnecting"); DisablePingPong(); }
            public override void OnReconnectSuccess() { calls.Add("Reconnected"); }
            public override void OnReconnectFail() { calls.Add("ReconnectFailed"); }
            public override void OnDisconnect(GSConnectionErrorType typeId) { calls.Add("Disconnect " + typeId); DisablePingPong(); }
            public override void OnGameLock(string gameType) { calls.Add("GameLock " + gameType); }
        }

        /// <summary>One client as the loopback game server sees it: lines in, lines out.</summary>
        class Peer
        {
            readonly TcpClient client;
            readonly StreamReader reader;
            readonly StreamWriter writer;

            public Peer(TcpClient client)
            {
                this.client = client;
                reader = new StreamReader(client.GetStream());
                // AutoFlush sends each line at once, and NewLine ends it with a single line feed,
                // so no reply sits in a buffer.
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            }

            /// <summary>The next line the client sends, the frames running meanwhile; null once it has closed.</summary>
            public string ReadLine()
            {
                // Waiting through Pump instead of blocking lets frames run, so the client can
                // process and send while the read is pending; StreamReader yields null at end of
                // stream.
                Task<string> line = reader.ReadLineAsync();
                TestKit.Pump(() => line.IsCompleted);
                return line.Result;
            }
            public void SendPlain(string text) => writer.WriteLine(text);

            /// <summary>Ends the server's side, then waits, no frame running, until the client's reader has closed its own.</summary>
            public void CloseAndAwaitClient()
            {
                // Half-closes the connection, so the client's reader sees the end of the stream.
                // The read started next completes only when the client closes its own end.
                // SpinWait runs no frame, so the refusal is still unhandled at that point; the
                // wait fails after 5000 ms.
                client.Client.Shutdown(SocketShutdown.Send);
                Task<string> line = reader.ReadLineAsync();
                Assert.True(SpinWait.SpinUntil(() => line.IsCompleted, 5000));
            }
            /// <summary>
            /// Encrypts with the shared key and writes the bytes as the string ByteArrayToString
            /// makes, without brackets.
            /// </summary>
            public void SendSecret(string json) => writer.WriteLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(json, Key)));

            public string ReadSecret()
            {
                string line = ReadLine();
                Assert.StartsWith("[", line);
                // Trim strips the client's brackets before the string is turned back into bytes
                // and decrypted.
                return AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(line.Trim('[', ']')), Key);
            }
        }

        static GameDataManager Start(out TcpListener server)
        {
            EngineLoop.Reset();
            // Port 0 lets the system pick a free port, and SocketClient is pointed at it; each
            // test's accept depends on the client dialling this host and port.
            server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            SocketClient.ServerHost = "127.0.0.1";
            SocketClient.ServerPort = ((IPEndPoint)server.LocalEndpoint).Port;
            var manager = new GameObject("GameDataManager").AddComponent<GameDataManager>();
            manager.ip = "203.0.113.10";
            manager.port = 9090;
            return manager;
        }

        static Peer Accept(TcpListener server)
        {
            Task<TcpClient> accept = server.AcceptTcpClientAsync();
            TestKit.Pump(() => accept.IsCompleted);
            return new Peer(accept.Result);
        }

        [Fact]
        public void TheTicketIsVerifiedThenMessagesTravelInAesAndAnExpiredSessionDisconnects()
        {
            var manager = Start(out TcpListener server);
            try
            {
                // The client sends this connect string, key, "##" and ticket, as its first line,
                // in plain text.
                manager.socketManager.ConnectSocket(manager.ip, manager.port, Key + "##ticket-1");
                Peer peer = Accept(server);

                Assert.Equal(Key + "##ticket-1", peer.ReadLine());
                // The first encrypted server line completes verification. The callbacks then read
                // Connecting, Connected and Verified in that order, and the payload reaches
                // OnReceiveIncomingMessage unchanged.
                peer.SendSecret("{\"actionId\":1,\"id\":0,\"eventData\":[7,\"Alice\",150.5]}");
                TestKit.Pump(() => manager.messages.Count == 1);
                Assert.Equal(new[] { "Connecting", "Connected", "Verified" }, manager.calls);
                Assert.Equal("{\"actionId\":1,\"id\":0,\"eventData\":[7,\"Alice\",150.5]}", manager.messages[0]);

                Assert.Equal("{\"id\":0,\"actionId\":2,\"eventData\":[]}", peer.ReadSecret());
                // The first two arguments become id and actionId, and the rest become eventData,
                // with numeric strings written as numbers: here id 2, actionId 4, [90,1,10,5].
                manager.SendSocketRequestData("2", "4", "90", "1", "10", "5");
                Assert.Equal("{\"id\":2,\"actionId\":4,\"eventData\":[90,1,10,5]}", peer.ReadSecret());
                // A null argument is written as null, and an int array is written as a nested
                // array.
                manager.SendSocketRequestData("2", "6", null, new[] { 1 });
                Assert.Equal("{\"id\":2,\"actionId\":6,\"eventData\":[null,[1]]}", peer.ReadSecret());

                // This control line, sent encrypted after verification, makes the client
                // disconnect with SESSION_EXPIRED.
                peer.SendSecret("netty::-2");
                TestKit.Pump(() => manager.calls.Contains("Disconnect SESSION_EXPIRED"));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AGameLockNoticeWhileVerifyingFailsTheVerificationAndNamesTheLockedGame()
        {
            var manager = Start(out TcpListener server);
            try
            {
                manager.socketManager.ConnectSocket(manager.ip, manager.port, Key + "##ticket-2");
                Peer peer = Accept(server);
                peer.ReadLine();

                peer.SendSecret("netty::-5::2"); // the player has an unfinished game 2
                // Arriving before verification, this notice fails the verification and passes the
                // part after the second "::" to OnGameLock.
                TestKit.Pump(() => manager.calls.Contains("VerifyFailed"));
                Assert.Contains("GameLock 2", manager.calls);
                Assert.DoesNotContain("Verified", manager.calls);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void ARefusedTicketFailsTheVerificationWithNoException()
        {
            var manager = Start(out TcpListener server);
            var exceptions = new List<string>();
            // Collects any logged text containing "Exception", so an exception raised while
            // handling the refusal fails the test.
            Application.LogCallback log = (text, trace, type) => { if (text.Contains("Exception")) exceptions.Add(text); };
            Application.logMessageReceived += log;
            try
            {
                manager.socketManager.ConnectSocket(manager.ip, manager.port, Key + "##used-ticket");
                Peer peer = Accept(server);
                peer.ReadLine();

                // the server refuses and closes; the client's reader has closed its end before a frame handles the refusal
                peer.SendPlain("netty::-1");
                peer.CloseAndAwaitClient();

                // Only now do frames run, so the refusal is handled after the client's reader has
                // already closed.
                TestKit.Pump(() => manager.calls.Contains("VerifyFailed"));
                Assert.DoesNotContain("Verified", manager.calls);
                Assert.Empty(exceptions);
            }
            finally
            {
                // Unsubscribed in finally so the handler does not survive into later tests;
                // server.Stop releases the listener.
                Application.logMessageReceived -= log;
                server.Stop();
            }
        }
    }
}
