using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace DrataVik.StarterPack.Net {
    /// <summary>
    /// An HTTP request to a game or lobby service: the subclass names the method, the URL and the
    /// body; Connect sends it through UnityWebRequest and hands the answer to its requester.
    /// </summary>
    public abstract class BaseConnector {
        /// <summary>
        /// Switch shared by all connectors. A request is logged only when both this and
        /// IsLogEnabled are true.
        /// </summary>
        public static bool AllowConnectionLog = true;
        /// <summary>Whether this connector logs its requests and responses (the jackpot status poll turns it off).</summary>
        public bool IsLogEnabled = true;

        /// <summary>The setting for the service a run sends to (this machine): its scheme, host and port take the place of those the URL names.</summary>
        public static string ServerUrl = "http://127.0.0.1:8080";

        /// <summary>The slot game service that the game connectors address ("…/Spin", "…/Login").</summary>
        public static string GameServiceUrl { get; set; }

        protected static string lobbyServiceHost;

        private readonly string id;
        private IRequester requester;

        protected BaseConnector() : this(null) {
        }

        protected BaseConnector(IRequester requester) {
            this.requester = requester;
            // The runtime type name, so every instance of one subclass shares the same Id.
            id = GetType().Name;
        }

        /// <summary>The connector's type name, as the requesters tell their answers apart.</summary>
        public string Id {
            get { return id; }
        }

        protected string gameServiceHost {
            get { return GameServiceUrl; }
        }

        public static void SetLobbyServiceHost(string host) {
            lobbyServiceHost = host;
        }

        public void SetRequester(IRequester requester) {
            this.requester = requester;
        }

        public abstract RequestMethod GetRequestMethod();
        public abstract string GetUrl();
        public abstract string InitParameters();

        public IEnumerator Connect() {
            string url = ToServer(GetUrl());
            RequestMethod method = GetRequestMethod();
            string parameters = InitParameters();
            if (AllowConnectionLog && IsLogEnabled) {
                // Parameters are left out of the log when they are empty or contain "password" in
                // any letter case.
                Debug.Log("[" + id + "] " + method + " " + url + (string.IsNullOrEmpty(parameters) || parameters.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0 ? "" : " " + parameters));
            }

            UnityWebRequest request = new UnityWebRequest(url, method.ToString());
            // Only POST sends a body, as UTF-8 JSON; null parameters become an empty body. Other
            // methods send no body even if InitParameters returns text.
            if (method == RequestMethod.POST) {
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(parameters ?? ""));
                request.SetRequestHeader("Content-Type", "application/json");
            }
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();

            // Network and HTTP errors both end in OnFailed. Only a successful request reads the
            // response text.
            if (request.isNetworkError || request.isHttpError) {
                if (AllowConnectionLog && IsLogEnabled) {
                    Debug.LogWarning("[" + id + "] failed: " + request.responseCode + " " + request.error);
                }
                OnFailed((int)request.responseCode, request.error);
            } else {
                string response = request.downloadHandler.text;
                if (AllowConnectionLog && IsLogEnabled) {
                    Debug.Log("[" + id + "] " + response);
                }
                OnSuccess(response);
            }
        }

        private static string ToServer(string url) {
            Uri uri;
            if (string.IsNullOrEmpty(ServerUrl) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) {
                return url;
            }
            return new Uri(new Uri(ServerUrl), uri.PathAndQuery).ToString();
        }

        /// <summary>
        /// With no requester the answer is dropped. Subclasses may override to handle it
        /// themselves.
        /// </summary>
        protected virtual void OnSuccess(string response) {
            if (requester != null) {
                requester.OnRequestSuccess(response, id);
            }
        }

        protected virtual void OnFailed(int code, string message) {
            if (requester != null) {
                requester.OnRequestFailed(code, message, id);
            }
        }
    }
}
