/*
 * Connects a bot client to the slot server over a socket, tracks connection state through the
 * DataManager lifecycle callbacks, and passes parsed game messages to a SlotAutoBot found in the
 * scene. InitGame or ConnectSocket opens the socket through socketManager. The connect, verify and
 * reconnect callbacks log progress, switch ping-pong on or off and clear loginSuccess on failure.
 * Incoming text is parsed as JSON and routed by "id", then "actionId", and for game action "9" by
 * the first element of eventData. The OnRequest and Gamble methods build bracketed integer lists
 * and send them through SendSocketRequestData.
 */
using System.Collections.Generic;
using GSLibrary.Common;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Slot
{
    public class SlotDataBotManager : DataManager, IDataConnect
    {
        BaseController controller;

        /// <summary>
        /// Cleared by the connect-socket failure, verify failure and disconnect callbacks.
        /// </summary>
        public bool loginSuccess = false;

        string _username;
        double _credit;
        string _dateTime;

        List<IConnector> connectorList = new List<IConnector>();
        public string token;
        GameImpl gameImpl;
        SlotAutoBot bot;

        int _id = -1;
        public bool isLocal;
        BaseController baseController;

        #region IDataConnect implementation
        /// <summary>
        /// Environment 2 replaces the caller's ip with a fixed host, which is also stored in url.
        /// The port parameter is reassigned to 8989, so the connection always uses 8989 whatever
        /// value is passed.
        /// </summary>
        public void InitGame(string ip, int port, string token, int environment)
        {
            if (environment == 2)
            {
                ip = "slot.game-host.example";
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
        /// Ping-pong is stopped first, then the socket is closed as a user-initiated disconnect.
        /// The GameObject is destroyed only after both steps.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Takes the first SlotAutoBot in the scene. If none exists, bot stays null and every
        /// handler below skips the bot call.
        /// </summary>
        void Start()
        {
            bot = FindObjectOfType<SlotAutoBot>();
        }

        public float startTimer;
        #endregion



        #region Common Socket Function
        public override void OnCheckVersionFailed()
        {
        }

        /// <summary>
        /// Chooses one of two fixed endpoints by isLocal. Both use port 8989, and the caller
        /// supplies only the token.
        /// </summary>
        public void ConnectSocket(string token)
        {
            if(!isLocal)
            {
                socketManager.ConnectSocket("203.0.113.81", 8989, token);
            }
            else
            {
                socketManager.ConnectSocket("172.18.9.32", 8989, token);
            }
        }

        public override void Register(IConnector connector)
        {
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

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// Passes false here and in OnDisconnect, while CleanUp passes true.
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
            loginSuccess = false;
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
            loginSuccess = false;
        }

        public override void OnGameLock(string gameType)
        {
        }

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        /// <summary>
        /// Ping-pong starts only once the session is verified, or in OnReconnectSuccess after a
        /// reconnect.
        /// </summary>
        public override void OnVerifySuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Disconnect</color>");
            loginSuccess = false;

        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// Only "id" values "0" and "2" are handled, and any other id is dropped. For example,
        /// {"id":"2","actionId":"9",...} goes to ProcessGameIncomingMessage.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode jsonResult = JSONClass.Parse(data);

            string jsonEventID = (string)jsonResult["id"];

            if (jsonEventID == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (jsonEventID == "2")
            {
                ProcessGameIncomingMessage(jsonResult);
            }
        }

        /// <summary>
        /// Action ids "1", "2" and "3" each reach a handler, but all three handlers are empty, so
        /// system messages change nothing in this class.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string jsonActionID = (string)jsonResult["actionId"];

            if (jsonActionID == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (jsonActionID == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (jsonActionID == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
        }

        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
        }

        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
        }

        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
        }

        #endregion

        #region Slot Socket Function
        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            string jsonActionID = (string)jsonResult["actionId"];
            // The sub-action is read from eventData[0][0] for every game message, but it is used
            // only when actionId is "9".
            string jsonEventAction = (string)jsonResult["eventData"][0][0];

            // For example, actionId "9" with eventData [["1",...]] goes to OnReceiveSpinResult,
            // and "4" in the same slot goes to OnReceiveBonusInfo.
            if (jsonActionID == "1")
            {
                OnReceiveStartGameData(jsonResult["eventData"]);
            }
            else if (jsonActionID == "2")
            {
                OnReceiveChangeMode(jsonResult);
            }
            else if (jsonActionID == "9")
            {
                if(jsonEventAction == "1")
                {
                    OnReceiveSpinResult(jsonResult["eventData"]);
                }
                else if(jsonEventAction == "2")
                {
                    OnReceiveFreeInfo(jsonResult["eventData"]);
                }
                else if(jsonEventAction == "4")
                {
                    OnReceiveBonusInfo(jsonResult["eventData"]);
                }
            }
        }

        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
            if(bot != null)
            {
                bot.ChangeMode();
            }
        }

        /// <summary>
        /// The eventData array is parsed into SlotSpinStartData, and only the player name is passed
        /// to the bot as the login confirmation.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            SlotSpinStartData data = new SlotSpinStartData();
            data.Init(jsonResult);
            if(bot != null)
            {
                bot.SuccessLogin(data.playerData.playerName); 
            }

        }

        private void OnReceiveFreeInfo(JSONNode jsonResult)
        {

        }

        private void OnReceiveBonusInfo(JSONNode jsonResult)
        {

        }

        /// <summary>
        /// The parsed spin result is handed whole to the bot through OnReceiveResponse.
        /// </summary>
        private void OnReceiveSpinResult(JSONNode jsonResult)
        {
            SlotSpinData data = new SlotSpinData();
            data.Init(jsonResult);
            if(bot != null)
            {
                bot.OnReceiveResponse(data);
            }
        }

        /// <summary>
        /// Sends three lists: a fixed [0], then line, bet and multiplier, then the bet alone. For
        /// example, 20, 5 and 1 give "[0]", "[20,5,1]" and "[5]".
        /// </summary>
        public void OnRequestSpinResult(int lineNumber, int betValue, int multiplier)
        {
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[] { 0}), ConvertIntArrayToString(new int[] { lineNumber, betValue, multiplier}), ConvertIntArrayToString(new int[] { betValue}), false);
        }

        /// <summary>
        /// Joins values with commas and wraps them in brackets. Each value is appended with a
        /// trailing comma, and Substring removes the last one, so {3,10} becomes "[3,10]". A null
        /// or empty array returns "" without brackets.
        /// </summary>
        private string ConvertIntArrayToString(int[] values)
        {
            string jsonParams = "";
            if (values != null && values.Length > 0)
            {
                jsonParams += "[";
                for (int i = 0; i < values.Length; i++)
                {
                    jsonParams += values[i] + ",";
                }
                jsonParams = jsonParams.Substring(0, jsonParams.Length - 1);
                jsonParams += "]";
            }

            return jsonParams;
        }

        

        public void OnRequestFreeSpinResult(int lineNumber, int betValue, int multiplier)
        {
            Debug.Log("OnRequestFreeSpinResult");
            // Uses the SendSocketRequestData overload that takes int arrays directly, with [1] as
            // the first list and no third list or final flag.
            SendSocketRequestData("2", "6", new int[] { 1 }, new int[] { lineNumber, betValue, multiplier});
        }

        public void OnRequestFreeInfo()
        {
            // The literal "[0]" matches what ConvertIntArrayToString produces for {0}.
            SendSocketRequestData("2", "6", "[0]", null, null, false);
        }

        public void OnRequestFreeInfo(int number)
        {
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[] { number }), null, null, false);
        }

        public void OnRequestBonusInfo(int number)
        {
            // The payload is the same as OnRequestFreeInfo(int): a single-number list and no other
            // data.
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[] { number }), null, null, false);
        }

        /// <summary>
        /// The three gamble requests differ only in their first list: [2] to start, [0] with the
        /// chosen number, and [1] to collect.
        /// </summary>
        public void RequestForGamble()
        {
            SendSocketRequestData("2", "6", "[2]", null, null, false);
        }

        public void RequestGambleResult(int number)
        {
            SendSocketRequestData("2", "6", "[0]", ConvertIntArrayToString(new int[] { number}), null, false);
        }

        public void RequestCollectGambleReward()
        {
            SendSocketRequestData("2", "6", "[1]", null, null, false);
        }
        #endregion
        #region unused
        /// <summary>
        /// These overrides exist to satisfy the base class and interface and do nothing.
        /// </summary>
        public override void OnRequestReconnect() { }
        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink) { }

        public void OnGeneralError(FenriviaErrorCode errCode, string msg) { }
        #endregion
    }
}
