/*
 * Routes slot-machine server requests and turns their JSON replies into typed data for game code.
 * Setup receives one ConstructProperties per request type, and RequestHandler builds a
 * RequestExecutor subclass for each. Every executor owns one connector, builds its payload from a
 * single shared ConnectionRequiredProperties object, and blocks overlapping sends with a waiting
 * flag and an expiry coroutine. Replies return through the IRequester methods, which check the
 * status and then pass the JSON to the executor whose connector id matches; that executor uses
 * RespondResolver to build an object array for its callback. Setup must run before any other call.
 * A ResultSimulator can supply stored replies for chosen request types through the same success
 * path, and RecursiveCallHandler repeats a request on a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrataVik.StarterPack.Net;
using Shell.Data;
using SimpleJSON;
using UnityEngine;
using ValbeTia.Net;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine.UnityUI.Networking;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Unity component that owns the request pipeline. It is also the IRequester given to every
    /// connector and the MonoBehaviour that runs every request, expiry and repeat coroutine, so
    /// deactivating or destroying its GameObject stops all of them.
    /// </summary>
    public class NetworkRequestHandler : MonoBehaviour, IRequester
    {
        /// <summary>
        /// Keys every per-request lookup, both in the ResultSimulator lists and in RequestHandler,
        /// which picks an executor subclass by this value.
        /// </summary>
        public enum RequestType
        {
            Etc,
            Spin,
            ReSpin,
            FreeSpin,
            PreFreeSpin,
            JackpotStatus,
            BonusGame,
        }

        /// <summary>
        /// Setup passes this delegate to RequestHandler by value, so it must be assigned before
        /// Setup; a delegate assigned afterwards never reaches the executors. When it is set, each
        /// executor calls it with the raw reply text after its parsed callback has run.
        /// </summary>
        public Action<RequestType, string> requestRespondedCallback;

        private RequestHandler requestHandler;

        private RecursiveCallHandler recursiveCallHandler;

        /// <summary>
        /// Seconds an executor waits for a reply before it clears its waiting flag. With the
        /// default of 30, a spin sent at time t can be sent again from t+30 even if no reply
        /// arrived.
        /// </summary>
        [SerializeField]
        private float requestExpiredTime = 30f;

        /// <summary>
        /// Shared by every executor through GetResolver; when it is left empty, a default instance
        /// is created during Setup.
        /// </summary>
        [SerializeField]
        private RespondResolver respondResolver;

        [SerializeField]
        private ResultSimulator resultSimulator;

        /// <summary>
        /// A single instance that every executor holds by reference. Changes made through the
        /// setters here, and session ids taken from replies, therefore show up in the next payload
        /// built for any request type.
        /// </summary>
        private ConnectionRequiredProperties connectionRequiredProperties;

        /// <summary>
        /// Receives the Status of any reply other than 200, and the connector's failure code for
        /// request types that opted into failure reports.
        /// </summary>
        private Action<int> unknownRespondCallback;

        private Action requestExpiredCallback;


        /// <summary>
        /// Write-only shortcuts into the shared properties. Like the other setters, they throw if
        /// called before Setup has created that object.
        /// </summary>
        public string ProtocolVersion
        {
            set { this.connectionRequiredProperties.protocolVersion = value; }
        }

        public string SessionId
        {
            set { this.connectionRequiredProperties.sessionId = value; }
        }


        /// <summary>
        /// Call once before any send. The properties object is created first because the
        /// RequestHandler and each executor keep that same reference. This instance is passed
        /// twice, once as the IRequester that connectors report to and once as the coroutine host.
        /// </summary>
        public void Setup(List<ConstructProperties> setupProeprties,
            Action<int> unknownRespondCallback, Action requestExpiredCallback)
        {
            this.unknownRespondCallback = unknownRespondCallback;
            this.requestExpiredCallback = requestExpiredCallback;

            this.connectionRequiredProperties = new ConnectionRequiredProperties();

            this.requestHandler = new RequestHandler(
                setupProeprties,
                this.connectionRequiredProperties,
                this.GetResolver(),
                this.requestExpiredTime,
                this.requestRespondedCallback,
                this.requestExpiredCallback,
                this,
                this);

            // The repeat handler is given this class's SendRequest rather than the
            // RequestHandler's, so repeated sends also go through the simulator routing.
            this.recursiveCallHandler = new RecursiveCallHandler(this, this.SendRequest);
        }

        /// <summary>
        /// Fills the identity fields that every payload type reads. clientPlatform is stored as the
        /// enum's integer value.
        /// </summary>
        public void SetConnectionRequiredProperties(GameClientPlatform clientPlatform, int slotId, string sessionId,
            string protocolVersion)
        {
            this.connectionRequiredProperties.clientPlatform = (int)clientPlatform;
            this.connectionRequiredProperties.slotId = slotId;
            this.connectionRequiredProperties.sessionId = sessionId;
            this.connectionRequiredProperties.protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Of the executors here, only NormalSpinRequestExecutor reads betValue and totalLines. It
        /// takes its line bet from the send parameter instead.
        /// </summary>
        public void SetLinesProperties(long lineBet, int totalLines, int betValue)
        {
            this.connectionRequiredProperties.lineBet = lineBet;
            this.connectionRequiredProperties.totalLines = totalLines;
            this.connectionRequiredProperties.betValue = betValue;
        }

        /// <summary>
        /// Calls when an event is happened ex: Spin, FreeSpin, JackpotStatus, BonusGame request
        /// </summary>
        public void SendRequest(RequestType spinType, object parameter = null)
        {
            // There are three routes. If the simulator is on and lists this type without blocking
            // it, a stored reply is passed straight to OnRequestSuccess. If the type is listed and
            // blocked, or not listed at all, the request is sent for real. blockRequest therefore
            // only matters for types that are also in involvedRequest.
            if (this.resultSimulator != null && this.resultSimulator.enabled && this.resultSimulator.IsInvolvedRequest(spinType))
            {
                if (!this.resultSimulator.IsBlockedRequest(spinType))
                {
                    // This route skips the executor's SendRequest, so no waiting flag or expiry
                    // timer is set and the reply is handled within this call. The connector id
                    // lets OnRequestSuccess find the executor that a real reply would reach; a
                    // type missing from Setup makes this lookup throw.
                    OnRequestSuccess(this.resultSimulator.UsePreGeneratedResult(), this.requestHandler.GetConnectorId(spinType));
                }
                else
                {
                    this.requestHandler.SendRequest(spinType, parameter);
                }
            }
            else
            {
                this.requestHandler.SendRequest(spinType, parameter);
            }

        }

        /// <summary>
        /// Starts a repeating send of this type every interval seconds, or restarts an existing
        /// one. The first send happens immediately.
        /// </summary>
        public void SetRequestToRecursive(RequestType requestType, float interval, object parameter = null)
        {
            this.recursiveCallHandler.SetRequestRecursive(requestType, parameter, interval);
        }

        /// <summary>
        /// Creates a default resolver only when no serialized one exists. Setup calls this, so all
        /// executors share the one instance returned here.
        /// </summary>
        public RespondResolver GetResolver()
        {
            if (this.respondResolver == null)
            {
                this.respondResolver = new RespondResolver();
            }

            return this.respondResolver;
        }

        /// <summary>
        /// Returns the simulator's stored login reply only when the simulator is enabled and
        /// includeInitResponse is set; otherwise returns null.
        /// </summary>
        public string GetOverrideSimulateResponse()
        {
            if (this.resultSimulator != null && this.resultSimulator.enabled && this.resultSimulator.includeInitResponse)
            {
                return this.resultSimulator.simulatedLoginString;
            }
            
            return null;
        }

        #region IRequester interface function implementations

        /// <summary>
        /// Resolves through the Properties for the request type. For a type not given to Setup,
        /// Find returns null and this line throws.
        /// </summary>
        public BaseConnector GetConnector(RequestType requestType)
        {
            return this.requestHandler.GetProperties(requestType).executor.Connector;
        }

        /// <summary>
        /// Single entry point for every reply, real or simulated, matched to its executor by
        /// connector id.
        /// </summary>
        public void OnRequestSuccess(string response, string connectorId)
        {
            var respondNode = JSON.Parse(response);
            // The reply's SessionId replaces the stored one unless it reads "-1". The simulator's
            // default sessionId of -1 produces exactly that, so simulated replies leave the real
            // session untouched.
            if (respondNode["SessionId"] != "-1")
            {
                this.connectionRequiredProperties.sessionId = (string) respondNode["SessionId"];
            }

            int requestStatus = (int) respondNode["Status"];
            // A non-200 status stops the owning executor's expiry timer and clears its waiting
            // flag. The status is then reported instead of the body being parsed, so that type's
            // callbacks never run for this reply.
            if (requestStatus != 200)
            {
                this.requestHandler.GetProperties(connectorId).executor.CancelWaitingRespond();
                this.unknownRespondCallback.Invoke(requestStatus);
                return;
            }

            // The executor whose connector id matches parses the node and runs its parsed and raw
            // callbacks.
            this.requestHandler.PorcessRespond(connectorId, respondNode);
        }

        /// <summary>
        /// Clears the executor's wait at once so the type can be sent again. The code is reported
        /// only when that type's ConstructProperties enabled reportWhenConnectorFailed; otherwise
        /// the failure is only logged.
        /// </summary>
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.Log("Connection Error: " + message);
            this.requestHandler.GetProperties(connectorId).executor.CancelWaitingRespond();
            if (this.requestHandler.ShouldRespondFailedConnector(connectorId))
            {
                this.unknownRespondCallback.Invoke(code);
            }
        }

        #endregion
        

        /// <summary>
        /// Mutable payload fields shared by all executors. Each executor copies the fields it needs
        /// into a new request object on every send, so a change takes effect from the next send.
        /// </summary>
        public class ConnectionRequiredProperties
        {
            public int clientPlatform;
            public int slotId;
            public string sessionId;
            public string protocolVersion;
            public long lineBet;
            public int totalLines;
            public int betValue;
        }

        /// <summary>
        /// Per-type configuration passed to Setup. callback receives the executor's parsed object
        /// array, and requestUrl is handed to the executor's connector factory.
        /// </summary>
        public class ConstructProperties
        {
            public RequestType requestType;
            public bool reportErrorWhenExpired;
            public bool reportWhenConnectorFailed;
            public Action<RequestType, object[]> callback;
            public string requestUrl;

            public ConstructProperties(RequestType requestType, bool reportErrorWhenExpired, bool reportWhenConnectorFailed, Action<RequestType, object[]> callback, string requestUrl)
            {
                this.requestType = requestType;
                this.reportErrorWhenExpired = reportErrorWhenExpired;
                this.reportWhenConnectorFailed = reportWhenConnectorFailed;
                this.callback = callback;
                this.requestUrl = requestUrl;
            }
        }

        /// <summary>
        /// Keeps at most one repeating coroutine per request type and runs it on the MonoBehaviour
        /// it was given.
        /// </summary>
        public class RecursiveCallHandler
        {
            private MonoBehaviour monoAuthority;
            private Action<RequestType, object> sendRequestAction;
            private Dictionary<RequestType, Coroutine> requestCoroutine;

            public RecursiveCallHandler(MonoBehaviour monoAuthority, Action<RequestType, object> requestSpinAction)
            {
                this.requestCoroutine = new Dictionary<RequestType, Coroutine>();
                this.monoAuthority = monoAuthority;
                this.sendRequestAction = requestSpinAction;
            }

            /// <summary>
            /// Stops any loop already running for this type before starting a new one. Calling
            /// again with a new interval or parameter therefore replaces the old loop instead of
            /// adding a second. Example: calling with 5 and then 10 for JackpotStatus leaves only
            /// the 10-second loop.
            /// </summary>
            public void SetRequestRecursive(RequestType requestId, object parameters, float interval)
            {
                if (this.requestCoroutine.ContainsKey(requestId))
                {
                    this.monoAuthority.StopCoroutine(this.requestCoroutine[requestId]);
                    this.requestCoroutine[requestId] =
                        this.monoAuthority.StartCoroutine(ExecuteSendRequest(requestId, parameters, interval));
                }
                else
                {
                    this.requestCoroutine.Add(requestId, this.monoAuthority.StartCoroutine(ExecuteSendRequest(requestId, parameters, interval)));
                }
            }

            /// <summary>
            /// Runs until it is stopped: send, then wait interval seconds. A send that lands while
            /// the executor is still waiting for a reply is dropped by its waiting flag, so a slow
            /// reply makes the loop skip ticks rather than queue them.
            /// </summary>
            private IEnumerator ExecuteSendRequest(RequestType requestId, object parameters, float interval)
            {
                while (true)
                {
                    this.sendRequestAction.Invoke(requestId, parameters);
                    yield return new WaitForSeconds(interval);
                }
            }
        }

        /// <summary>
        /// Handle network requests
        /// </summary>
        public class RequestHandler
        {
            /// <summary>
            /// Holds one entry per ConstructProperties, in the given order. Lookups use List.Find,
            /// so with duplicate request types or connector ids only the first match is ever used.
            /// </summary>
            private List<Properties> requestPropertieses;

            /// <summary>
            /// Copies the shared settings into each entry: properties, resolver, expiry time, raw
            /// callback, expiry callback, requester and coroutine host. Entries differ only in
            /// type, report flags, callback and URL.
            /// </summary>
            public RequestHandler(List<ConstructProperties> constructProperties,
                ConnectionRequiredProperties connectionRequiredProperties,
                RespondResolver respondResolver,
                float requestExpiredTime, Action<RequestType, string> requestRetrievedCallback,
                Action requestExpiredCallback, IRequester requesterAuthority,
                MonoBehaviour coroutineAuthority)
            {
                this.requestPropertieses = new List<Properties>();
                for (int i = 0; i < constructProperties.Count; i++)
                {
                    ConstructProperties targetProperties = constructProperties[i];
                    requestPropertieses.Add(new Properties(
                        connectionRequiredProperties,
                        targetProperties.requestType,
                        respondResolver,
                        targetProperties.reportErrorWhenExpired,
                        targetProperties.reportWhenConnectorFailed,
                        requestExpiredTime,
                        targetProperties.callback,
                        requestRetrievedCallback,
                        requestExpiredCallback,
                        targetProperties.requestUrl,
                        requesterAuthority,
                        coroutineAuthority));
                }
            }

            /// <summary>
            /// Main function to send request through connectors with given request parameters
            /// </summary>
            public void SendRequest(RequestType requestType, object parameter)
            {
                // Forwards to the first executor of this type. A type not configured in Setup
                // makes Find return null, and the call throws.
                this.requestPropertieses.Find(x => x.requestType == requestType).executor.SendRequest(parameter);
            }

            /// <summary>
            /// Finds the executor by its connector's id, which is the id OnRequestSuccess received.
            /// </summary>
            public void PorcessRespond(string connectorId, JSONNode jsonData)
            {
                this.requestPropertieses.Find(x => x.executor.connectorId == connectorId).executor.
                    ProcessRespond(jsonData);
            }

            /// <summary>
            /// Reads the reportWhenConnectorFailed flag that the matching executor was given from
            /// its ConstructProperties.
            /// </summary>
            public bool ShouldRespondFailedConnector(string connectorId)
            {
                return this.requestPropertieses.Find(x => x.executor.connectorId == connectorId).executor.
                    ReportWhenConnectorFailed;
            }

            /// <summary>
            /// Used by the simulated route so that a stored reply reaches the same executor a real
            /// reply would.
            /// </summary>
            public string GetConnectorId(RequestType requesType)
            {
                return this.requestPropertieses.Find(x => x.requestType == requesType).executor.connectorId;
            }

            public Properties GetProperties(string connectorId)
            {
                return this.requestPropertieses.Find(x => x.executor.connectorId == connectorId);
            }

            public Properties GetProperties(RequestType requestType)
            {
                return this.requestPropertieses.Find(x => x.requestType == requestType);
            }

            /// <summary>
            /// Pairs a request type with the executor built for it.
            /// </summary>
            public class Properties
            {
                public RequestType requestType;

                public RequestExecutor executor;
                
                public Properties(ConnectionRequiredProperties connectionRequiredProperties, RequestType requestType, RespondResolver respondResolver,
                    bool reportErrorWhenExpired, bool reportWhenConnectorFailed, float requestExpiredTime,
                    Action<RequestType, object[]> callback, Action<RequestType, string> rawResultCallback, Action requestExpiredCallback, string requestUrl,
                    IRequester requesterAuthority,
                    MonoBehaviour coroutineAuthority )
                {
                    this.requestType = requestType;
                    // Picks the executor subclass by request type; each subclass builds its own
                    // connector and payload.
                    switch (requestType)
                    {
                        case RequestType.Spin:
                            this.executor = new NormalSpinRequestExecutor();
                            break;
                        case RequestType.FreeSpin:
                            this.executor = new FreeSpinRequestExecutor();
                            break;
                        case RequestType.PreFreeSpin:
                            this.executor = new PreFreeSpinRequestExecutor();
                            break;
                        case RequestType.ReSpin:
                            this.executor = new ReSpinRequestExecutor();
                            break;
                        case RequestType.JackpotStatus:
                            this.executor = new JackpotStatusRequestExecutor();
                            break;
                        case RequestType.BonusGame:
                            this.executor = new BonusGameRequestExecutor();
                            break;
                    }

                    // Init creates the connector immediately, so each executor keeps one connector
                    // for its whole lifetime. The lambda calls the ConstructProperties callback
                    // only when a reply is processed, so a null callback fails at that point
                    // rather than here.
                    this.executor.Init(requestType, respondResolver, reportErrorWhenExpired, reportWhenConnectorFailed,
                        requestExpiredTime,
                        connectionRequiredProperties,
                        requestUrl,
                        (RequestType requestIdentifier, object[] parameters) =>
                        {
                            callback.Invoke(requestIdentifier, parameters);
                        }, rawResultCallback, requestExpiredCallback,
                        requesterAuthority, coroutineAuthority);
                }
            }

            #region Protocol Data Executor

            /// <summary>
            /// Template for one request type. SendRequest builds the payload, sets it on the
            /// connector and starts the connector; ProcessRespond turns the reply into an object
            /// array. Subclasses supply the four Execute steps.
            /// </summary>
            public abstract class RequestExecutor
            {
                /// <summary>
                /// Win lines grouped under a reel set. The resolver here always returns a single
                /// group with reel set index 0.
                /// </summary>
                public class WinLineSetformat
                {
                    public int reelSetIndex;
                    public WinLineFormat[] winLineFormat;

                    public WinLineSetformat(int reelSetIndex, WinLineFormat[] winLineFormat)
                    {
                        this.reelSetIndex = reelSetIndex;
                        this.winLineFormat = winLineFormat;
                    }
                }

                /// <summary>
                /// One entry from the reply's win-line list, with its optional positions as
                /// per-line int arrays.
                /// </summary>
                public class WinLineFormat
                {
                    public int coinsWin;
                    public int direction;
                    public int lineIndex;
                    public int symbolCount;
                    public int symbolId;
                    public int[][] specificPoses;

                    public WinLineFormat(int coinsWin, int direction, int lineIndex, int symbolCount, int symbolId, int[][] specificPoses)
                    {
                        this.coinsWin = coinsWin;
                        // A direction of 0 is stored as 1, and every other value is kept. Example:
                        // 0 becomes 1, and -1 stays -1.
                        this.direction = direction == 0 ? 1 : direction;
                        this.lineIndex = lineIndex;
                        this.symbolCount = symbolCount;
                        this.symbolId = symbolId;
                        this.specificPoses = specificPoses;
                    }
                }

                /// <summary>
                /// Scatter wins grouped under a reel set. The general resolver returns one group at
                /// index 0.
                /// </summary>
                public class WinScatterSetFormat
                {
                    public int reelSetIndex;
                    public WinScatterFormat[] winScatterFormat;

                    public WinScatterSetFormat(int reelSetIndex, WinScatterFormat[] winScatterFormat)
                    {
                        this.reelSetIndex = reelSetIndex;
                        this.winScatterFormat = winScatterFormat;
                    }
                }

                /// <summary>
                /// symbolCount is the summed count of the scatter symbols, while payoutCount is the
                /// server's NumberOfSymbol. They can differ only when the reply lists several
                /// symbols.
                /// </summary>
                public class WinScatterFormat
                {
                    public int[] symbolIds;
                    public int symbolCount;
                    public int payoutCount;
                    public int coinsWin;
                    public int direction;

                    public WinScatterFormat(int[] symbolIds, int symbolCount, int payoutCount, int coinsWin, int direction)
                    {
                        this.symbolIds = symbolIds;
                        this.symbolCount = symbolCount;
                        this.payoutCount = payoutCount;
                        this.coinsWin = coinsWin;
                        this.direction = direction;
                    }
                }

                /// <summary>
                /// Total coins won, as read from the reply's TotalCoinsWin.
                /// </summary>
                public class WinFormat
                {
                    public int totalCoinsWin;

                    public WinFormat(int totalCoinsWin)
                    {
                        this.totalCoinsWin = totalCoinsWin;
                    }
                }

                protected BaseConnector connector;
                private RequestType requestType;
                private Action<RequestType, object[]> callback;
                private Action<RequestType, string> rawResultCallback;
                private Action connectionExpiredCallback;
                private MonoBehaviour coroutineAuthority;
                private ConnectionRequiredProperties connectionRequiredProperties;
                /// <summary>
                /// True from a send until its reply, failure or expiry. While it is true, further
                /// sends of this type are ignored.
                /// </summary>
                private bool isWaitingRespond;
                private bool reportErrorWhenExpired;
                /// <summary>
                /// Handle of the running expiry timer, kept so the timer can be stopped when a
                /// reply arrives or the wait is cancelled.
                /// </summary>
                private Coroutine expiredCoroutine;
                private float expiredDuration;
                private bool reportWhenConnectorFailed;
                private RespondResolver requestResolver;


                public BaseConnector Connector
                {
                    get { return this.connector; }
                }

                public bool ReportWhenConnectorFailed
                {
                    get { return this.reportWhenConnectorFailed; }
                }

                protected RespondResolver Resolver
                {
                    get { return this.requestResolver; }
                }


                /// <summary>
                /// Used to match replies to this executor. It reads the connector, so it only works
                /// after Init.
                /// </summary>
                public string connectorId
                {
                    get { return this.connector.Id; }
                }


                /// <summary>
                /// Stores the settings, asks the subclass for its connector and registers the
                /// requester on that connector. The waiting flag starts false.
                /// </summary>
                public void Init(RequestType requestType, RespondResolver requestResolver, bool reportErrorWhenExpired,
                    bool reportWhenConnectorFailed,
                    float expiredDuration, ConnectionRequiredProperties connectionRequiredProperties, string requestURL,
                    Action<RequestType, object[]> callback, Action<RequestType, string> rawResultCallback, 
                    Action connectionExpiredCallback,
                    IRequester requesterAuthority,
                    MonoBehaviour coroutineAuthority)
                {
                    this.requestType = requestType;
                    this.requestResolver = requestResolver;
                    this.reportErrorWhenExpired = reportErrorWhenExpired;
                    this.reportWhenConnectorFailed = reportWhenConnectorFailed;
                    this.expiredDuration = expiredDuration;
                    this.connectionRequiredProperties = connectionRequiredProperties;
                    this.callback = callback;
                    this.rawResultCallback = rawResultCallback;
                    this.connectionExpiredCallback = connectionExpiredCallback;
                    this.coroutineAuthority = coroutineAuthority;
                    this.connector = this.ExecuteInitializeConnector(requestURL);
                    this.connector.SetRequester(requesterAuthority);
                    this.isWaitingRespond = false;
                }

                /// <summary>
                /// Ignores the call while an earlier send is still waiting, so repeated taps or
                /// timer ticks never overlap for one request type.
                /// </summary>
                public void SendRequest(object parameter)
                {
                    if (this.isWaitingRespond)
                    {
                        return;
                    }

                    this.isWaitingRespond = true;
                    Debug.Log(string.Format("{0} starts request", this));
                    // The payload is built from the shared properties as they are now. It is set
                    // on the connector before the connector's coroutine starts, so Connect sees
                    // it.
                    this.ExecuteSetRequestParam(this.ExecuteGetRequestData(this.connectionRequiredProperties, parameter));
                    this.coroutineAuthority.StartCoroutine(this.connector.Connect());
                    // The expiry timer runs alongside the connection, and a reply within
                    // expiredDuration stops it.
                    this.expiredCoroutine = this.coroutineAuthority.StartCoroutine(ExecuteOnExpired(this.expiredDuration));
                }

                /// <summary>
                /// After the delay, allows this type to be sent again and calls the expired
                /// callback if the type reports expiry. A reply that arrives later still reaches
                /// ProcessRespond through OnRequestSuccess.
                /// </summary>
                private IEnumerator ExecuteOnExpired(float delay)
                {
                    yield return new WaitForSeconds(delay);
                    this.expiredCoroutine = null;
                    this.isWaitingRespond = false;

                    if (this.reportErrorWhenExpired)
                    {
                        this.connectionExpiredCallback.Invoke();
                    }
                }

                /// <summary>
                /// Used after a failure or a non-200 status. Stops the timer and allows sending
                /// again at once, without calling any callback.
                /// </summary>
                public void CancelWaitingRespond()
                {
                    if (this.expiredCoroutine != null)
                    {
                        this.coroutineAuthority.StopCoroutine(this.expiredCoroutine);
                        this.expiredCoroutine = null;
                    }
                    this.isWaitingRespond = false;
                }

                /// <summary>
                /// Stops the expiry timer and clears the flag before invoking callbacks, so a
                /// callback may send this type again straight away. The parsed array goes out
                /// first, then the raw JSON text if a raw callback was given.
                /// </summary>
                public void ProcessRespond(JSONNode jsonData)
                {
                    if (this.expiredCoroutine != null)
                    {
                        this.coroutineAuthority.StopCoroutine(this.expiredCoroutine);
                    }
                    this.isWaitingRespond = false;
                    Debug.Log(string.Format("{0} processing received network data.", this));
                    this.callback.Invoke(this.requestType, this.ExecuteProcessRespond(jsonData));
                    if (this.rawResultCallback != null)
                    {
                        this.rawResultCallback.Invoke(this.requestType, jsonData.ToString());
                    }
                }

                /// <summary>
                /// Builds this type's connector from the URL given in ConstructProperties.
                /// </summary>
                public abstract BaseConnector ExecuteInitializeConnector(string url);

                /// <summary>
                /// Returns the payload for one send; parameter is whatever the caller passed to
                /// SendRequest.
                /// </summary>
                public abstract object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter);

                /// <summary>
                /// Receives the value ExecuteGetRequestData returned and passes it to the
                /// connector.
                /// </summary>
                public abstract void ExecuteSetRequestParam(object parameter);

                /// <summary>
                /// Returns the array that the ConstructProperties callback receives. Receivers read
                /// it by position, so the order of items is part of the contract.
                /// </summary>
                public abstract object[] ExecuteProcessRespond(JSONNode responseNode);
            }

            public class NormalSpinRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    SlotSpinConnector connector = new SlotSpinConnector();
                    connector.SetUrl(url);
                    return connector;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    SlotSpinConnector.SpinRequest result = new SlotSpinConnector.SpinRequest();
                    result.ProtocolVersion = connectionRequiredProperties.protocolVersion;
                    result.SessionId = connectionRequiredProperties.sessionId;
                    result.Client = connectionRequiredProperties.clientPlatform;
                    result.SlotId = connectionRequiredProperties.slotId;
                    result.BetValue = connectionRequiredProperties.betValue;
                    if (parameter != null)
                    {
                        // The parameter must be a boxed long, because a boxed int throws
                        // InvalidCastException when unboxed. Example: 500L gives LineBet 500.
                        // Without a parameter, LineBet is not assigned here.
                        result.LineBet = (int) (long) parameter;
                    }

                    result.TotalLines = connectionRequiredProperties.totalLines;
                    return result;
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotSpinConnector) this.connector).SetParam(parameter);
                }

                /// <summary>
                /// Index 0 is TotalCoins read as a double and truncated to long, so 1234.9 becomes
                /// 1234. It is followed by the resolver results in this order: reel, win lines,
                /// free spin, jackpot, sub-feature, scatter, respin, MData, multiplier, bonus, win,
                /// pre-free-spin and game data, fourteen items in all.
                /// </summary>
                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    return new object[]
                    {
                        (long)responseNode["TotalCoins"].AsDouble,
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.ReelResultData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinLineData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.JackpotGameData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.SubFeatureData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinScatterData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.RespinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.MData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.MultiplierData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.GameData, responseNode)
                    };
                }
            }

            public class ReSpinRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    SlotSpinConnector connector = new SlotSpinConnector();
                    connector.SetUrl(url);
                    return connector;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    return null;
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                }

                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    return null;
                }
            }

            public class FreeSpinRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    return new SlotFreeSpinConnector();
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    // Carries only the identity fields and an optional free type. The bet fields
                    // in the shared properties are not copied here.
                    SlotFreeSpinConnector.FreeSpinRequestOcean result = new SlotFreeSpinConnector.FreeSpinRequestOcean();
                    result.ProtocolVersion = connectionRequiredProperties.protocolVersion;
                    result.SessionId = connectionRequiredProperties.sessionId;
                    result.Client = connectionRequiredProperties.clientPlatform;
                    result.SlotId = connectionRequiredProperties.slotId;
                    if (parameter != null)
                    {
                        // FreeType needs a boxed int. Without a parameter it is not assigned.
                        result.FreeType = (int) parameter;
                    }
                    
                    return result;
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotFreeSpinConnector) this.connector).SetParam(parameter);
                }

                /// <summary>
                /// Uses the same fourteen-item layout as the normal spin, so one receiver can read
                /// both replies by the same indices.
                /// </summary>
                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    return new object[]
                    {
                        (long)responseNode["TotalCoins"].AsDouble,
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.ReelResultData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinLineData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.JackpotGameData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.SubFeatureData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinScatterData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.RespinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.MData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.MultiplierData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.WinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.GameData, responseNode)
                    };
                }
            }

            public class PreFreeSpinRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    SlotPreFreeSpinConnector connector = new SlotPreFreeSpinConnector();
                    connector.SetUrl(connector.GetUrl());
                    return connector;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    // slotId is sent as text here. The parameter is required: null or a non-int
                    // value throws when it is unboxed.
                    return new SlotPreFreeSpinConnector.Request(
                        connectionRequiredProperties.protocolVersion, 
                        connectionRequiredProperties.sessionId,
                        connectionRequiredProperties.clientPlatform,
                        connectionRequiredProperties.slotId.ToString(),
                        (int)parameter);
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotPreFreeSpinConnector) this.connector).
                        SetParam(parameter);
                }

                /// <summary>
                /// Three items: free spin data, pre-free-spin state, then TotalCoins truncated to
                /// long. This order differs from the spin layouts.
                /// </summary>
                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    return new object[]
                    {
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode),
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode),
                        (long)responseNode["TotalCoins"].AsDouble,
                    };
                }
            }

            public class JackpotStatusRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    // Connector logging is turned off for jackpot status requests.
                    SlotJackpotStatusConnector jackpotStatusConnector = new SlotJackpotStatusConnector();
                    jackpotStatusConnector.IsLogEnabled = false;
                    return jackpotStatusConnector;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    return new SlotJackpotStatusConnector.JackpotStatusRequest()
                    {
                        ProtocolVersion = connectionRequiredProperties.protocolVersion,
                        SessionId = connectionRequiredProperties.sessionId,
                        Client = connectionRequiredProperties.clientPlatform,
                        SlotId = connectionRequiredProperties.slotId
                    };
                }

                /// <summary>
                /// The cast matches the JackpotStatusRequest built just above; a payload of any
                /// other type would throw.
                /// </summary>
                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotJackpotStatusConnector) this.connector).
                        SetParam((SlotJackpotStatusConnector.JackpotStatusRequest) parameter);
                }

                /// <summary>
                /// Indices 0 to 3 hold the Grand, Major, Minor and Mini amounts parsed from
                /// strings; non-numeric text throws FormatException. Indices 4 to 7 hold the
                /// matching history lists built by the connector, in the same order.
                /// </summary>
                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    SlotJackpotStatusConnector jackpotStatusConnector = (SlotJackpotStatusConnector) this.connector;
                    object[] result =
                    {
                        long.Parse((string)responseNode["Grand"]),
                        long.Parse((string)responseNode["Major"]),
                        long.Parse((string)responseNode["Minor"]),
                        long.Parse((string)responseNode["Mini"]),
                        null,
                        null,
                        null,
                        null
                    };

                    JSONArray grandHistory = responseNode["GrandHistory"].AsArray;
                    JSONArray majorHistory = responseNode["MajorHistory"].AsArray;
                    JSONArray minorHistory = responseNode["MinorHistory"].AsArray;
                    JSONArray  miniHistory = responseNode["MiniHistory"].AsArray;
                    result[4] = jackpotStatusConnector.BuildWinnerDataList(grandHistory);
                    result[5] = jackpotStatusConnector.BuildWinnerDataList(majorHistory);
                    result[6] = jackpotStatusConnector.BuildWinnerDataList(minorHistory);
                    result[7] = jackpotStatusConnector.BuildWinnerDataList( miniHistory);
                    return result;
                }
            }

            public class BonusGameRequestExecutor : RequestExecutor
            {
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    SlotBonusConnector result = new SlotBonusConnector();
                    result.SetUrl(url);
                    // Unlike the jackpot connector, this one has logging turned on.
                    result.IsLogEnabled = true;

                    return result;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties,
                    object parameter)
                {
                    // Carries only the identity fields. The send parameter is not used in this
                    // payload.
                    return new SlotBonusConnector.BonusRequest()
                    {
                        ProtocolVersion = connectionRequiredProperties.protocolVersion,
                        SessionId = connectionRequiredProperties.sessionId,
                        Client = connectionRequiredProperties.clientPlatform,
                        SlotId = connectionRequiredProperties.slotId
                    };
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotBonusConnector) this.connector).
                        SetParam(parameter);
                }

                /// <summary>
                /// A single item: the bonus data from the BonusGameData resolver.
                /// </summary>
                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    return new object[]
                    {
                        this.Resolver.
                            ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode),
                    };
                }
            }

            #endregion
        }

        #region Result Resolver

        /// <summary>
        /// Turns a reply node into one typed value per ResolverType. It is Serializable so its
        /// keys, config, variant and custom resolvers can be set in the inspector.
        /// </summary>
        [Serializable]
        public class RespondResolver
        {
            public enum ResolverType
            {
                ReelResultData,
                WinLineData,
                WinScatterData,
                BetData,
                MData,
                MultiplierData,
                FreeSpinData,
                JackpotGameData,
                BonusGameData,
                RespinData,
                SubFeatureData,

                TournamentLeaderboardData,
                TournamentResultData,
                WinData,
                PreFreeSpin,

                GameData
            }

            public enum WinScatterResolveVariant
            {
                General,
                WithCombination,
            }

            [Serializable]
            public class ResolverKeys
            {
                /// <summary>
                /// Key of the win-line array. It must match the simulator's winningLinesRemark for
                /// simulated replies to resolve.
                /// </summary>
                public string winDataKey = "WinningLines";
            }

            [Serializable]
            public class Config
            {
                /// <summary>
                /// Highest symbol index per reel plus one. Win-line positions are mirrored across 0
                /// to this value minus 1.
                /// </summary>
                public int maxSymbolsCountPerReel = 3;
            }

            [Serializable]
            public class ResolverVariant
            {
                /// <summary>
                /// Selects which scatter parser ResolveWinScatterFormat uses.
                /// </summary>
                public WinScatterResolveVariant winScatterResolveVariant;
            }

            /// <summary>
            /// Optional overrides for four types: reel result, win line, scatter and free spin. A
            /// non-null result from an override replaces the default; a null one falls back to the
            /// default.
            /// </summary>
            [Serializable]
            public class CustomResolveHandler
            {
                public CustomReelResultResolver customReelResultResolver;
                public CustomWinLineResultResolver customWinLineResultResolver;
                public CustomWinScatterResultResolver customWinScatterResultResolver;
                public CustomFreeSpinDataResolver customFreeSpinDataResolver;

                /// <summary>
                /// if applied the variables the corresponding not-null variable will execute an action that will called instead of default network respond operation.
                /// </summary>
                public object UseCustomResolver(ResolverType resolverType, JSONNode response,
                    string overrideResponseKey = "")
                {
                    // Stays null for any other resolver type or when the matching override is
                    // unset, which tells ResolveResponse to use its default.
                    object resultObj = null;
                    switch (resolverType)
                    {
                        case ResolverType.ReelResultData:
                            if (this.customReelResultResolver != null)
                            {
                                resultObj = this.customReelResultResolver.ExecuteResolve(response, overrideResponseKey);
                            }

                            break;
                        case ResolverType.WinLineData:
                            if (this.customWinLineResultResolver != null)
                            {
                                resultObj = this.customWinLineResultResolver.ExecuteResolve(response, overrideResponseKey);
                            }

                            break;
                        case ResolverType.WinScatterData:
                            if (this.customWinScatterResultResolver != null)
                            {
                                resultObj = this.customWinScatterResultResolver.ExecuteResolve(response, overrideResponseKey);
                            }

                            break;
                        case ResolverType.FreeSpinData:
                            if (this.customFreeSpinDataResolver != null)
                            {
                                resultObj = this.customFreeSpinDataResolver.ExecuteResolve(response, overrideResponseKey);
                            }
                            break;
                    }

                    return resultObj;
                }
            }

            /// <summary>
            /// Custom resolvers run first, and the default switch runs only when they yield null.
            /// Any type without a case below returns null. overrideResponseKey is passed to the
            /// custom resolvers and, among the defaults, only changes the key read for reel
            /// results.
            /// </summary>
            public object ResolveResponse(ResolverType resolverType, JSONNode response, string overrideResponseKey = "")
            {
                object resultObj = null;
                if (this.customResolveHandler != null)
                {
                    resultObj = this.customResolveHandler.UseCustomResolver(resolverType, response, overrideResponseKey);
                }

                if (resultObj != null)
                {
                    return resultObj;
                }

                switch (resolverType)
                {
                    case ResolverType.BetData:
                        resultObj = ResolveBetData(response);
                        break;
                    case ResolverType.BonusGameData:
                        resultObj = ResolveBonusData(response);
                        break;
                    case ResolverType.FreeSpinData:
                        resultObj = ResolveFreeSpinData(response);
                        break;
                    case ResolverType.JackpotGameData:
                        resultObj = ResolveJackpotData(response);
                        break;
                    case ResolverType.MData:
                        resultObj = ResolveMData(response);
                        break;
                    case ResolverType.MultiplierData:
                        resultObj = ResolveMultiplier(response);
                        break;
                    case ResolverType.ReelResultData:
                        resultObj = ResolveReelResult(response, overrideResponseKey);
                        break;
                    case ResolverType.RespinData:
                        resultObj = ResolveRespinData(response);
                        break;
                    case ResolverType.SubFeatureData:
                        resultObj = ResolveSubFeatureData(response);
                        break;
                    case ResolverType.WinLineData:
                        resultObj = ResolveWinLineResult(response);
                        break;
                    case ResolverType.WinScatterData:
                        resultObj = this.ResolveWinScatterFormat(response);
                        break;
                    case ResolverType.WinData:
                        resultObj = this.ResolveWinData(response);
                        break;
                    case ResolverType.PreFreeSpin:
                        resultObj = this.ResolvePreFreeSpinData(response);
                        break;
                    case ResolverType.GameData:
                        resultObj = this.ResolveGameData(response);
                        break;
                }

                return resultObj;
            }

            private ReelResultData ResolveReelResult(JSONNode response, string overrideResponseKey = "")
            {
                // An empty key selects the default "SpinResult" array. Each element is one reel
                // set with a Symbols array and an optional Hits array.
                JSONArray reelSets = response[overrideResponseKey != ""
                    ? overrideResponseKey
                    : "SpinResult"].AsArray;
                int[][] reelResults = new int[reelSets.Count][];
                int[][] reelHitResults = new int[reelSets.Count][];
                for (int i = 0; i < reelSets.Count; i++)
                {
                    JSONArray baseResultArray = reelSets[i]["Symbols"].AsArray;
                    int[] baseResults = new int[baseResultArray.Count];
                    for (int j = 0; j < baseResultArray.Count; j++)
                    {
                        baseResults[j] = baseResultArray[j].AsInt;
                    }

                    reelResults[i] = baseResults;

                    int[] hitResults = null;

                    // When Hits is absent, the reel set gets one zero flag per symbol, so both
                    // arrays have the same length. Example: three symbols give {0,0,0}.
                    if (reelSets[i]["Hits"] != null)
                    {
                        JSONArray hitArray = reelSets[i]["Hits"].AsArray;
                        hitResults = new int[hitArray.Count];
                        for (int j = 0; j < hitArray.Count; j++)
                        {
                            hitResults[j] = hitArray[j].AsInt;
                        }
                    }
                    else
                    {
                        hitResults = new int[reelResults[i].Length];
                        for (int j = 0; j < hitResults.Length; j++)
                        {
                            hitResults[j] = 0;
                        }
                    }

                    reelHitResults[i] = hitResults;
                }

                // Both arrays go through the same CommonFunction.ReverseArrayDirection call before
                // being wrapped together.
                ReelResultData newResultSet = new ReelResultData(
                    CommonFunction.ReverseArrayDirection(reelResults),
                    CommonFunction.ReverseArrayDirection(reelHitResults));

                return newResultSet;
            }

            private RequestHandler.RequestExecutor.WinLineSetformat[] ResolveWinLineResult(JSONNode response)
            {
                // The key comes from resolverKeys, "WinningLines" by default. There is always one
                // output set, sized to the number of entries.
                JSONArray winDataSets = response[this.resolverKeys.winDataKey].AsArray;
                RequestHandler.RequestExecutor.WinLineSetformat[] result = new RequestHandler.RequestExecutor.WinLineSetformat[1];
                RequestHandler.RequestExecutor.WinLineFormat[] winLineResult = new RequestHandler.RequestExecutor.WinLineFormat[winDataSets.Count];
                for (int i = 0; i < winDataSets.Count; i++)
                {
                    JSONNode targetNode = winDataSets[i];
                    JSONArray posesArray = targetNode["Pos"].AsArray;
                    int[][] specificPoses = null;
                    // Positions stay null when Pos is missing or empty. Otherwise each position
                    // array is converted and passed to ReverseArrayIndex with
                    // maxSymbolsCountPerReel - 1, which is 2 with the default of 3.
                    if (posesArray != null)
                    {
                        if (posesArray.Count != 0)
                        {
                            specificPoses = new int[posesArray.Count][];
                            for (int j = 0; j < posesArray.Count; j++)
                            {
                                specificPoses[j] = this.ConvertJsonArrayToIntArray(posesArray[j].AsArray);
                                specificPoses[j] = CommonFunction.ReverseArrayIndex(specificPoses[j],
                                    this.config.maxSymbolsCountPerReel - 1);
                            }
                        }
                    }

                    // Fields are read through the node's implicit int conversion. Direction then
                    // goes through WinLineFormat's rule that turns 0 into 1.
                    winLineResult[i] = new RequestHandler.RequestExecutor.WinLineFormat(
                        targetNode["CoinsWin"], targetNode["Direction"], targetNode["Line"],
                        targetNode["NumberOfSymbol"],
                        targetNode["Symbol"], specificPoses);
                }

                // Always a single set, at reel set index 0.
                result[0] = new RequestHandler.RequestExecutor.WinLineSetformat(0, winLineResult);
                return result;
            }

            private SlotDataController.MultiplierData ResolveMultiplier(JSONNode response)
            {
                SlotDataController.MultiplierData result = new SlotDataController.MultiplierData();
                result.multiplier = response["Multiplier"];
                return result;
            }

            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveWinScatterFormat(JSONNode response)
            {
                // General is the enum's first value, so a fresh ResolverVariant uses the general
                // parser.
                if (this.resolverVariant.winScatterResolveVariant == WinScatterResolveVariant.General)
                {
                    return ResolveGeneralWinScatterFormat(response);
                }
                else
                {
                     return ResolveGeneralWinScatterFormatWithCombination(response);
                }
            }

            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveGeneralWinScatterFormat(JSONNode response)
            {
                JSONArray winDataSets = response["WinningScatter"].AsArray;
                RequestHandler.RequestExecutor.WinScatterSetFormat[] result = new RequestHandler.RequestExecutor.WinScatterSetFormat[1];
                RequestHandler.RequestExecutor.WinScatterFormat[] winLineResult = new RequestHandler.RequestExecutor.WinScatterFormat[winDataSets.Count];
                for (int i = 0; i < winDataSets.Count; i++)
                {
                    JSONNode targetNode = winDataSets[i];
                    int[] sIds;
                    JSONArray symbolArray = targetNode["Symbol"].AsArray;
                    int numberOfSymbol = 0;
                    // Symbol may be an array of {Sym, Num} objects; then the ids are collected and
                    // the Num values summed. Example: [{Sym:4,Num:2},{Sym:7,Num:1}] gives ids
                    // {4,7} and a count of 3. Otherwise Symbol is read as a single id.
                    if (symbolArray != null && symbolArray.Count > 0)
                    {
                        sIds = new int[symbolArray.Count];
                        for (int j = 0; j < symbolArray.Count; j++)
                        {
                            sIds[j] = symbolArray[j]["Sym"].AsInt;
                            numberOfSymbol += symbolArray[j]["Num"].AsInt;
                        }
                    }
                    else
                    {
                        sIds = new int[]{ targetNode["Symbol"]};
                    }

                    // If no Num was summed, including when Symbol is a single id, the count falls
                    // back to NumberOfSymbol.
                    if (numberOfSymbol == 0)
                    {
                        numberOfSymbol = targetNode["NumberOfSymbol"];
                    }

                    // payoutCount always comes from NumberOfSymbol, even when the summed count
                    // differs from it.
                    winLineResult[i] = new RequestHandler.RequestExecutor.WinScatterFormat(sIds, numberOfSymbol,
                        targetNode["NumberOfSymbol"], targetNode["CoinsWin"], targetNode["Direction"]);
                }

                // Returns one scatter set at reel set index 0, matching the win-line layout.
                result[0] = new RequestHandler.RequestExecutor.WinScatterSetFormat(0, winLineResult);
                return result;
            }
            
            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveGeneralWinScatterFormatWithCombination(JSONNode response)
            {
                JSONArray winDataSets = response["WinningScatter"].AsArray;
                RequestHandler.RequestExecutor.WinScatterSetFormat[] result = new RequestHandler.RequestExecutor.WinScatterSetFormat[1];
                result[0] = new RequestHandler.RequestExecutor.WinScatterSetFormat(0, 
                    new RequestHandler.RequestExecutor.WinScatterFormat[winDataSets.Count]);
                return result;
            }
            private SlotDataController.FreeSpinData ResolveFreeSpinData(JSONNode response)
            {
                SlotDataController.FreeSpinData resultData = new SlotDataController.FreeSpinData();
                // Top-level fields are read through implicit int conversions and may be filled in
                // below from FSState.
                resultData.mode = response["CurrentMode"];
                resultData.freeType = response["FreeType"];
                resultData.freeSpinTotalCount = response["TotalFreeSpins"];
                resultData.freeSpinExecutedCount = response["CurrentFreeSpins"];
                resultData.multiplier = response["Multiplier"];
                resultData.addFreeSpins = response["AddFreeSpins"];
                var freeSpinStateData = new Dictionary<string, string>();
                // FSState may arrive as an object or as a string that holds JSON; the string form
                // is parsed here.
                JSONNode jsonFSState = response["FSState"];
                if (!jsonFSState.IsObject)
                {
                    jsonFSState = JSON.Parse(jsonFSState.Value.ToString());
                }
                // A null or empty state returns early and leaves freeSpinStateData unassigned.
                if (jsonFSState == null || jsonFSState.Count == 0)
                {
                    return resultData;
                }

                // Every state entry is kept as its node's ToString() text. CurrentFreeSpins and
                // TotalFreeSpins in the state fill the top-level counts only when those read 0.
                // Example: a top-level TotalFreeSpins of 0 with a state value of "10" gives 10.
                // Non-numeric text makes int.Parse throw.
                foreach (var data in jsonFSState)
                {
                    freeSpinStateData.Add(data.Key, data.Value.ToString());
                    if (data.Key == "CurrentFreeSpins" && resultData.freeSpinExecutedCount == 0)
                    {
                        resultData.freeSpinExecutedCount = int.Parse(data.Value);
                    }
                    else if (data.Key == "TotalFreeSpins" && resultData.freeSpinTotalCount == 0)
                    {
                        resultData.freeSpinTotalCount = int.Parse(data.Value);
                    }
                }

                resultData.freeSpinStateData = freeSpinStateData;
                return resultData;
            }


            private SlotDataController.JackpotData ResolveJackpotData(JSONNode response)
            {
                SlotDataController.JackpotData jackpotData = new SlotDataController.JackpotData();
                // A missing Jackpot object gives type -1 and amount 0, the same type default that
                // the simulator's Jackpot class uses. The amount is cast to int.
                JSONNode jackpotNode = response["Jackpot"];
                if (jackpotNode != null)
                {
                    jackpotData.type = jackpotNode["Type"];
                    jackpotData.amount = (int)jackpotNode["Amount"];
                }
                else
                {
                    jackpotData.type = -1;
                    jackpotData.amount = 0;
                }

                return jackpotData;
            }

            private SlotDataController.BonusData ResolveBonusData(JSONNode response)
            {
                SlotDataController.BonusData result = new SlotDataController.BonusData();
                result.bonusAmount = response["BonusAmount"];
                return result;
            }

            /// <summary>
            /// Collects every entry of GameData as text into customData; it follows the same
            /// object-or-string rule as the free spin state.
            /// </summary>
            private SlotDataController.GameData ResolveGameData(JSONNode response)
            {
                SlotDataController.GameData result = new SlotDataController.GameData();
                var customData = new Dictionary<string, string>();
                JSONNode gameData = response["GameData"];
                if (!gameData.IsObject)
                {
                    gameData = JSON.Parse(gameData.Value.ToString());
                }
                // A null or empty GameData returns the object without assigning customData.
                if (gameData == null || gameData.Count == 0)
                {
                    return result;
                }
                
                foreach (var data in gameData)
                {
                    customData.Add(data.Key, data.Value.ToString());
                }
                
                result.customData = customData;
                return result;
            }


            private SlotDataController.SubFeatureData ResolveSubFeatureData(JSONNode response)
            {
                // All three fields are plain implicit conversions from top-level keys.
                SlotDataController.SubFeatureData result = new SlotDataController.SubFeatureData();
                result.featureType = response["SubFeatureType"];
                result.lastFeatureType = response["LastSubFeatureType"];
                result.targetSymbol = response["SubFeatureSymbol"];
                return result;
            }

            private SlotDataController.RespinData ResolveRespinData(JSONNode response)
            {
                SlotDataController.RespinData result = new SlotDataController.RespinData();
                result.nextRespin = response["NextRespin"];
                return result;
            }

            /// <summary>
            /// Same object-or-string handling as FSState. Each entry of PreFSState is kept as its
            /// node's ToString() text.
            /// </summary>
            private SlotDataController.PreFreeSpinData ResolvePreFreeSpinData(JSONNode response)
            {
                SlotDataController.PreFreeSpinData result = new SlotDataController.PreFreeSpinData();
                var preFreeSpinStateData = new Dictionary<string, string>();
                JSONNode jsonPreFSState = response["PreFSState"];
                if (!jsonPreFSState.IsObject)
                {
                    jsonPreFSState = JSON.Parse(jsonPreFSState.Value.ToString());
                }
                if (jsonPreFSState == null || jsonPreFSState.Count == 0)
                {
                    return result;
                }
                foreach (var data in jsonPreFSState)
                {
                    preFreeSpinStateData.Add(data.Key, data.Value.ToString());
                }
                
                result.preFreeSpinStateData = preFreeSpinStateData;
                return result;
            }

            /// <summary>
            /// Short keys map to typed fields: AvgLineBet, PLB (a bet list converted by
            /// CommonFunction.ReadStringArrayToLong), SBVMax, SLBMax, DBV, DLB, DTL and
            /// LastMultiplier.
            /// </summary>
            private SlotDataController.MData ResolveMData(JSONNode response)
            {
                SlotDataController.MData resultData = new SlotDataController.MData();
                var customMData = new Dictionary<string, string>();
                JSONNode jsonMData = response["Mdata"];
                if (!jsonMData.IsObject)
                {
                    jsonMData = JSON.Parse(jsonMData.Value.ToString());
                }
                // Returns early without assigning customData when Mdata is null or empty after the
                // object-or-string handling.
                if (jsonMData == null || jsonMData.Count == 0)
                {
                    return resultData;
                }
                
                foreach (var data in jsonMData)
                {
                    if (data.Key == "AvgLineBet")
                    {
                        resultData.averageLineBet = data.Value.AsInt;
                    }else if(data.Key == "PLB"){
                        resultData.availableBetAmounts = CommonFunction.ReadStringArrayToLong(data.Value);
                    }else if (data.Key == "SBVMax"){
                        resultData.serverBetValueMax = data.Value.AsInt;
                    }
                    else if (data.Key == "SLBMax"){
                        resultData.serverLineBetMax = data.Value.AsInt;
                    }
                    else if (data.Key == "DBV"){
                        resultData.defaultBetValue = data.Value.AsInt;
                    }
                    else if (data.Key == "DLB"){
                        resultData.defaultLineBet = data.Value.AsInt;
                    }
                    else if (data.Key == "DTL"){
                        resultData.defaultTotalLines = data.Value.AsInt;
                    }
                    else if (data.Key == "LastMultiplier")
                    {
                        resultData.lastMultiplier = data.Value.AsInt;
                    }
                    else
                    {
                        // Any other key is kept in customData through the node's implicit string
                        // conversion, unlike the state readers above, which store ToString() text.
                        customMData.Add(data.Key, data.Value);
                    }
                }
                
                resultData.customData = customMData;
                return resultData;
            }

            /// <summary>
            /// Reads the bet fields from top-level keys. LineBet is cast to int.
            /// </summary>
            private SlotDataController.BetData ResolveBetData(JSONNode response)
            {
                SlotDataController.BetData resultData = new SlotDataController.BetData();
                resultData.betValue = response["BetValue"];
                resultData.totalLines = response["TotalLines"];
                resultData.lineBet = (int)response["LineBet"];
                return resultData;
            }

            private RequestHandler.RequestExecutor.WinFormat ResolveWinData(JSONNode response)
            {
                // A null node is logged and yields null instead of a WinFormat.
                if(response == null)
                {
                    Debug.LogError("Received null node");
                    return null;
                }
                
                RequestHandler.RequestExecutor.WinFormat resultData = new RequestHandler.RequestExecutor.WinFormat(response["TotalCoinsWin"]);
                return resultData;
            }

            /// <summary>
            /// Returns null for a null array; otherwise returns one AsInt value per element, in
            /// order.
            /// </summary>
            private int[] ConvertJsonArrayToIntArray(JSONArray targetArray)
            {
                if (targetArray == null)
                {
                    return null;
                }

                int[] result = new int[targetArray.Count];
                for (int i = 0; i < targetArray.Count; i++)
                {
                    result[i] = targetArray[i].AsInt;
                }

                return result;
            }


            [SerializeField]
            private ResolverKeys resolverKeys = new ResolverKeys();

            [SerializeField]
            private Config config = new Config();

            /// <summary>
            /// Holds the setting that ResolveWinScatterFormat actually reads.
            /// </summary>
            [SerializeField]
            private ResolverVariant resolverVariant = new ResolverVariant();

            [SerializeField]
            private WinScatterResolveVariant winScatterResolveVariant;
            #region Custom resolvers

            //  * Custom Resolvers will override Defalt resolve operations. This can be used as hybrid of required data resolve algorithm with custom one.Available custom resolvers will be executed depend on ResolverType, the others will be use default resolve option.
            [SerializeField]
            private CustomResolveHandler customResolveHandler;

            #endregion
        }

        #endregion

        #region Result Simulator

        /// <summary>
        /// Replays stored replies for chosen request types. The replies are either built from
        /// inspector fields (CustomData) or taken as raw strings (RawString), and are used in list
        /// order, cycling back to the start.
        /// </summary>
        [Serializable]
        public class ResultSimulator
        {
            public enum DataSimulateMethod
            {
                CustomData,
                RawString
            }

            /// <summary>
            /// Checked by NetworkRequestHandler before every routing decision and by
            /// UsePreGeneratedResult itself.
            /// </summary>
            public bool enabled;

            /// <summary>
            /// When set, GetOverrideSimulateResponse returns simulatedLoginString.
            /// </summary>
            public bool includeInitResponse;

            public DataSimulateMethod dataSimulateMethod;

            public FormatDefiner formatDefiner;

            /// <summary>
            /// Request types that the simulator may answer.
            /// </summary>
            public RequestType[] involvedRequest;

            /// <summary>
            /// Request types that stay real even when they are listed in involvedRequest.
            /// </summary>
            public RequestType[] blockRequest;

            public ResultProperties[] simulatedResult;

            public string simulatedLoginString;

            public string[] simulatedResultStrings;

            /// <summary>
            /// Position shared by both data methods. It wraps to 0 after the last entry of the list
            /// in use.
            /// </summary>
            private int executeIndex;

            /// <summary>
            /// Inspector form of one spin reply. The defaults give status 200 and session id -1, so
            /// OnRequestSuccess parses the reply and keeps the current session.
            /// </summary>
            [Serializable]
            public class ResultProperties
            {
                [Serializable]
                public class SpinResult
                {
                    public int reel;
                    public int[] symbols;
                }

                [Serializable]
                public class WinningLine
                {
                    public long coinsWin;
                    public int line;
                    public int numberOfSymbol;
                    public int direction;
                }

                [Serializable]
                public class WinningScatter
                {
                    public long coinsWin;
                    public int symbolId;
                    public int numberOfSymbols;
                    public int direction;
                }

                [Serializable]
                public class Jackpot
                {
                    /// <summary>
                    /// -1 matches the type that ResolveJackpotData assigns when a reply has no
                    /// Jackpot object.
                    /// </summary>
                    public int type = -1;
                    public long amount;
                }

                public string protocolVersion = "25.0.0";
                public int sessionId = -1;
                public int status = 200;
                public string statusDescription = "OK";
                public long totalCoins = 100;
                public int currentMode;
                public int freeType;
                public int totalFreeSpins;
                public int currentFreeSpins;

                public SpinResult[] reelResults;

                public WinningLine[] winningLines;
                public WinningScatter[] winningScatters;

                public Jackpot jackPot;
                public int subFeatureType;
                public int subFeatureSymbol;
                public string gameData;

                public long coinsWin = 100;
            }

            /// <summary>
            /// Key names that ConstructResult writes. They must match the keys read by
            /// RespondResolver and OnRequestSuccess, for example reelResultsRemark with
            /// "SpinResult" and coinsWinRemark with "TotalCoinsWin".
            /// </summary>
            [Serializable]
            public class FormatDefiner
            {
                public string protocolVersionRemark = "ProtocolVersion";
                public string sessionIdRemark = "SessionId";
                public string statusRemark = "Status";
                public string statusDescriptionRemark = "StatusDescription";
                public string totalCoinsRemark = "TotalCoins";

                public string currentModeRemark = "CurrentMode";
                public string freeTypeRemark = "FreeType";
                public string totalFreeSpinsRemark = "TotalFreeSpins";
                public string currentFreeSpinsRemark = "CurrentFreeSpins";

                public string reelResultsRemark = "SpinResult";
                public string reelResultsRemark_ReelIndex = "Reel";
                public string reelResultsRemark_Symbols = "Symbols";

                public string winningLinesRemark = "WinningLines";
                public string winningLinesRemark_CoinsWin = "CoinsWin";
                public string winningLinesRemark_LineIndex = "Line";
                public string winningLinesRemark_SymbolsCount = "NumberOfSymbol";
                public string winningLinesRemark_Direction = "Direction";

                public string coinsWinRemark = "TotalCoinsWin";

                public string jackPotRemark = "Jackpot";
                public string jackpotRemark_Type = "Type";
                public string jackpotRemark_Amount = "Amount";

                public string winningScatterRemark = "WinningScatter";
                public string winningScatterRemark_CoinsWin = "CoinsWin";
                public string winningScatterRemark_SymbolId = "Symbol";
                public string winningScatterRemark_NumberOfSymbols = "NumberOfSymbol";
                public string winningScatterRemark_Direction = "Direction";

                public string subFeatureTypeRemark = "SubFeatureType";
                public string subFeatureSymbolRemark = "SubFeatureSymbol";
                public string gameDataRemark = "GameData";
            }

            public void Setup()
            {
            }

            /// <summary>
            /// Returns "" when the simulator is disabled. Example with three raw strings:
            /// successive calls return entries 0, 1 and 2, then entry 0 again. An empty list throws
            /// IndexOutOfRangeException on the first call.
            /// </summary>
            public string UsePreGeneratedResult()
            {
                if (!this.enabled)
                {
                    return "";
                }

                string result = "";
                if (this.dataSimulateMethod == DataSimulateMethod.CustomData)
                {
                    result = this.ConstructResult(this.simulatedResult[this.executeIndex]);
                }
                else if (this.dataSimulateMethod == DataSimulateMethod.RawString)
                {
                    result = this.simulatedResultStrings[this.executeIndex];
                    Debug.Log("Simulated result " + result);
                }

                // Both methods use the same index, so a position reached under one method must
                // also be valid in the other method's list after switching.
                this.executeIndex++;
                if (this.dataSimulateMethod == DataSimulateMethod.CustomData)
                {
                    if (this.executeIndex >= this.simulatedResult.Length)
                    {
                        this.executeIndex = 0;
                    }
                }
                else if(this.dataSimulateMethod == DataSimulateMethod.RawString)
                {
                    if (this.executeIndex >= this.simulatedResultStrings.Length)
                    {
                        this.executeIndex = 0;
                    }
                }
                return result;
            }

            /// <summary>
            /// Linear search over the inspector list; duplicate entries have no extra effect.
            /// </summary>
            public bool IsInvolvedRequest(RequestType targetType)
            {
                for (int i = 0; i < this.involvedRequest.Length; i++)
                {
                    if (this.involvedRequest[i] == targetType)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Linear search, consulted only for types that IsInvolvedRequest already accepted.
            /// </summary>
            public bool IsBlockedRequest(RequestType targetType)
            {
                for (int i = 0; i < this.blockRequest.Length; i++)
                {
                    if (this.blockRequest[i] == targetType)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Builds the reply by string concatenation, using key names from formatDefiner.
            /// </summary>
            private string ConstructResult(ResultProperties targetResult)
            {
                string builder = "{";

                // The top-level scalar fields are written as quoted strings. OnRequestSuccess then
                // reads SessionId and Status from these fields.
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.protocolVersionRemark,
                    targetResult.protocolVersion);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.sessionIdRemark,
                    targetResult.sessionId);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.statusRemark, targetResult.status);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.statusDescriptionRemark,
                    targetResult.statusDescription);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.totalCoinsRemark,
                    targetResult.totalCoins);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.currentModeRemark,
                    targetResult.currentMode);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.freeTypeRemark, targetResult.freeType);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.totalFreeSpinsRemark,
                    targetResult.totalFreeSpins);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.currentFreeSpinsRemark,
                    targetResult.currentFreeSpins);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.subFeatureTypeRemark,
                    targetResult.subFeatureType);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.subFeatureSymbolRemark,
                    targetResult.subFeatureSymbol);
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.gameDataRemark,
                    targetResult.gameData);
                
                // Each reel becomes an object with its index and a Symbols array, the shape
                // ResolveReelResult reads. No Hits are written, so the resolver fills in zero
                // flags.
                builder += string.Format("\"{0}\":[", this.formatDefiner.reelResultsRemark);
                for (int i = 0; i < targetResult.reelResults.Length; i++)
                {
                    builder += "{";
                    builder += string.Format("\"{0}\":\"{1}\",\"{2}\":[", this.formatDefiner.reelResultsRemark_ReelIndex,
                        targetResult.reelResults[i].reel,
                        this.formatDefiner.reelResultsRemark_Symbols);
                    for (int j = 0; j < targetResult.reelResults[i].symbols.Length; j++)
                    {
                        builder += string.Format("{0},", targetResult.reelResults[i].symbols[j]);
                    }

                    builder.Remove(builder.Length - 1);
                    builder += "]},";
                }

                builder.Remove(builder.Length - 1);
                builder += "],";

                // Each win line gets its CoinsWin as a quoted string and its line, count and
                // direction as bare numbers. No positions are written, so the resolver leaves
                // specificPoses null.
                builder += string.Format("\"{0}\":[", this.formatDefiner.winningLinesRemark);
                for (int i = 0; i < targetResult.winningLines.Length; i++)
                {
                    builder += "{";
                    builder += string.Format
                    ("\"{0}\":\"{1}\",\"{2}\":{3},\"{4}\":{5},\"{6}\":{7}", this.formatDefiner.winningLinesRemark_CoinsWin,
                        targetResult.winningLines[i].coinsWin,
                        this.formatDefiner.winningLinesRemark_LineIndex, targetResult.winningLines[i].line,
                        this.formatDefiner.winningLinesRemark_SymbolsCount,
                        targetResult.winningLines[i].numberOfSymbol,
                        this.formatDefiner.winningLinesRemark_Direction, targetResult.winningLines[i].direction);
                    builder += "},";
                }

                builder.Remove(builder.Length - 1);
                builder += "],";
                // Scatters are written with a single Symbol id, which sends
                // ResolveGeneralWinScatterFormat down its single-id branch.
                builder += string.Format("\"{0}\":[", this.formatDefiner.winningScatterRemark);
                for (int i = 0; i < targetResult.winningScatters.Length; i++)
                {
                    builder += "{";
                    builder += string.Format
                    ("\"{0}\":\"{1}\",\"{2}\":{3},\"{4}\":{5},\"{6}\":{7}", this.formatDefiner.winningScatterRemark_CoinsWin,
                        targetResult.winningScatters[i].coinsWin,
                        this.formatDefiner.winningScatterRemark_SymbolId, targetResult.winningScatters[i].symbolId,
                        this.formatDefiner.winningScatterRemark_NumberOfSymbols,
                        targetResult.winningScatters[i].numberOfSymbols,
                        this.formatDefiner.winningScatterRemark_Direction, targetResult.winningScatters[i].direction);
                    builder += "},";
                }

                builder.Remove(builder.Length - 1);
                builder += "],";

                // The Jackpot object is written only when jackPot is set; otherwise
                // ResolveJackpotData falls back to type -1.
                if (targetResult.jackPot != null)
                    builder += string.Format("\"{0}\":{{\"{1}\":{2},\"{3}\":{4}}},", this.formatDefiner.jackPotRemark,
                        this.formatDefiner.jackpotRemark_Type, targetResult.jackPot.type, this.formatDefiner.jackpotRemark_Amount, targetResult.jackPot.amount);
                // Written under coinsWinRemark, which ResolveWinData reads as TotalCoinsWin.
                builder += string.Format("\"{0}\":\"{1}\",", this.formatDefiner.coinsWinRemark,
                    targetResult.coinsWin);

                builder.Remove(builder.Length - 1);
                builder += "}";

                Debug.Log("Simulated result " + builder);
                return builder;
            }
        }

        #endregion
    }
}
