/*
 * Connects the horse racing game to its socket server and turns server traffic into calls on the
 * game controller and the Slot.GameImpl wrapper. Connection lifecycle callbacks from the
 * DataManager base mostly log, switch ping-pong on or off, or report errors to GameImpl. Each
 * incoming message is parsed as JSON and routed first by "id" ("0" for system, "2" for game) and
 * then by "actionId". System messages fill the player fields and forward balances, and game
 * messages become HorseRacingArcadeBetModel instances. Start must run before messages or error
 * callbacks arrive, because the handlers use gameImpl and controller directly.
 */
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class HorseRacingDataManager : DataManager, IDataConnect
    {
        /// <summary>
        /// Cleared on socket-connect failure, verify failure and disconnect; nothing in this class
        /// sets it to true.
        /// </summary>
        public bool loginSuccess;
        private List<IConnector> connectorList = new List<IConnector>();
        private string _username;
        private double _credit;
        private string _dateTime;
        /// <summary>
        /// Stays -1 until a system "connected" message supplies the player id.
        /// </summary>
        private int _id = -1;
        public string token;
        private HorseRacingGameController controller;
        private Slot.GameImpl gameImpl;

        /// <summary>
        /// The ip argument is replaced by a host chosen from environment (2 or any other value),
        /// and port is overwritten with a fixed value before connecting; only token passes through
        /// unchanged. The chosen host is also stored in the inherited url field.
        /// </summary>
        public void InitGame(string ip, int port, string token, int environment)
        {
            Debug.LogError("init jor");
            if (environment == 2) //staging
                ip = "horse-server.example";
            else //uat
                ip = "horse-server.example";

            url = ip;
            port = 9929;
            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Ping-pong is stopped before the socket disconnects, so no ping is sent on a closing
        /// connection. The disconnect is tagged as user-initiated, and the GameObject is destroyed
        /// last, so this manager is gone after the call.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(gameObject);
        }

        #region delegate method

        /// <summary>
        /// GameImpl is looked up only if none is assigned yet and then receives this manager
        /// through InitGame. The controller is always looked up, and every message handler below
        /// needs it.
        /// </summary>
        private void Start()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<Slot.GameImpl>();
                if (gameImpl != null) gameImpl.InitGame(this);
            }

            controller = FindObjectOfType<HorseRacingGameController>();
        }

        public override void OnCheckVersionFailed()
        {
        }

        public override void Register(IConnector connector)
        {
            Debug.Log(connector);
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
        /// Reports "Login Failed." to GameImpl with code 9204, the same code used for
        /// socket-connect failure and disconnect.
        /// </summary>
        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            gameImpl.OnError(9204, "Login Failed.");
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// Ping-pong stays off while reconnecting and is turned back on in OnReconnectSuccess, as
        /// it is in OnVerifySuccess.
        /// </summary>
        public override void OnReconnecting()
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Reconnecting</color>");
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");
        }

        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            gameImpl.OnError(9204, "Login Failed.");
            loginSuccess = false;
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
            loginSuccess = false;
        }

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        public override void OnVerifySuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// GameImpl is given the error and told to disconnect before CleanUp closes the socket and
        /// destroys this object, so nothing may call into this manager after this returns.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Disconnect</color>");
            loginSuccess = false;
            gameImpl.OnError(9204, "Disconnect From Server.");
            gameImpl.Disconnect();
            CleanUp();
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// For example, {"id":"2","actionId":"9","eventData":[...]} goes to
        /// ProcessGameIncomingMessage and then to OnReceiveWinGameData. Messages with any other id
        /// are logged and ignored.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            Debug.Log("OnReceiveIncomingMessage::" + data);
            var jsonResult = JSON.Parse(data);

            var serviceName = (string) jsonResult["id"];

            switch (serviceName)
            {
                case "0":
                    ProcessSystemIncomingMessage(jsonResult);
                    break;
                case "2":
                    ProcessGameIncomingMessage(jsonResult);
                    break;
            }
        }

        /// <summary>
        /// actionId "1" stores the connected player, "2" (pong) does nothing, and "3" updates the
        /// balance. "4" and any other value are ignored.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string) jsonResult["actionId"];
            switch (actionId)
            {
                case "1":
                    OnReceiveSystemConnected(jsonResult);
                    break;
                case "2":
                    OnReceiveSystemPong(jsonResult);
                    break;
                case "3":
                    OnReceivePlayerUpdate(jsonResult);
                    break;
                case "4":
                    break;
            }
        }

        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
        }

        /// <summary>
        /// eventData[1] is read as the balance (double) and eventData[0] as an int. They reach the
        /// controller in that order: balance first.
        /// </summary>
        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            Debug.Log("OnReceivePlayerUpdate : " + jsonResult);
            var playerBalance = jsonResult["eventData"][1].AsDouble;


            controller.OnReceivePlayerUpdate(jsonResult["eventData"][1].AsDouble, jsonResult["eventData"][0].AsInt);
        }


        /// <summary>
        /// eventData is read as [id, username, credit, dateTime]. For example, [7,"p1",25.5,"..."]
        /// sets _id 7, _username "p1" and _credit 25.5. Only the username and credit go on to the
        /// controller.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"][2].AsDouble;
            _dateTime = jsonResult["eventData"][3];
            _username = jsonResult["eventData"][1];
            _id = jsonResult["eventData"][0].AsInt;

            controller.OnReceiveSystemConnected(_username, _credit);
        }

        /// <summary>
        /// eventData[0][0] is read for every game message before the switch. actionId "1" and "9"
        /// pass only the eventData array, not the whole message, to the model builders. "2" is only
        /// logged, and "6" and unknown ids are ignored.
        /// </summary>
        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string) jsonResult["actionId"];
            var status = (string) jsonResult["eventData"][0][0];
            switch (actionId)
            {
                case "1":
                    OnReceiveStartGameData(jsonResult["eventData"]);
                    break;
                case "2":
                    OnReceiveChangeMode(jsonResult);
                    break;
                case "6":
                    break;
                case "9":
                    OnReceiveWinGameData(jsonResult["eventData"]);
                    break;
            }
        }

        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveChangeMode : " + jsonResult);
        }

        /// <summary>
        /// The start-of-round model is filled by Init from eventData and handed to the controller.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            Debug.Log("onReceiveStartGameData : " + jsonResult.ToString());
            var model = new HorseRacingArcadeBetModel();
            model.Init(jsonResult);
            controller.OnReceiveStartGameData(model);
        }

        /// <summary>
        /// InitWinning is used instead of Init, so the same model type carries the race result.
        /// </summary>
        private void OnReceiveWinGameData(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveWinGameData : " + jsonResult.ToString());
            var model = new HorseRacingArcadeBetModel();
            model.InitWinning(jsonResult);
            controller.OnReceiveWinGameData(model);
        }

        #endregion

        /// <summary>
        /// Sends the bet as service "2", action "6", with fixed trailing arguments. For example,
        /// {10,0,5} is sent as "[10,0,5]".
        /// </summary>
        public void OnRequestBetResult(int[] amount)
        {
            SendSocketRequestData("2", "6", ConvertIntArrayToString(amount), "[0]", "[\"0\"]", false);
        }

        /// <summary>
        /// Builds "[a,b,...]" by appending each value with a comma and then cutting the final
        /// comma. For example, {3,4} gives "[3,4,", which becomes "[3,4]". A null or empty array
        /// returns "", not "[]".
        /// </summary>
        private string ConvertIntArrayToString(int[] values)
        {
            var str = "";
            if (values != null && values.Length > 0)
            {
                str += "[";
                foreach (var i in values) str += i + ",";

                str = str.Substring(0, str.Length - 1);
                str += "]";
            }

            return str;
        }

        /// <summary>
        /// The new token is requested through GameImpl; this class does not reconnect by itself.
        /// </summary>
        public override void OnRequestReconnect()
        {
            gameImpl.RequestNewToken();
        }

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom,
            string mainTo, string downloadLink)
        {
        }

        /// <summary>
        /// The enum is cast to its int value so it reaches GameImpl through the same OnError path
        /// as the 9204 errors.
        /// </summary>
        public void OnGeneralError(Slot.FenriviaErrorCode errCode, string msg)
        {
            gameImpl.OnError((int) errCode, msg);
        }
    }
}
