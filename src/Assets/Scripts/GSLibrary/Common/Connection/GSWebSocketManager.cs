/*
 * Drives a game-server login as a finite state machine: an HTTP POST with credentials returns a
 * session token or a negative code that maps to a login error. On success a WebSocket is opened
 * and the token is sent as its first frame. Incoming frames are AES-decrypted with the token as
 * key, split on the actionId prefix and passed one by one to DataManager, whose callbacks report
 * each step's success or failure. The fsm is the shared state that every callback checks before it
 * applies a transition. StartLogin is declared only from ReadyLogin, so CheckVersion or
 * SkipVersionChangeState must run before ConnectHttp; a drop from ReadyToPlay leads through
 * ReadyReconnect to either a forced logout or a retry via ReconnectToGame.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using System.Net.Sockets;
using Common.Fsm;
using BestHTTP.WebSocket;
using BestHTTP;
using System.Collections.Generic;
using GSLibrary.Common.Data;
using GSLibrary.Common.Security;
using WebSocketSharp;
using SimpleJSON;
using WebSocket = BestHTTP.WebSocket.WebSocket;

namespace GSLibrary.Common.Connection
{
    /// <summary>
    /// This class will manage all connection between between client and game server
    /// this include connection process ti sent and receive connection parameter from gameserver
    /// is also including SocketClient and WebsocketManager to connect and receive , send message either
    /// socket or websocket
    /// </summary>
    public class GSWebSocketManager
    {

        /// <summary>
        /// Define the state of the connection
        /// </summary>
        protected enum States
        {
            /// <summary>
            /// The constructor leaves the machine here, and a failed version check returns here.
            /// </summary>
            Init=0,//Start
            CheckingVersion,
            ReadyLogin,
            Logining,
            Logined,
            ConnectingSocket,
            Verifying,
            ReadyToPlay,
            /// <summary>
            /// Reached only through Suspend from ReadyToPlay; from here ForceOut returns to
            /// ReadyLogin and StartReconnect begins a reconnect.
            /// </summary>
            ReadyReconnect,
            Reconnecting,            
        }

        /// <summary>
        /// Define the transition of the connection
        /// </summary>
        protected enum Transitions
        {
            /// <summary>
            /// A transition's effect depends on the current state, e.g. Success moves
            /// CheckingVersion to ReadyLogin but moves Verifying to ReadyToPlay.
            /// </summary>
            StartCheckVersion=0,
            StartLogin,
            ConnectSocket,            
            StartReconnect,
            Suspend,
            ForceOut,
            Success,
            Fail,
        }

        /// <summary>
        /// The machine stores states as ints, so the value is cast back to States for comparisons.
        /// </summary>
        protected States curState { get { return(States)fsm.GetCurrentState(); } }

        private const int READ_BUFFER_SIZE = 8142;

        /// <summary>
        /// the client is using to connect socket to get message from Game Server (Socket is the second step of login process)
        /// </summary>
        private TcpClient client;

        private byte[] readBuffer = new byte[READ_BUFFER_SIZE];
        private String res = String.Empty;

        public bool isLogin = false;

        /// <summary>
        /// Make sure the connection is connected
        /// </summary>
        private bool isConnect = false;

        /// <summary>
        /// Will change to true if the disconnect was requested by the client
        /// </summary>
        protected bool isUserRequestedDisconnect;

        /// <summary>
        /// Set by ReceiveNettyMsg and Disconnect before the socket is closed, and read by OnClosed
        /// and OnError to choose between a forced logout and a retry; OnClosed resets it to NONE so
        /// an old reason does not decide the next close.
        /// </summary>
        private GSConnectionErrorType previousConnectionError = GSConnectionErrorType.NONE;

        /// <summary>
        /// Filled by ConnectResponse; it is both the first frame sent on the WebSocket and the AES
        /// key for outgoing and incoming data, so it must be set before the socket opens.
        /// </summary>
        private string sessionToken = "";

        [Header("Properties")]
        public bool isDemo = true;

        private string remainderMessage = "";

        /// <summary>
        /// State to manage the connection is it Login or connected to world or room etc. 
        /// it will also make sure the current connection is ready for next step
        /// </summary>
        private FiniteStateMachine fsm;

        /// <summary>
        /// the websocket is using to connect Netty which netty is the Server that used to send and receive message
        /// from  the clinet only socket to make sure clien and server is connected.
        /// </summary>
        private WebSocket webSocket;

        /// <summary>
        /// Dataamanager is a layer class for client to communicate with connection to recieve connection result and
        /// </summary>
        private DataManager dataManager;

        private int count;


        /// <summary>
        /// InitFsm runs first so the machine is already in Init when dataManager is stored.
        /// </summary>
        public GSWebSocketManager(DataManager dataManager)
        {
            InitFsm();
            this.dataManager = dataManager;
        }

        /// <summary>
        /// since we decided to disable version check 
        /// this function will skip the state of Version Check and logine state is ready for login
        /// </summary>
        public void SkipVersionChangeState()
        {
            // Walks Init to CheckingVersion to ReadyLogin without any request, leaving the machine
            // where ConnectHttp's StartLogin is declared.
            fsm.ApplyTransition(Transitions.StartCheckVersion);
            fsm.ApplyTransition(Transitions.Success);
        }

        public void CleanUp()
        {
            // webSocket is assigned only in ConnectSocket, so this relies on a login having
            // reached that step.
            webSocket.Close();
        }

        public void ReconnectToGame(string url, string username, string password)
        {
            // StartReconnect is declared only from ReadyReconnect; ConnectResponse later checks
            // for Reconnecting to send failures to OnReconnectFail instead of OnLoginFailed.
            fsm.ApplyTransition(Transitions.StartReconnect);
            //Start reconnect to world server
            dataManager.OnReconnecting();
            // A null nickname keeps the placeholder body and adds no nickname flag to the query.
            ConnectHttp(url, username, password, null);
        }

        private void InitFsm()
        {
            fsm = new FiniteStateMachine();
            fsm.AddAllStates(typeof(States));
            // Each row reads from-state, to-state, trigger; Fail from Logining, ConnectingSocket,
            // Verifying or Reconnecting leads back to ReadyLogin, so a failed attempt can be
            // retried with ConnectHttp.
            fsm.AddStateTransition(States.Init, States.CheckingVersion, Transitions.StartCheckVersion);
            fsm.AddStateTransition(States.CheckingVersion, States.Init, Transitions.Fail);
            fsm.AddStateTransition(States.CheckingVersion, States.ReadyLogin, Transitions.Success);
            fsm.AddStateTransition(States.ReadyLogin, States.Logining, Transitions.StartLogin);
            fsm.AddStateTransition(States.Logining, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.Logining, States.Logined, Transitions.Success);
            fsm.AddStateTransition(States.Logined, States.ConnectingSocket, Transitions.ConnectSocket);
            fsm.AddStateTransition(States.ConnectingSocket, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.ConnectingSocket, States.Verifying, Transitions.Success);
            fsm.AddStateTransition(States.Verifying, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.Verifying, States.ReadyToPlay, Transitions.Success);
            // Suspend is the only declared way out of ReadyToPlay.
            fsm.AddStateTransition(States.ReadyToPlay, States.ReadyReconnect, Transitions.Suspend);
            fsm.AddStateTransition(States.ReadyReconnect, States.ReadyLogin, Transitions.ForceOut);
            fsm.AddStateTransition(States.ReadyReconnect, States.Reconnecting, Transitions.StartReconnect);
            fsm.AddStateTransition(States.Reconnecting, States.ReadyToPlay, Transitions.Success);
            fsm.AddStateTransition(States.Reconnecting, States.ReadyLogin, Transitions.Fail);

            fsm.SetCurrentState(States.Init);
            // OnStateChange is assigned after the initial state is set.
            fsm.onStateChange = OnStateChange;
        }

        /// <summary>
        /// The Fail transition is applied before DataManager is told, so from Logining the machine
        /// is already back in ReadyLogin when OnLoginFailed runs.
        /// </summary>
        private void LoginFail(GSConnectionErrorType errorType)
        {
            fsm.ApplyTransition(Transitions.Fail);
            dataManager.OnLoginFailed(errorType);
        }

        /// <summary>
        /// Handles server control strings: during Verifying or Reconnecting it fails that step and
        /// reports it, while in other states it only records the reason. For example FORCE_OUT
        /// while ReadyToPlay makes OnClosed apply Suspend, then ForceOut, then call
        /// OnDisconnect(FORCE_OUT).
        /// </summary>
        private void ReceiveNettyMsg(GSConnectionErrorType errorType)
        {
            Debug.LogWarning("Receive Netty Msg : " + errorType);

            if (curState == States.Verifying)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnVerifyFailed();
            }
            else if (curState == States.Reconnecting)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnReconnectFail();
            }

            // The reason must be stored before Close so the close handlers can read it.
            previousConnectionError = errorType;
            webSocket.Close();
        }


        private void OnStateChange(int fromState, int toState, int transition)
        {
        }

        /// <summary>
        /// Unity coroutine that must be started with StartCoroutine; the reachability check comes
        /// before any transition, so an offline device leaves the machine in Init.
        /// </summary>
        public IEnumerator CheckVersion(string url, Action onComplete = null)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                dataManager.OnCheckVersionFailed();
                yield break;
            }
            fsm.ApplyTransition(Transitions.StartCheckVersion);
            Debug.Log(curState + " " + url);
            string version = "";
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Content-Type", "Application/json");
            WWW www = new WWW(url, Encoding.UTF8.GetBytes("Test"), dict);
            // Suspends the coroutine until the POST finishes.
            yield return www;
           
            Debug.Log("www.text" + www.error + " : " + www.text);
            // Any request error applies Fail back to Init; otherwise the whole response text is
            // taken as the version and passed on.
            if (www.error != null)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnCheckVersionFailed();
            }
            else
            {
                version = www.text;
                fsm.ApplyTransition(Transitions.Success);
                dataManager.OnReceiveVersionData(version);
            }
        }

        /// <summary>
        /// this is the Async function to send login parameter to Netty which is messaging server
        /// like the receptionist that used to mange every user and redirect the user to the correct room
        /// with the id.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="nickname"></param>
        /// <param name="onComplete"></param>
        public void ConnectHttp(string url, string username, string password, string nickname, Action onComplete = null)
        {
            // Clears the user-disconnect flag so a previous manual Disconnect does not force a
            // logout on the next close.
            fsm.ApplyTransition(Transitions.StartLogin);
            isUserRequestedDisconnect = false;

            // Parameters are appended directly, so url must already end with "?" or "&", e.g.
            // ".../login?" becomes ".../login?username=bob&password=pw".
            url = url + "username=" + username.UrlEncode() + "&password=" + password.UrlEncode();
            byte[] bytes = Encoding.UTF8.GetBytes("Test");
            // With a nickname, the encoded nickname becomes the request body and only the flag
            // nickname=1 is added to the query.
            if (nickname != null)
            {
                nickname = nickname.UrlEncode();
                Debug.Log(nickname);
                bytes = Encoding.UTF8.GetBytes(nickname.ToCharArray());
                url += "&nickname=1";
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "Application/json");

            byte[] asciiBytes = Encoding.UTF8.GetBytes(url);
            url = Encoding.UTF8.GetString(asciiBytes);

            // Send is asynchronous and ConnectResponse is its callback, so this method returns
            // while the machine is still in Logining.
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post, ConnectResponse);
            request.RawData = bytes;
            request.AddHeader("Content-Type", "Application/json");
            request.Send();
        }

        /// <summary>
        /// Get the response from Netty which response the room in the world, we will close this web socket
        /// and connect to that world via socket
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        public void ConnectResponse(HTTPRequest request, HTTPResponse response)
        {
            // Any exception in this block, such as from reading a missing response or parsing the
            // body, is routed to the catch, which reports failure the same way as a non-OK reply.
            try
            {
                Debug.LogWarning("Login Response " + response.Message);
                // Only the status message "OK" counts as success; the failure goes to
                // OnReconnectFail when reconnecting, otherwise to OnLoginFailed.
                if (response.Message != "OK")
                {
                    if (curState == States.Reconnecting)
                    {
                        dataManager.OnReconnectFail();
                    }
                    else
                    {
                        dataManager.OnLoginFailed(GSConnectionErrorType.ERROR_LOGIN_LINK);
                    }

                    fsm.ApplyTransition(Transitions.Fail);
                    //Network is unstable please retry later
                }
                else
                {
                    // The body is first tried as a bare code with quotes removed, e.g. "\"-4\""
                    // becomes -4 and reports ERROR_SUSPENDED.
                    sessionToken = Encoding.UTF8.GetString(response.Data);

                    sessionToken = sessionToken.Replace("\"", "");
                    if (sessionToken == "-1")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_LOGIN_VERI);
                    }
                    else if (sessionToken == "-2")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_REQUIRE_NICKNAME);
                    }
                    else if (sessionToken == "-3")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_CREATE_NICKNAME);
                    }
                    else if (sessionToken == "-4")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_SUSPENDED);
                    }
                    else if (sessionToken == "-5")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_NO_PERMISSION);
                    }
                    else if (sessionToken == "-6")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_SPECIAL_FIRST_LOGIN);
                    }
                    else
                    {
                        Debug.Log("Response -> success and we passed the token to the next connect socket");
                        // Otherwise the body is parsed as a JSON array whose first element is the
                        // token, and that element is checked for the same codes, e.g. ["-2", ...]
                        // reports ERROR_REQUIRE_NICKNAME.
                        JSONArray dataArray = JSON.Parse(Encoding.UTF8.GetString(response.Data)).AsArray;

                        sessionToken = (string)dataArray[0];
                        if (sessionToken == "-1")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_LOGIN_VERI);
                        }
                        else if (sessionToken == "-2")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_REQUIRE_NICKNAME);
                        }
                        else if (sessionToken == "-3")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_CREATE_NICKNAME);
                        }
                        else if (sessionToken == "-4")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_SUSPENDED);
                        }
                        else if (sessionToken == "-5")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_NO_PERMISSION);
                        }
                        else if (sessionToken == "-6")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_SPECIAL_FIRST_LOGIN);
                        }
                        else
                        {
                            Debug.LogWarning(curState);

                            // Only a fresh login advances to Logined; while Reconnecting the state
                            // is left alone so OnOpen and ProcessIncomingMessage can finish the
                            // reconnect.
                            if (curState == States.Logining)
                            {
                                dataManager.LoginSuccess();
                                fsm.ApplyTransition(Transitions.Success);
                            }

                            string username = (string)dataArray[1];
                            int orser = dataArray[2].AsInt;
                            //Conpect to world via socket
                            ConnectSocket("203.0.113.10", 9090);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reports failure the same way as a non-OK reply, then applies Fail.
                Debug.LogError(e.Message + "  " + e.StackTrace);
                if (curState == States.Reconnecting)
                {
                    dataManager.OnReconnectFail();
                }
                else
                {
                    dataManager.OnLoginFailed(GSConnectionErrorType.ERROR_LOGIN_VERI);
                }
                fsm.ApplyTransition(Transitions.Fail);
            }

        }

        /// <summary>
        /// From Logined it moves to ConnectingSocket and reports it; while Reconnecting no
        /// transition is applied and a new socket is built the same way.
        /// </summary>
        private void ConnectSocket(string ip, int port)
        {
            if (curState == States.Logined)
            {
                fsm.ApplyTransition(Transitions.ConnectSocket);
                dataManager.OnConnectingSocket();
            }

            string landIp = "ws://" + ip + ":" + port + "/websocket";

            Debug.LogWarning(landIp);
            webSocket = new WebSocket(new Uri(landIp));
            webSocket.OnOpen += OnOpen;
            webSocket.OnMessage += OnMessageReceived;
            webSocket.OnClosed += OnClosed;
            // Handlers are attached before Open so no event from the new socket is missed.
            webSocket.OnError += OnError;
            // Start connecting to the server
            webSocket.Open();
        }

        /// <summary>
        /// Socket can listet the message since socket always open and server can communicate with
        /// at all the time.
        /// Once the socket is open the session token is sent to the server.
        /// </summary>
        /// <param name="ws"></param>
        private void OnOpen(WebSocket ws)
        {
            // Moves ConnectingSocket to Verifying; the token goes out unencrypted because SendData
            // encrypts only in ReadyToPlay, and the server's first regular reply completes
            // verification in ProcessIncomingMessage.
            Debug.Log("On Web Socket Connect " + curState);

            if (curState == States.ConnectingSocket)
            {
                fsm.ApplyTransition(Transitions.Success);
                dataManager.OnConnectSocketSuccess();
            }

            SendData(sessionToken);
        }

        private void OnMessageReceived(WebSocket ws, string message)
        {
            Debug.Log("<color=green>Reveive Data : </color>" + message);
            // Every frame goes through ProcessCommand, which checks control strings before
            // decrypting.
            ProcessCommand(message);
        }

        /// <summary>
        /// A close in ReadyToPlay first applies Suspend. In ReadyReconnect, DIS_SERVER, NONE,
        /// SESSION_EXPIRED, FORCE_OUT or a user request forces logout to ReadyLogin; any other
        /// reason, e.g. TIME_OUT, stays in ReadyReconnect and asks DataManager to retry, which can
        /// call ReconnectToGame.
        /// </summary>
        private void OnClosed(WebSocket ws, UInt16 code, string message)
        {
            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);
            }

            Debug.Log("<color=red>Disconnected : </color>" + previousConnectionError + " CurState : " + curState);
            if (curState == States.ReadyReconnect)
            {
                if (previousConnectionError == GSConnectionErrorType.DIS_SERVER || previousConnectionError == GSConnectionErrorType.NONE
                    || previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED || previousConnectionError == GSConnectionErrorType.FORCE_OUT
                    || isUserRequestedDisconnect)
                {
                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                }
                else
                {
                    dataManager.OnRetryLogin();
                }
            }
            // Cleared after every close so the next close starts from NONE.
            previousConnectionError = GSConnectionErrorType.NONE;

        }

        /// <summary>
        /// Fails whichever login step is in progress, then makes the same ReadyReconnect decision
        /// as OnClosed, so an error in ReadyToPlay leads to logout or retry without waiting for a
        /// close event.
        /// </summary>
        private void OnError(WebSocket ws, Exception ex)
        {
            Debug.LogError("Web Socket Error : " + ex.Message + " " + ex.StackTrace);


            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);
            }
            else if (curState == States.ConnectingSocket)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnConnectSocketFailed();
            }
            else if (curState == States.Verifying)
            {
                fsm.ApplyTransition(Transitions.Fail);
                // Fail has already moved the machine to ReadyLogin, so the close event that
                // follows matches neither branch in OnClosed.
                webSocket.Close();
                dataManager.OnVerifyFailed();
            }
            else if (curState == States.Reconnecting)
            {
                fsm.ApplyTransition(Transitions.Fail);
                webSocket.Close();
                dataManager.OnReconnectFail();
            }

            if (curState == States.ReadyReconnect)
            {
                if (previousConnectionError == GSConnectionErrorType.DIS_SERVER || previousConnectionError == GSConnectionErrorType.NONE
                    || previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED || previousConnectionError == GSConnectionErrorType.FORCE_OUT
                    || isUserRequestedDisconnect)
                {
                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                }
                else
                {
                    dataManager.OnRetryLogin();
                }
            }
        }




        /// <summary>
        /// Before ReadyToPlay data is sent as is; in ReadyToPlay it is AES-encrypted with the token
        /// as key, turned into a string and wrapped in square brackets. Exceptions are only logged,
        /// so callers get no failure signal.
        /// </summary>
        public void SendData(string data)
        {
            try
            {
                // The token itself is masked as *** in the log.
                Debug.Log("<color=orange>Send Data : " + curState + " </color>" + (data == sessionToken ? "***" : data));
                if (curState == States.ReadyToPlay)
                {
                    data = AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(data, sessionToken));
                    data = "[" + data + "]";
                }
                webSocket.Send(data);
            }
            catch (Exception Tex)
            {
                if (!string.IsNullOrEmpty(Tex.Message))
                {
                    Debug.LogError("Send Data Error : " + Tex.Message + " " + Tex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Two control strings are matched before decryption because they can arrive unencrypted;
        /// any other frame is decrypted with the token, and a frame that fails to decrypt or
        /// process is logged and dropped.
        /// </summary>
        private void ProcessCommand(string data)
        {
            if (data == "netty::0")
            {
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                return;
            }
            else if (data == "netty::-1")
            {
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                return;
            }
            try
            {

                string decrytedRawMessage = AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(data), sessionToken);
                ProcessIncomingMessage(decrytedRawMessage);

            }
            catch (Exception ex)
            {
                Debug.LogError("are we getting rubbish data ? : " + data);
                Debug.LogError("something happened:" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Control strings are checked again after decryption, including session-expired, force-out
        /// and time-out codes that are only matched here.
        /// </summary>
        private void ProcessIncomingMessage(string data)
        {
            Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");

            if (data == "netty::0")
            {
                Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                return;
            }
            else if (data == "netty::-1")
            {
                Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                return;
            }
            else if (data == "netty::-2")
            {
                ReceiveNettyMsg(GSConnectionErrorType.SESSION_EXPIRED);
                return;
            }
            else if (data == "netty::-3")
            {
                ReceiveNettyMsg(GSConnectionErrorType.FORCE_OUT);
                return;
            }
            else if (data == "netty::-4")
            {
                ReceiveNettyMsg(GSConnectionErrorType.TIME_OUT);
                return;
            }


            // One frame may hold several messages back to back; splitting removes the prefix, so
            // it is added back below. '{"actionId":1,...}{"actionId":2,...}' splits into "",
            // '1,...}' and '2,...}', and the empty first piece is skipped.
            string[] rawData = data.Split(new string[] { "{\"actionId\":" }, StringSplitOptions.None);
            foreach (string rd in rawData)
            {
                if (rd.Length > 0)
                {
                    if (rd == "netty::0")
                    {
                        Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                        ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                        return;
                    }
                    else if (rd == "netty::-1")
                    {
                        Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                        ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                        return;
                    }

                    // The first message that is not a control string completes Verifying or
                    // Reconnecting; later messages find ReadyToPlay and skip this step.
                    if (curState == States.Verifying)
                    {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnVerifySuccess();
                    }
                    else if (curState == States.Reconnecting)
                    {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnReconnectSuccess();
                    }

                    string response = "{\"actionId\":" + rd;
                    dataManager.OnReceiveConnectionMessage(response);
                }
            }
        }

        /// <summary>
        /// Acts only in ReadyToPlay, and applies Suspend before closing so OnClosed finds
        /// ReadyReconnect. With no type the close counts as user-requested and leads to a forced
        /// logout; a given type is stored as the reason, e.g. TIME_OUT makes OnClosed ask for a
        /// retry.
        /// </summary>
        public void Disconnect(GSConnectionErrorType type = GSConnectionErrorType.NONE)
        {
            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);
                if (type == GSConnectionErrorType.NONE)
                {
                    isUserRequestedDisconnect = true;
                }

                if (type != GSConnectionErrorType.NONE)
                {
                    previousConnectionError = type;
                }
                webSocket.Close();
            }
        }


    }
}
