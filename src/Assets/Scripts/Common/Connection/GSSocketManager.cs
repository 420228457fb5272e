/*
 * Runs a game client's server connection as a finite state machine: a version check over HTTP,
 * then a TCP socket connect, verification, play, and suspend or reconnect. Socket callbacks from
 * SocketClient arrive when ProcessEvent is pumped, and each one checks the current state before it
 * applies a transition and notifies DataManager. After connecting, the session token is both the
 * handshake payload and the AES key for outgoing and incoming traffic. Server control codes of the
 * form "netty::N" become connection error types. These are recorded in previousConnectionError and
 * read later by the disconnect handler to choose between forcing the user out and retrying login.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.Networking;
using System.Net.Sockets;
using Common.Fsm;
using System.Collections;
using GSLibrary.Common.Security;
using GSLibrary.Common.Data;

namespace GSLibrary.Common.Connection {
    public class GSSocketManager {

        private const int READ_BUFFER_SIZE = 8142;
        private TcpClient client;
        private byte[] readBuffer = new byte[READ_BUFFER_SIZE];
        private string res = string.Empty;
        /// <summary>
        /// Set by server control codes or by Disconnect, read once by OnDisconnect, then reset to
        /// NONE there.
        /// </summary>
        private GSConnectionErrorType previousConnectionError = GSConnectionErrorType.NONE;
        /// <summary>
        /// Set when Disconnect is called with NONE; reset only by the three-argument ConnectSocket.
        /// While true, a later disconnect in ReadyReconnect always forces the user out.
        /// </summary>
        protected bool isUserRequestedDisconnect;
        protected enum States {
            Init,
            CheckingVersion,
            ReadyLogin,
            Logining,
            Logined,
            ConnectingSocket,
            Verifying,
            ReadyToPlay,
            ReadyReconnect,
            Reconnecting
        }
        protected enum Transitions {
            StartCheckVersion,
            StartLogin,
            ConnectSocket,
            StartReconnect,
            Suspend,
            ForceOut,
            Success,
            Fail
        }
        private DataManager dataManager;

        private FiniteStateMachine fsm;

        [Header("Properties")]
        public bool isDemo = true;

        private SocketClient socketClient;
        /// <summary>
        /// Holds the raw token until OnConnect sends it, then only the part before the first "##".
        /// That part is the AES key for SendData and ProcessCommand. Empty means incoming data is
        /// not decrypted.
        /// </summary>
        private string sessionToken = "";


        protected States curState {
            get { return (States)fsm.GetCurrentState(); }
        }

        /// <summary>
        /// The FSM must exist before any socket callback can read curState, so InitFsm runs before
        /// the client is created and its delegates are registered.
        /// </summary>
        public GSSocketManager(DataManager dataManager) {
            this.dataManager = dataManager;
            InitFsm();
            socketClient = new SocketClient();
            socketClient.AddEventDelegate(SocketEvent.ON_CONNECT, new OnSocketEventDelegate(OnConnect));
            socketClient.AddEventDelegate(SocketEvent.ON_MESSAGE, new OnSocketEventDelegate(OnMessage));
            socketClient.AddEventDelegate(SocketEvent.ON_ERROR, new OnSocketEventDelegate(OnError));
            socketClient.AddEventDelegate(SocketEvent.ON_DISCONNECT, new OnSocketEventDelegate(OnDisconnect));
        }

        /// <summary>
        /// Moves Init to CheckingVersion to ReadyLogin without a network request; it assumes the
        /// machine is still in Init.
        /// </summary>
        public void SkipVersionChangeState() {
            fsm.ApplyTransition(Transitions.StartCheckVersion);
            fsm.ApplyTransition(Transitions.Success);
        }

        /// <summary>
        /// Callbacks such as OnConnect and OnMessage run inside this call, so it must be pumped
        /// regularly. Exceptions are logged and swallowed, so one bad event does not stop later
        /// polls.
        /// </summary>
        public void ProcessEvent() {
            try
            {
                socketClient.ProcessEvent();
            }
            catch (Exception e)
            {
                Debug.Log("Process Event Exception: " + e.Message + " " + e.StackTrace);
            }
        }

        public void CleanUp() {
            socketClient.CleanUp();
        }


        /// <summary>
        /// Sends the token on every connect, even when the state is not ConnectingSocket. Then it
        /// trims the token: "abc##xyz" is sent whole, and "abc" is kept as the key. A token without
        /// "##" is kept unchanged, because Split returns it as the only element.
        /// </summary>
        private void OnConnect(SocketBaseEvent evt) {
            Debug.Log("On Socket Connect " + curState.ToString());
            if(curState == States.ConnectingSocket) {
                fsm.ApplyTransition(Transitions.Success);
                dataManager.OnConnectSocketSuccess();
            }

            socketClient.Send(this.sessionToken);
            string[] param = this.sessionToken.Split(new string[] { "##" }, StringSplitOptions.None);
            this.sessionToken = param[0];
        }

        /// <summary>
        /// Messages that arrive outside Verifying, ReadyToPlay and Reconnecting are dropped without
        /// logging.
        /// </summary>
        private void OnMessage(SocketBaseEvent evt) {
            if(curState != States.Verifying && curState != States.ReadyToPlay && curState != States.Reconnecting) {
                return;
            }

            string message = (string)evt.Params["message"];
            ProcessCommand(message);
        }

        /// <summary>
        /// In each handled state Fail leads back to ReadyLogin. Errors in any other state are only
        /// logged.
        /// </summary>
        private void OnError(SocketBaseEvent evt) {
            Debug.LogError("\n\nSocket Error : " + (string)evt.Params["errorMessage"]);

            if(curState == States.ConnectingSocket) {
                fsm.ApplyTransition(Transitions.Fail);

                dataManager.OnConnectSocketFailed();
            } else if(curState == States.Verifying) {
                dataManager.OnVerifyFailed();
                fsm.ApplyTransition(Transitions.Fail);
            } else if(curState == States.Reconnecting) {
                fsm.ApplyTransition(Transitions.Fail);

                dataManager.OnReconnectFail();
            }
        }

        /// <summary>
        /// A drop during play first moves ReadyToPlay to ReadyReconnect, so the branch below is
        /// reached both from play and after an explicit Disconnect. DIS_SERVER, NONE,
        /// SESSION_EXPIRED, FORCE_OUT or a user request lead to ReadyLogin. Any other recorded
        /// error, such as ERROR_GS_DUP or TIME_OUT, stays in ReadyReconnect and asks DataManager to
        /// retry.
        /// </summary>
        private void OnDisconnect(SocketBaseEvent evt) {
            if(curState == States.ReadyToPlay) {
                fsm.ApplyTransition(Transitions.Suspend);
            }

            Debug.Log("<color=red>Disconnected : </color>" + this.previousConnectionError + " CurState : " + this.curState);
            if (this.curState == States.ReadyReconnect) {

                if (this.previousConnectionError == GSConnectionErrorType.DIS_SERVER || this.previousConnectionError == GSConnectionErrorType.NONE 
                    || this.previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED || this.previousConnectionError == GSConnectionErrorType.FORCE_OUT || this.isUserRequestedDisconnect) {

                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                } else {
                    dataManager.OnRetryLogin();
                }
            }
            this.previousConnectionError = GSConnectionErrorType.NONE;

        }

        /// <summary>
        /// Every failure path returns to ReadyLogin, except a failed version check, which returns
        /// to Init. ReadyReconnect is left only by ForceOut or StartReconnect.
        /// </summary>
        private void InitFsm() {
            fsm = new FiniteStateMachine();
            fsm.AddAllStates(typeof(States));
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

            fsm.AddStateTransition(States.ReadyToPlay, States.ReadyReconnect, Transitions.Suspend);
            fsm.AddStateTransition(States.ReadyReconnect, States.ReadyLogin, Transitions.ForceOut);
            fsm.AddStateTransition(States.ReadyReconnect, States.Reconnecting, Transitions.StartReconnect);

            fsm.AddStateTransition(States.Reconnecting, States.ReadyToPlay, Transitions.Success);
            fsm.AddStateTransition(States.Reconnecting, States.ReadyLogin, Transitions.Fail);

            fsm.SetCurrentState(States.Init);
            fsm.onStateChange = OnStateChange;
        }

        private void LoginFail(GSConnectionErrorType errorType) {
            fsm.ApplyTransition(Transitions.Fail);
            dataManager.OnLoginFailed(errorType);
        }

        /// <summary>
        /// The error is recorded and the socket cleaned up in every state. The state transition and
        /// the DataManager callbacks happen only in Verifying or Reconnecting.
        /// </summary>
        private void ReceiveNettyMsg(GSConnectionErrorType errorType, string gameType = "") {
            Debug.LogWarning("Receive Netty Msg ::: " + errorType);

            if(curState == States.Verifying) {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnVerifyFailed();

                // Drops the first 11 characters of the raw control message to get the game name. A
                // message exactly 11 characters long gives an empty name, and a shorter one gives
                // no OnGameLock call.
                if(errorType == GSConnectionErrorType.GAME_LOCK && gameType.Length >= 11) {
                    dataManager.OnGameLock(gameType.Substring(11));
                }

            } else if(curState == States.Reconnecting) {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnReconnectFail();
            }
            previousConnectionError = errorType;
            this.CleanUp();
        }

        private void OnStateChange(int fromState, int toState, int transition){
        }

        /// <summary>
        /// Coroutine: the caller must run it with StartCoroutine. Because a body is passed to WWW,
        /// the request is a POST with a fixed "Test" payload. The onComplete parameter is never
        /// invoked.
        /// </summary>
        public IEnumerator CheckVersion(string url,  Action onComplete = null) {
            // With no network it reports failure without leaving Init, so no Fail transition is
            // needed.
            if(Application.internetReachability == NetworkReachability.NotReachable){
                dataManager.OnCheckVersionFailed();
                yield break;
            }
            
            fsm.ApplyTransition(Transitions.StartCheckVersion);
            string returnString = "";

            Dictionary<String, String> dic = new Dictionary<String, String>();
            dic.Add("Content-Type", "Application/json");
            WWW www = new WWW(url, Encoding.UTF8.GetBytes("Test"), dic);

            yield return www;

            Debug.Log("www.text  " + www.error + " : " + www.text);
            if(www.error != null) {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnCheckVersionFailed();
                yield break;
            }

            returnString = www.text;

            //* Success
            fsm.ApplyTransition(Transitions.Success);
            dataManager.OnReceiveVersionData(returnString);
        }

        /// <summary>
        /// Resets the user-disconnect flag for the new session. From Init it jumps straight to
        /// Logined, skipping the version check and login, so the overload below can apply
        /// ConnectSocket.
        /// </summary>
        public void ConnectSocket(string ip, int port, string token) {
            this.sessionToken = token;
            this.isUserRequestedDisconnect = false;
            if(curState == States.Init) {
                //* Debugging
                fsm.SetCurrentState(States.Logined);
            }
            Debug.Log("Connect Socket Success");
            ConnectSocket(ip, port);
        }

        /// <summary>
        /// Ignored unless in ReadyReconnect. StartReconnect enters Reconnecting only briefly: the
        /// state is forced to Logined and then moved to ConnectingSocket. From there the connection
        /// follows the first-connect path through Verifying, and success reports OnVerifySuccess.
        /// </summary>
        public void ReconnectSocket(string ip, int port, string token) {

            if(curState == States.ReadyReconnect) {
                fsm.ApplyTransition(Transitions.StartReconnect);
                dataManager.OnReconnecting();
                this.sessionToken = token;
                fsm.SetCurrentState(States.Logined);
                Debug.Log("Connect Socket");
                ConnectSocket(ip, port);
            }
        }

        /// <summary>
        /// The socket connect is attempted in any state, but the FSM advances only from Logined.
        /// </summary>
        public void ConnectSocket(string ip, int port) {
            if(curState == States.Logined) {
                fsm.ApplyTransition(Transitions.ConnectSocket);
                dataManager.OnConnectingSocket();
            }
            Debug.Log("Connect To Socket: " + ip + " port: " + port);
            socketClient.ConnectSocket(ip, port);
        }

        /// <summary>
        /// Outside ReadyToPlay the data is dropped without a message. Inside it, the payload is
        /// AES-encrypted with the trimmed session token, converted to a string by AESEncryption,
        /// and wrapped in square brackets.
        /// </summary>
        public void SendData(string data) {
            if(curState == States.ReadyToPlay) {
                //* get token encrypted 
                data = AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(data, this.sessionToken));
                data = "[" + data + "]";
            }
            if(curState == States.ReadyToPlay) {
                socketClient.Send(data);
            }
        }

        /// <summary>
        /// "netty::0" and "netty::-1" are recognized in plain text before decryption. Everything
        /// else is treated as ciphertext, and a decryption or parsing exception is logged and the
        /// message discarded.
        /// </summary>
        private void ProcessCommand(string data) {
            if (data == "netty::0") {
                this.ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, "");
                return;
            } else if (data == "netty::-1") {
                this.ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI, "");
                return;
            }

            try {
                if (this.sessionToken != string.Empty) {
                    //* to decrypt
                    string decryptedData = AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(data), this.sessionToken);

                    this.ProcessIncomingMessage(decryptedData);

                }

            } catch (Exception e) {
                Debug.LogError("are we getting rubbish data ? : " + data);
                Debug.LogError("something happened:" + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Handles decrypted text. Here "netty::0" only records ERROR_GS_DUP without leaving the
        /// current state, and "netty::-1" maps to ERROR_GS_DUP, not to ERROR_GS_VERI as in
        /// ProcessCommand. "netty::-5" is matched by prefix so that a game name can follow it.
        /// </summary>
        private void ProcessIncomingMessage(string data) {
            if(data== "netty::0") { 
                Debug.Log("Entering Process Incoming with data: "+ data + ":: time: ");
                this.previousConnectionError = GSConnectionErrorType.ERROR_GS_DUP;
                return;
            }else if(data== "netty::-1") {
                Debug.Log("Entering Process Incoming with data: "+ data + ":: time: ");
                this.ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, "");
                return;
            } else if(data == "netty::-2") {
                this.ReceiveNettyMsg(GSConnectionErrorType.SESSION_EXPIRED, "");
                return;
            } else if(data == "netty::-3") {
                this.ReceiveNettyMsg(GSConnectionErrorType.FORCE_OUT, "");
                return;
            } else if(data == "netty::-4") {
                this.ReceiveNettyMsg(GSConnectionErrorType.TIME_OUT, "");
                return;
            } else if(data.StartsWith("netty::-5")) {
                Debug.Log("This is netty 5 message : "+ data);
                this.ReceiveNettyMsg(GSConnectionErrorType.GAME_LOCK, data);
                return;
            }

            //* Normal case 
            string[] datas = data.Split(new string[]{"{\"actionId\":"}, StringSplitOptions.None);
            foreach (string eachData in datas) {
                if (eachData.Length > 0) {
                    if (eachData == "netty::0") {
                        Debug.Log("Entering Process Incoming with data: "+ data + ":: time: ");
                        this.ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, "");
                        return;
                    }else if (eachData == "netty::-1") {
                        Debug.Log("Entering Process Incoming with data: "+ data + ":: time: ");
                        this.ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI, "");
                        return;
                    }

                    // The first real message received while Verifying or Reconnecting counts as
                    // success and moves to ReadyToPlay. Later pieces find the state already
                    // advanced.
                    if (curState == States.Verifying) {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnVerifySuccess();
                    } else if (curState == States.Reconnecting) {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnReconnectSuccess();
                    }

                    string restoredData = "{\"actionId\":" + eachData;
                    dataManager.OnReceiveConnectionMessage(restoredData);
                }
            }
        }

        /// <summary>
        /// Works only from ReadyToPlay or Verifying. It suspends the machine, closes the socket and
        /// clears the token, so any late ciphertext is no longer decrypted. A non-NONE type is
        /// stored for OnDisconnect to act on.
        /// </summary>
        public void Disconnect(GSConnectionErrorType type = GSConnectionErrorType.NONE) {
            if(curState != States.ReadyToPlay && curState != States.Verifying) {
                return;
            }
            fsm.ApplyTransition(Transitions.Suspend);

            this.CleanUp();

            if (type == GSConnectionErrorType.NONE) {
                this.isUserRequestedDisconnect = true;
            }

            if(type != GSConnectionErrorType.NONE) {
                this.previousConnectionError = type;
            }

            this.sessionToken = string.Empty;
        }
    }
}
