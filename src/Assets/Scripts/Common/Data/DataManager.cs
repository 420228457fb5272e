/*
 * Base for a game's data layer: it creates a GSSocketManager for itself on first use, calls its
 * ProcessEvent every Update, formats outgoing requests as a JSON object of group id, action id and
 * eventData, and can send a ping every five seconds of real time. Subclasses supply the
 * connection, login, version and verify callbacks. OnReceiveConnectionMessage hands text to
 * OnReceiveIncomingMessage, and OnRetryLogin calls OnRequestReconnect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GSLibrary.Common.Connection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GSLibrary.Common.Data {
    /// <summary>
    /// The base of every game's data manager: owns the game socket (GSSocketManager), pumps its
    /// events each frame, sends requests as {"id":G,"actionId":N,"eventData":[...]}, pings the
    /// server while the game is verified, and hands the connection's callbacks to the game.
    /// </summary>
    public abstract class DataManager : MonoBehaviour {
        /// <summary>
        /// Waited with WaitForSecondsRealtime, so Time.timeScale does not change the interval.
        /// </summary>
        private const float PING_INTERVAL = 5f;

        public string ip;
        public int port;
        public string url;
        public string dgo;

        private GSSocketManager _socketManager;
        private Coroutine pingRoutine;
        /// <summary>
        /// A value of -1 means no ping has been sent since start or the last reset; GetPingPongTime
        /// then returns 0.
        /// </summary>
        private float lastPingTime = -1f;

        public GSSocketManager socketManager {
            get {
                if (_socketManager == null) {
                    _socketManager = new GSSocketManager(this);
                }
                return _socketManager;
            }
        }

        /// <summary>
        /// Subclasses that override this must call the base, or socket events stop being processed.
        /// </summary>
        protected virtual void Update() {
            socketManager.ProcessEvent();
        }

        #region Requests
        /// <summary>
        /// Example: ("3", "1", "5") sends {"id":3,"actionId":1,"eventData":[5]}, because JsonValue
        /// passes numbers unquoted and the null parameters are trimmed.
        /// </summary>
        public void SendSocketRequestData(string groupId, string actionId, string param1 = null, string param2 = null, string param3 = null, bool isLog = true) {
            SendRequest(groupId, actionId, isLog, param1, param2, param3);
        }

        public void SendSocketRequestData(string groupId, string actionId, string param1, string param2, string param3, string param4, bool isLog = true) {
            SendRequest(groupId, actionId, isLog, param1, param2, param3, param4);
        }

        public void SendSocketRequestData(string groupId, string actionId, int[] param1, int[] param2 = null) {
            // An int array becomes text such as [1,2], which JsonValue then passes through
            // unquoted.
            SendRequest(groupId, actionId, true, IntArrayToJson(param1), IntArrayToJson(param2));
        }

        private void SendRequest(string groupId, string actionId, bool isLog, params string[] parameters) {
            int count = parameters.Length;
            // Only trailing nulls are dropped; a null before a non-null stays, so (null, "x")
            // gives [null,"x"].
            while (count > 0 && parameters[count - 1] == null) {
                count--;
            }
            StringBuilder data = new StringBuilder();
            // groupId and actionId must not be null, because JsonValue trims them.
            data.Append("{\"id\":").Append(JsonValue(groupId)).Append(",\"actionId\":").Append(JsonValue(actionId)).Append(",\"eventData\":[");
            for (int i = 0; i < count; i++) {
                if (i > 0) {
                    data.Append(',');
                }
                data.Append(parameters[i] == null ? "null" : JsonValue(parameters[i]));
            }
            data.Append("]}");
            // PingPong passes false, so pings are not logged.
            if (isLog) {
                Debug.Log("Send Socket Request : " + data);
            }
            socketManager.SendData(data.ToString());
        }

        private static string IntArrayToJson(int[] values) {
            return values == null ? null : "[" + string.Join(",", values) + "]";
        }

        /// <summary>A parameter that is JSON already (a number, array, object, quoted string) goes as it is; other text goes quoted.</summary>
        private static string JsonValue(string value) {
            // Text that starts with [, { or a quote goes out unchecked; the number test uses the
            // invariant culture, so "1.5" is unquoted while "abc" becomes "abc" in quotes with
            // JSON escaping applied.
            string trimmed = value.Trim();
            double number;
            if (trimmed.StartsWith("[") || trimmed.StartsWith("{") || trimmed.StartsWith("\"") || trimmed == "true" || trimmed == "false"
                || double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                return trimmed;
            }
            return new JValue(value).ToString(Newtonsoft.Json.Formatting.None);
        }
        #endregion

        #region Ping
        public void EnabledPingPong() {
            // Stopping the old routine first keeps at most one ping loop running; the new loop
            // pings at once.
            DisablePingPong();
            pingRoutine = StartCoroutine(PingPong());
        }

        public void DisablePingPong(bool resetPingTime = false) {
            if (pingRoutine != null) {
                StopCoroutine(pingRoutine);
                pingRoutine = null;
            }
            // Unless the reset is asked for, GetPingPongTime keeps counting from the last ping
            // sent.
            if (resetPingTime) {
                lastPingTime = -1f;
            }
        }

        /// <summary>Milliseconds since the last ping was sent.</summary>
        public double GetPingPongTime() {
            // Example: a ping sent at 10.0 s and a call at 12.5 s give 2500 ms.
            return lastPingTime < 0f ? 0d : (Time.realtimeSinceStartup - lastPingTime) * 1000d;
        }

        private IEnumerator PingPong() {
            while (true) {
                // Stamped just before each send, so the result is the time since the latest ping
                // and not a round trip.
                lastPingTime = Time.realtimeSinceStartup;
                // The three nulls are trimmed, so this sends {"id":0,"actionId":2,"eventData":[]}.
                SendSocketRequestData("0", "2", null, null, null, false);
                yield return new WaitForSecondsRealtime(PING_INTERVAL);
            }
        }
        #endregion

        #region Connection callbacks
        public void OnReceiveConnectionMessage(string data) {
            OnReceiveIncomingMessage(data);
        }

        /// <summary>The version service answers [type, version, loginUrl, maintenanceFrom, maintenanceTo, downloadLink].</summary>
        public void OnReceiveVersionData(string data) {
            JArray version;
            try {
                version = JArray.Parse(data);
            } catch (Newtonsoft.Json.JsonException) {
                // Text that is not a JSON array counts as a failed version check.
                OnCheckVersionFailed();
                return;
            }
            OnCheckVersionSuccess((int)version[0], (string)version[1], (string)version[2], (string)version[3], (string)version[4], (string)version[5]);
        }

        public virtual void OnRetryLogin() {
            // By default a retried login is handled as a reconnect request.
            OnRequestReconnect();
        }

        /// <summary>
        /// Does nothing unless a game overrides it.
        /// </summary>
        public virtual void OnGameLock(string gameType) {
        }

        public abstract void Register(IConnector connector);
        public abstract void Unregister(IConnector connector);
        public abstract void OnReceiveIncomingMessage(string data, bool restore = false);
        protected abstract bool isLoginScene();
        public abstract void OnSuspend();
        public abstract void OnRequestReconnect();
        public abstract void OnCheckVersionFailed();
        public abstract void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink);
        public abstract void LoginSuccess();
        public abstract void OnLoginFailed(GSConnectionErrorType typeId);
        public abstract void OnConnectingSocket();
        public abstract void OnConnectSocketSuccess();
        public abstract void OnConnectSocketFailed();
        public abstract void OnVerifying();
        public abstract void OnVerifySuccess();
        public abstract void OnVerifyFailed();
        public abstract void OnReconnecting();
        public abstract void OnReconnectSuccess();
        public abstract void OnReconnectFail();
        public abstract void OnDisconnect(GSConnectionErrorType typeId);
        #endregion
    }
}
