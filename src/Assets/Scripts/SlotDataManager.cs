/*
 * Connects a slot game's socket session to its scene objects. It opens or reopens the connection
 * through the inherited socketManager and handles each connection lifecycle callback by logging
 * it, toggling ping-pong and reporting failures to GameImpl as numbered errors. Incoming JSON text
 * is parsed and routed by its id and actionId fields, either into typed spin data or as raw nodes
 * to the BaseController found in Start. Every outgoing spin, free spin, bonus and gamble request
 * goes through SendSocketRequestData with the codes "2" and "6" plus bracketed integer lists. The
 * message handlers call through the controller and gameImpl references that Start fills in.
 */
using System;
using System.Collections.Generic;
using GSLibrary.Common.Data;
using GSLibrary.Common.Connection;

using UnityEngine;
using SimpleJSON;

namespace Fenrivia.Slot
{
    /// <summary>
    /// Registered connectors are kept in connectorList, and one that is a BaseController is also
    /// held in baseController. The message handlers use the separate controller field, which Start
    /// looks up in the scene.
    /// </summary>
    public class SlotDataManager : DataManager, IDataConnect
    {
        List<IConnector>   connectorList = new List<IConnector>();

        BaseController  controller;
        public bool loginSuccess;

        String          _username = "";
        /// <summary>
        /// These are filled from a system connected message: eventData[0] is the id, [1] the
        /// username, [2] the credit and [3] the date time. _id stays -1 until that message arrives.
        /// </summary>
        double          _credit;
        String          _dateTime;
        public String   token;
        int _id = -1;

        GameImpl gameImpl;

        public bool isLocal;
        BaseController baseController;


        /// <summary>
        /// Environment 2 replaces the given ip with a fixed host. The ip is stored in url before
        /// the inherited socketManager connects with the token.
        /// </summary>
        public void InitGame(string ip, int port, string token, int environment)
        {
            if (environment == 2)
            {
                ip = "slot.gameserver.example";
            }

            url = ip;
            port = 8989;
            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// The steps run in order: ping-pong stops, the socket closes as a user-initiated
        /// disconnect, and then this GameObject is destroyed.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            socketManager.Disconnect(GSLibrary.Common.Connection.GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// gameImpl is looked up only when it is not already set, and InitGame receives this
        /// manager so GameImpl has a reference back to it. With isLocal set, the socket connects at
        /// once to a fixed local endpoint instead of waiting for InitGame.
        /// </summary>
        void Start()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();

                if (gameImpl != null)
                    gameImpl.InitGame(this);
            }

            controller = FindObjectOfType<BaseController>();

            if (isLocal)
            {
                socketManager.ConnectSocket("172.18.9.15", 8989, "YOUR_LOCAL_TOKEN");
            }
        }

        public override void OnCheckVersionFailed()
        {
            
        }


        public override void Register(IConnector connector)
        {
            Debug.Log(connector);
            if (connector is BaseController)
            {
                baseController = (BaseController)connector;
            }

            connectorList.Add(connector);
        }


        /// <summary>
        /// A connector that is not in the list returns early and leaves baseController untouched.
        /// Only a listed BaseController clears that reference.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
            else
            {
                return;
            }

            if (connector is BaseController)
            {
                baseController = null;
            }
        }


        public override void OnSuspend()
        {
        }




        protected override bool isLoginScene()
        {
            return false;
        }

        /// <summary>
        /// A login failure reports 9299. A socket connect failure reports 9204, the same code as a
        /// disconnect that is not a session expiry.
        /// </summary>
        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            gameImpl.OnError(9299, "Login Failed.");
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// Ping-pong stops while reconnecting and on disconnect. It restarts on verify success or
        /// reconnect success.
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

        /// <summary>
        /// FenriviaGameId maps the game type string to an id, which is reported as error 9200
        /// inside angle brackets.
        /// </summary>
        public override void OnGameLock(string gameType)
        {
            FenriviaGameId agimpl = new FenriviaGameId();

            gameImpl.OnError(9200, "Player is required to complete unfinished progress in Game : <" + agimpl.GetGameId(gameType) + ">");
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
        /// A session expiry reports 9201 and any other reason reports 9204. GameImpl is then told
        /// to disconnect before CleanUp destroys this object.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Disconnect</color>");
            loginSuccess = false;

            if (typeId == GSConnectionErrorType.SESSION_EXPIRED)
            {
                gameImpl.OnError(9201, "Session Expired.");
            }
            else
            {
                gameImpl.OnError(9204, "Disconnect From Server.");
            }

            gameImpl.Disconnect();
            CleanUp();
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// Messages whose id is neither "0" nor "2" are dropped without notice. For example,
        /// {"id":"0","actionId":"3",...} reaches the player update handler.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode jsonResult = JSON.Parse(data);
            string id = jsonResult["id"];

            if (id == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (id == "2")
            {
                ProcessGameIncomingMessage(jsonResult);
            }
        }


        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            // Only actionId "1", "2" and "3" are handled. The pong handler is empty, so a pong has
            // no effect here.
            string actionId = jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
        }

        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
        }


        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            // eventData[1] is read as a double and passed first, and eventData[0] is read as an
            // int and passed second.
            controller.OnReceivePlayerUpdate(jsonResult["eventData"][1].AsDouble, jsonResult["eventData"][0].AsInt);
        }

        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"][2].AsDouble;
            _dateTime = jsonResult["eventData"][3];
            _username = jsonResult["eventData"][1];
            _id = jsonResult["eventData"][0].AsInt;

            controller.OnReceiveSystemConnected(_username, _credit);
        }

        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            // gameActionId is read from eventData[0][0] for every game message, but it is checked
            // only when actionId is "9". There, "1" means spin result, "2" free info and "4" bonus
            // info, and any other value falls through.
            string gameActionId = jsonResult["eventData"][0][0];

            if (actionId == "1")
            {
                OnReceiveStartGameData(jsonResult["eventData"]);
            }
            else if (actionId == "2")
            {
                // Unlike the other handlers, this one receives the whole message and extracts
                // eventData itself.
                OnReceiveChangeMode(jsonResult);
            }
            else if (actionId == "9")
            {
                if (gameActionId == "1")
                {
                    OnReceiveSpinResult(jsonResult["eventData"]);
                }
                else if (gameActionId == "2")
                {
                    OnReceiveFreeInfo(jsonResult["eventData"]);
                }
                else if (gameActionId == "4")
                {
                    OnReceiveBonusInfo(jsonResult["eventData"]);
                }
            }
        }


        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveChangeMode : " + jsonResult);

            controller.OnReceiveChangeMode(jsonResult["eventData"]);
        }


        /// <summary>
        /// Receives only the eventData node and parses it into SlotSpinStartData before handing it
        /// to the controller.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            Debug.Log("onReceiveStartGameData : " + jsonResult.ToString());

            SlotSpinStartData spindata = new SlotSpinStartData();
            spindata.Init(jsonResult);

            controller.OnReceiveStartGameData(spindata);
        }

        private void OnReceiveFreeInfo(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveFreeInfo : " + jsonResult.ToString());
            controller.OnReceiveFreeSpinInfo(jsonResult);

        }

        private void OnReceiveBonusInfo(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveBonusInfo : " + jsonResult.ToString());
            controller.OnReceiveBonusInfo(jsonResult);

        }

        private void OnReceiveSpinResult(JSONNode jsonResult)
        {
            SlotSpinData spindata = new SlotSpinData();
            spindata.Init(jsonResult);
            controller.OnReceiveResponse(spindata);
        }

        public float startTimer;

        /// <summary>
        /// Stores the request moment in startTimer. With lineNumber 20, betValue 5 and multiplier
        /// 1, the arguments are "[0]", "[20,5,1]" and "[5]".
        /// </summary>
        public void OnRequestSpinResult(int lineNumber, int betValue, int multiplier)
        {
            startTimer = Time.time;


            SendSocketRequestData
                ("2", "6", ConvertIntArrayToString(new int[] { 0 }), ConvertIntArrayToString(new int[] { lineNumber, betValue, multiplier }), ConvertIntArrayToString(new int[] { betValue }), false);

        }

        /// <summary>
        /// Appends each value followed by a comma, then cuts the last character before closing the
        /// bracket, so {20,5,1} becomes "[20,5,1]". Null or empty input returns "" rather than
        /// "[]", because cutting the last character would otherwise remove the opening bracket.
        /// </summary>
        private string ConvertIntArrayToString(int[] values)
        {
            string json = "";

            if (values == null)
                return json;

            if (values.Length == 0)
                return json;

            json += "[";

            foreach (int no in values)
            {
                json += no + ",";
            }

            json = json.Substring(0, json.Length - 1);

            json += "]";

            return json;
        }

        /// <summary>
        /// Passes raw int arrays, with {1} as the first, to a different SendSocketRequestData
        /// overload.
        /// </summary>
        public void OnRequestFreeSpinResult(int lineNumber, int betValue, int multiplier)
        {
            Debug.Log("OnRequestFreeSpinResult");
            SendSocketRequestData
            ("2", "6", new int[] { 1 }, new int[] { lineNumber, betValue, multiplier });
        }

        public void OnRequestFreeInfo()
        {
            // The literal "[0]" is the same string ConvertIntArrayToString gives for {0}.
            SendSocketRequestData
           ("2", "6", "[0]", null, null, false);
        }

        public void OnRequestFreeInfo(int number)
        {
            SendSocketRequestData
           ("2", "6", ConvertIntArrayToString(new int[] { number }), null, null, false);
        }

        /// <summary>
        /// For the same number, this sends exactly the same message as OnRequestFreeInfo(int).
        /// </summary>
        public void OnRequestBonusInfo(int number)
        {
            SendSocketRequestData
           ("2", "6", ConvertIntArrayToString(new int[] { number }), null, null, false);
        }


        /// <summary>
        /// The three gamble requests differ in the first argument. RequestForGamble sends "[2]",
        /// RequestGambleResult sends "[0]" with the number in the second argument, and
        /// RequestCollectGambleReward sends "[1]".
        /// </summary>
        public void RequestForGamble()
        {
            SendSocketRequestData
               ("2", "6", "[2]", null, null, false);
        }

        public void RequestGambleResult(int number)
        {
            SendSocketRequestData
               ("2", "6", "[0]", ConvertIntArrayToString(new int[] { number }), null, false);
        }


        public void RequestCollectGambleReward()
        {
            SendSocketRequestData
               ("2", "6", "[1]", null, null, false);
        }

        public override void OnRequestReconnect()
        {
        }


        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
        {
        }

      
        /// <summary>
        /// Casting the enum to its integer value sends these errors down the same numeric OnError
        /// path as the fixed codes above.
        /// </summary>
        public void OnGeneralError(FenriviaErrorCode errCode, string msg)
        {
            gameImpl.OnError((int)errCode, msg);
        }
    }
}
