/*
 * Connects the arcade game to a socket server and turns the server's JSON messages into calls on
 * the game controller. InitGame opens the socket, and the base DataManager then reports each stage
 * through the overridden callbacks. These callbacks log the stage, switch ping-pong on or off, and
 * pass failures to the game implementation as error code 9204. Incoming messages are split by "id"
 * into system and game messages, and each group is then dispatched by "actionId". The game
 * implementation and the controller are only looked up in Start, so handlers that use them depend
 * on that lookup having found them.
 */
using SimpleJSON;
using System;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using Fenrivia.Slot;
using System.Collections.Generic;
using UnityEngine;
using Fenrivia.Arcade;


namespace Fenrivia.Arcade
{
    public class ArcadeDataManager : DataManager, IDataConnect
    {
		private List<IConnector> connectorList = new List<IConnector>();
		private int _id = -1;
		public bool loginSuccess;
		private string _username;
		private double _credit;
		private string _dateTime;
        public string token;

        private ArcadeGameController controller;

        private FunckyMonkeyArcadeImpl gameImpl;

        /// <summary>
        /// When environment is 2, the given ip is swapped for a fixed host. The port argument is
        /// always overwritten with 9929 before connecting, so the value the caller passes has no
        /// effect.
        /// </summary>
        public void InitGame(string ip, int port, string token,int environment)
        {
            if (environment == 2)
                ip = "game-server.example";

            url = ip;

            port = 9929;
            this.socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            this.socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Stops ping-pong, closes the socket as a user-initiated disconnect, then destroys this
        /// GameObject. The manager cannot be reused after this call.
        /// </summary>
        public void CleanUp()
        {
            this.DisablePingPong(true);
            this.socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            UnityEngine.Object.Destroy(this.gameObject);

        }

        /// <summary>
        /// gameImpl is only searched for if nothing has set it yet, and it is handed this manager
        /// through InitGame. controller is looked up on every Start and stays null if the scene has
        /// no ArcadeGameController.
        /// </summary>
        private void Start()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<FunckyMonkeyArcadeImpl>();

                if (gameImpl != null)
                    gameImpl.InitGame(this);
            }

            controller = FindObjectOfType<ArcadeGameController>();
        }

        public override void OnCheckVersionFailed()
        {

        }

        public override void Register(IConnector connector)
        {
            UnityEngine.Debug.Log(connector);
        }

        public override void Unregister(IConnector connector)
        {
        }

        public override void OnSuspend()
        {

        }

        protected override bool isLoginScene()
        {
            return false;
        }

        /// <summary>
        /// Always reports code 9204, whatever typeId is.
        /// </summary>
        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            gameImpl.OnError(9204, "Login Failed.");
        }

        public override void OnConnectingSocket()
        {
            UnityEngine.Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            // Ping-pong is paused while reconnecting and restarted in OnReconnectSuccess.
            this.DisablePingPong(false);
            UnityEngine.Debug.Log("<color=cyan>On Reconnecting</color>");

        }

        public override void OnVerifying()
        {
            UnityEngine.Debug.Log("<color=cyan>On Verifying</color>");
        }

        public override void OnConnectSocketFailed()
        {
            UnityEngine.Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            gameImpl.OnError(9204, "Login Failed.");
            this.loginSuccess = false;
        }

        public override void OnVerifyFailed()
        {
            UnityEngine.Debug.Log("<color=cyan>On Verify Fail</color>");
            this.loginSuccess = false;
        }

        public override void LoginSuccess()
        {
            UnityEngine.Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnConnectSocketSuccess()
        {
            UnityEngine.Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        public override void OnVerifySuccess()
        {
            // Ping-pong starts only once the connection has been verified.
            this.EnabledPingPong();
            UnityEngine.Debug.Log("<color=cyan>On Verify Success</color>");
        }


        public override void OnReconnectFail()
        {
            UnityEngine.Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// The game implementation is told about the error and the disconnect before CleanUp
        /// destroys this object, so these steps must stay ahead of it.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            this.DisablePingPong(false);
            UnityEngine.Debug.Log("<color=cyan>On Disconnect</color>");
            loginSuccess = false;
            this.gameImpl.OnError(9204, "Disconnect From Server.");

            this.gameImpl.Disconnect();
            this.CleanUp();
        }

        public override void OnReconnectSuccess()
        {
            this.EnabledPingPong();
            UnityEngine.Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

		

		/// <summary>
		/// An "id" of "0" goes to the system handler and "2" goes to the game handler. Any other id
		/// is dropped. For example, {"id":"0","actionId":"3",...} is routed on to
		/// OnReceivePlayerUpdate.
		/// </summary>
		public override void OnReceiveIncomingMessage(string data, bool restore = false)
		{
            JSONNode jsonNode = JSON.Parse(data);
            string messageId = (string)jsonNode["id"];

            if (messageId == "0")
            {
                this.ProcessSystemIncomingMessage(jsonNode);
                return;
            }
            else if (messageId == "2")
            {
                this.ProcessGameIncomingMessage(jsonNode);
            }
		}

        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                this.OnReceiveSystemConnected(jsonResult);
                return;
            }
            else if (actionId == "2")
            {
                this.OnReceiveSystemPong(jsonResult);
                return;
            }
            else if (actionId == "3")
            {
                this.OnReceivePlayerUpdate(jsonResult);
                return;
            }
            else
            {
                // Action "4" and unknown actions both end here without being handled.
                if (!(actionId == "4"))
                    return;
                return;
            }
        }

        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
        }

        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            Debug.Log("OnReceivePlayerUpdate : " + jsonResult);
            double amount = jsonResult["eventData"][1].AsDouble;

            // eventData[1] is passed as the amount (double) and eventData[0] as an int.
            controller.OnReceivePlayerUpdate(jsonResult["eventData"][1].AsDouble, jsonResult["eventData"][0].AsInt);
        }

		/// <summary>
		/// Expected eventData layout: [0] id, [1] username, [2] credit, [3] dateTime.
		/// </summary>
		private void OnReceiveSystemConnected(JSONNode jsonResult)
		{
            _credit = jsonResult["eventData"][2].AsDouble;
            this._dateTime = (string)jsonResult["eventData"][3];
            this._username = (string)jsonResult["eventData"][1];
            this._id = jsonResult["eventData"][0].AsInt;
		}

        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];
            // Reads eventData[0][0] before dispatching, so every game message is expected to carry
            // a nested first element.
            string tableId = (string)jsonResult["eventData"][0][0];

            if (actionId == "1")
            {
                // The start and win handlers receive only eventData, while the change-mode handler
                // receives the whole message.
                this.OnReceiveStartGameData(jsonResult["eventData"]);
            }
            else if (actionId == "2")
            {
                this.OnReceiveChangeMode(jsonResult);
            }
            else if (actionId == "6")
            {
            }
            else if (actionId == "9")
            {
                this.OnReceiveWinGameData(jsonResult["eventData"]);
            }
        }

        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveChangeMode : " + jsonResult);
        }

        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            Debug.Log("onReceiveStartGameData : " + jsonResult.ToString());
            ArcadeBetModel model = new ArcadeBetModel();
            model.Init(jsonResult);

            controller.OnReceiveStartGameData(model);
        }
        private void OnReceiveWinGameData(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveWinGameData : " + jsonResult.ToString());
            ArcadeBetModel model = new ArcadeBetModel();
            model.InitWinning(jsonResult);

           
            controller.OnReceiveWinGameData(model);

        }
        /// <summary>
        /// Sends a game message (id "2", action "6") with the bet amounts as a bracketed list, e.g.
        /// {10,20} becomes "[10,20]". The remaining arguments are fixed.
        /// </summary>
        public void OnRequestBetResult(int[] amount)
        {
            Debug.Log("OnRequestBetResult");
            this.SendSocketRequestData("2", "6", this.ConvertIntArrayToString(amount), "[0]", "[\"0\"]", false);
        }

        /// <summary>
        /// Builds "[a,b,...]" by adding each value with a trailing comma, then removing the last
        /// comma. For {5,7}: "[" becomes "[5,", then "[5,7,", then "[5,7", then "[5,7]". A null or
        /// empty array returns "" rather than "[]".
        /// </summary>
        private string ConvertIntArrayToString(int[] values)
        {
            string str = "";
            if (values != null && values.Length != 0)
            {
                str += "[";
                foreach (int i in values)
                {
                    str = str + i + ",";
                }
                str = str.Substring(0, str.Length - 1);
                str += "]";
            }
            return str;
        }

        public override void OnRequestReconnect()
        {
            // Reconnection is handed to the game implementation, which is asked for a new token.
            gameImpl.RequestNewToken();
        }

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
        {

        }

        public void OnGeneralError(FenriviaErrorCode errCode, string msg)
        {
            // The error enum is cast to its integer value, which becomes the code passed to
            // OnError.
            this.gameImpl.OnError((int)errCode, msg);
        }
    }
}
