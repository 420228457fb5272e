/*
 * Tests the lobby's balance connector against an HttpListener on a free loopback port. Serve
 * points BaseConnector at that server and builds a DataManager that holds the service path and the
 * balance API name. The test starts the connector's coroutine on that DataManager, Next waits for
 * the request, and Answer writes the reply. The test itself is the IRequester, so every callback
 * lands in answers, where it is compared whole.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Lobby;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;
using Xunit;

namespace Program.Tests.LobbyNet
{
    /// <summary>The lobby service connectors, answered by a loopback HTTP server in the test.</summary>
    [Collection("Engine")]
    public class LobbyConnectorTests : IRequester
    {
        /// <summary>
        /// Each callback adds one entry that starts with the connector id, so the test can wait on
        /// the count before it reads the newest entry.
        /// </summary>
        readonly List<string> answers = new List<string>();

        void IRequester.OnRequestSuccess(string response, string connectorId) { answers.Add(connectorId + " " + response); }
        void IRequester.OnRequestFailed(int code, string message, string connectorId) { answers.Add(connectorId + " failed " + code); }

        static HttpListener Serve(out DataManager lobby)
        {
            EngineLoop.Reset();
            // Binding to port 0 lets the OS choose a free port, which is read and released so the
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // An HttpListener prefix has to end with a slash, while the connector's base URL is
            // set without one.
            BaseConnector.ServerUrl = "http://127.0.0.1:" + port;

            lobby = new GameObject("DataManager").AddComponent<DataManager>();
            lobby.serviceManager = new DataManager.GameServicesManager();
            lobby.serviceManager.lobbyServiceUrl = "https://lobby.example/LobbyService/MobileLobbyWS.svc/";
            lobby.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.balance] = "balance";
            return server;
        }

        static HttpListenerContext Next(HttpListener server)
        {
            // Waiting starts before the frames are pumped, so the connector's coroutine can send
            // its request while Pump runs them, until the task completes.
            Task<HttpListenerContext> context = server.GetContextAsync();
            TestKit.Pump(() => context.IsCompleted);
            return context.Result;
        }

        static void Answer(HttpListenerContext context, int status, string body)
        {
            // The status is set before the body is written, because the headers go out with the
            // first write; Close ends the response so the connector's request finishes.
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        [Fact]
        public void TheBalanceIsAskedWithTheSessionTokenAndAServerErrorReachesTheRequester()
        {
            HttpListener server = Serve(out DataManager lobby);
            try
            {
                lobby.lobbyToken = "T1";
                lobby.operatorId = "op7";
                var balance = new PlayerBalanceConnector();
                balance.SetRequester(this);

                // With lobbyToken "T1" and operatorId "op7", the request must be a GET of the
                // balance path with t=T1&op=op7 and no body.
                lobby.StartCoroutine(balance.Connect());
                HttpListenerContext context = Next(server);
                Assert.Equal("GET", context.Request.HttpMethod);
                Assert.Equal("/LobbyService/MobileLobbyWS.svc/balance?t=T1&op=op7", context.Request.Url.PathAndQuery);
                Answer(context, 200, "{\"details\":{\"status\":200},\"player\":{\"coinsBalance\":1500}}");
                TestKit.Pump(() => answers.Count == 1);
                Assert.Equal("PlayerBalanceConnector {\"details\":{\"status\":200},\"player\":{\"coinsBalance\":1500}}", answers[0]);

                // The same connector runs a second time, and a 503 with an empty body must arrive
                // as OnRequestFailed with that code.
                lobby.StartCoroutine(balance.Connect());
                Answer(Next(server), 503, "");
                TestKit.Pump(() => answers.Count == 2);
                Assert.Equal("PlayerBalanceConnector failed 503", answers[1]);
            }
            finally { server.Stop(); }
        }
    }
}
