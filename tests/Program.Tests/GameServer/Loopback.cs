/*
 * Points the client at an in-process game host and provides two test helpers for talking to it.
 * Start resets the engine loop and starts the host with the given timing and seed. It then writes
 * the host's socket port and HTTP URL into the client's static connection settings, so any client
 * made afterwards connects to it. Answers runs a connector's coroutine and blocks until that
 * connector id gets a result. SocketDataManager takes the socket layer's callbacks and queues each
 * incoming message, so a test can wait for one specific message.
 */
using System;
using System.Collections.Generic;
using DrataVik.StarterPack.Net;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The game-server stand-in started in-process on free loopback ports, the client's settings pointed at it.</summary>
    static class Loopback
    {
        /// <summary>
        /// The seed fixes the host's draws; tests that assert a drawn result rely on the default of
        /// 7.
        /// </summary>
        public static global::GameServer.GameHost Start(double roundSeconds = 60, double betSeconds = 15, int seed = 7)
        {
            EngineLoop.Reset();
            var host = new global::GameServer.GameHost { RoundSeconds = roundSeconds, BetSeconds = betSeconds }.Start(seed: seed);
            // These are static settings, so they apply to every socket and HTTP connector created
            // later in the test.
            SocketClient.ServerHost = "127.0.0.1";
            SocketClient.ServerPort = host.Socket.Port;
            BaseConnector.ServerUrl = host.Http.Url;
            return host;
        }

    }

    /// <summary>Collects a connector's answers by connector id, as the lobby's requesters do.</summary>
    class Answers : IRequester
    {
        /// <summary>
        /// Keyed by connector id, so a later answer for the same id replaces the earlier one.
        /// </summary>
        public readonly Dictionary<string, string> ok = new Dictionary<string, string>();
        public readonly Dictionary<string, int> failed = new Dictionary<string, int>();

        public void OnRequestSuccess(string response, string connectorId) { ok[connectorId] = response; }
        public void OnRequestFailed(int code, string message, string connectorId) { failed[connectorId] = code; }

        public SimpleJSON.JSONNode Run(MonoBehaviour runner, BaseConnector connector)
        {
            // Clears any earlier result for this id, so that the wait below ends only on this
            // run's answer.
            ok.Remove(connector.Id);
            failed.Remove(connector.Id);
            connector.SetRequester(this);
            runner.StartCoroutine(connector.Connect());
            TestKit.Pump(() => ok.ContainsKey(connector.Id) || failed.ContainsKey(connector.Id));
            // A failure stops the test with the connector id in the message; otherwise the success
            // body is parsed as JSON.
            Assert.False(failed.ContainsKey(connector.Id), connector.Id + " failed");
            return SimpleJSON.JSON.Parse(ok[connector.Id]);
        }
    }

    /// <summary>A game's data manager reduced to what the socket layer calls: it keeps the messages and the callbacks.</summary>
    class SocketDataManager : DataManager
    {
        /// <summary>
        /// The connection's outcome arrives later, through OnConnectSocketSuccess or
        /// OnConnectSocketFailed, and is recorded in calls.
        /// </summary>
        public static SocketDataManager Connect(string ticket)
        {
            var manager = new GameObject("GameDataManager").AddComponent<SocketDataManager>();
            manager.socketManager.ConnectSocket("203.0.113.10", 9090, ticket);
            return manager;
        }

        /// <summary>
        /// Lifecycle events in order of arrival, for example Connected followed by Verified.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        public readonly List<JSONNode> messages = new List<JSONNode>();

        public JSONNode Next(int id, int actionId)
        {
            JSONNode found = null;
            // Find returns the first match, so two queued messages with the same id and actionId
            // come out in arrival order across two calls.
            TestKit.Pump(() => (found = messages.Find(m => m["id"].AsInt == id && m["actionId"].AsInt == actionId)) != null);
            // Removing the message means that a repeat call waits for a newer one.
            messages.Remove(found);
            return found;
        }

        /// <summary>
        /// Registration is ignored, so no connector is tracked by this manager.
        /// </summary>
        public override void Register(IConnector connector) { }
        public override void Unregister(IConnector connector) { }
        /// <summary>
        /// Every incoming message is parsed and queued; the restore flag is ignored.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false) { messages.Add(JSON.Parse(data)); }
        protected override bool isLoginScene() { return false; }
        public override void OnSuspend() { }
        public override void OnRequestReconnect() { }
        public override void OnCheckVersionFailed() { }
        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink) { }
        public override void LoginSuccess() { }
        public override void OnLoginFailed(GSConnectionErrorType typeId) { }
        public override void OnConnectingSocket() { }
        public override void OnConnectSocketSuccess() { calls.Add("Connected"); }
        public override void OnConnectSocketFailed() { calls.Add("ConnectFailed"); }
        public override void OnVerifying() { }
        /// <summary>
        /// Ping-pong starts only after verification and stops on disconnect.
        /// </summary>
        public override void OnVerifySuccess() { calls.Add("Verified"); EnabledPingPong(); }
        public override void OnVerifyFailed() { calls.Add("VerifyFailed"); }
        public override void OnReconnecting() { }
        public override void OnReconnectSuccess() { }
        public override void OnReconnectFail() { }
        /// <summary>
        /// The error type is added to the record, so tests can tell disconnect causes apart.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId) { calls.Add("Disconnect " + typeId); DisablePingPong(); }
    }
}
