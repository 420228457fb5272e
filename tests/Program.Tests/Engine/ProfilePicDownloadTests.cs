/*
 * Runs ProfilePicDownloadHandler against a local HttpListener that answers 200 only for alice.png
 * and 404 for anything else, pumping engine frames until both requests have ended; only the found
 * picture may reach the callback and be kept, while the missing one is only logged.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Tournament;
using Xunit;

namespace Program.Tests.Engine
{
    [Collection("Engine")]
    public class ProfilePicDownloadTests
    {
        [Fact]
        public void ProfilePicIsFetchedOverHttpAndAMissingOneIsNotHandedOn()
        {
            EngineLoop.Reset();
            int port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var served = new List<string>();
            // The server loop runs on a pool thread; once the listener is disposed at the end of
            // the test, GetContextAsync throws and the catch ends the loop.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    lock (served) served.Add(ctx.Request.Url.AbsolutePath);
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/pics/alice.png" ? 200 : 404;
                    ctx.Response.OutputStream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47 });
                    ctx.Response.Close();
                }
            });
            var owner = new GameObject("Leaderboard").AddComponent<MonoBehaviour>();
            var handler = new ProfilePicDownloadHandler();
            handler.Setup("http://127.0.0.1:" + port + "/pics/", owner);
            var received = new List<string>();
            var logged = new List<string>();
            // The 404 is expected to surface as a logged message, so every log text is collected.
            Application.LogCallback log = (text, trace, type) => logged.Add(text);
            Application.logMessageReceived += log;

            handler.DownloadProfilePic("alice", "alice.png", (key, texture) => received.Add(key));
            handler.DownloadProfilePic("bob", "bob.png", (key, texture) => received.Add(key));

            // Up to 2000 frames with 5 ms sleeps between them, stopping once a callback and a log
            // line have both arrived; the sleeps give the server thread time to answer.
            for (int i = 0; i < 2000 && (received.Count == 0 || logged.Count == 0); i++) { EngineLoop.RunFrame(); Thread.Sleep(5); }
            Application.logMessageReceived -= log;

            Assert.Equal(new[] { "alice" }, received);
            Assert.Equal(new[] { "HTTP/1.1 404 Not Found" }, logged);
            Assert.NotNull(handler.GetProfilePic("alice"));
            Assert.Null(handler.GetProfilePic("bob"));
        }

        /// <summary>
        /// Port 0 lets the OS pick an unused port; the listener is stopped again so HttpListener
        /// can bind that port.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
