using DrataVik.StarterPack.Net;
using Shell.Data;
using UnityEngine;
using ValbeTia.Lobby.Model;
using ValbeTia.Net;

namespace DrataVik.Net
{
    /// <summary>
    /// Slot connection management.
    /// </summary>
    public class OneSlotConnectionManager: IRequester
    {
        private MonoBehaviour mono;

        private string serverUrl;
        private string protocolVersion;
        private string sessionId;
        private string gameId;

        private FakeOpLoginConnector fakeOpLoginConnector;
        private SlotServerInfoConnector serverInfoConnector;
        private SlotLoginConnector loginConnector;
        private SlotSpinConnector spinConnector;


        private ISubsriber subscriber;

        

        /// <summary>
        /// Init with connection parameter, this class also need mono to start coroutine.
        /// </summary>
        /// <param name="mono">Mono.</param>
        /// <param name="serverUrl">Server URL.</param>
        /// <param name="protocolVersion">Protocol version.</param>
        /// <param name="sessionId">Session identifier.</param>
        /// <param name="gameId">Game identifier.</param>
        public OneSlotConnectionManager(MonoBehaviour mono, string serverUrl, string protocolVersion, string sessionId, string gameId)
        {
            this.mono = mono;
            this.serverUrl = serverUrl;
            this.protocolVersion = protocolVersion;
            this.sessionId = sessionId;
            this.gameId = gameId;
            Init();
        }

        /// <summary>
        /// init connector in this class.
        /// </summary>
        private void Init()
        {
            BaseConnector.AllowConnectionLog = false;
            BaseConnector.GameServiceUrl = serverUrl;
            /***** invoking webservice *****/
            fakeOpLoginConnector = new FakeOpLoginConnector();
            fakeOpLoginConnector.SetRequester(this);
            serverInfoConnector = new SlotServerInfoConnector();
            serverInfoConnector.SetRequester(this);
            loginConnector = new SlotLoginConnector();
            loginConnector.SetRequester(this);
            spinConnector = new SlotSpinConnector();
            spinConnector.SetRequester(this);
        }


        /// <summary>
        /// Calling server info connector
        /// </summary>
        public void DoServerInfo()
        {
            mono.StartCoroutine(serverInfoConnector.Connect());
        }

        /// <summary>
        /// Calling login connector
        /// </summary>
        public void DoLogin()
        {
            SlotLoginConnector.LoginRequest param = new SlotLoginConnector.LoginRequest();
            param.ProtocolVersion = protocolVersion;
            param.SlotId = gameId;
            param.Client = (int)Configuration.Instance.ClientPlatform;
            param.SessionId = sessionId;

            loginConnector.SetParam(param);
            mono.StartCoroutine(loginConnector.Connect());
        }

        /// <summary>
        /// Calling jackpot status while opening the lobby maybe useful.
        /// </summary>
        public void DoJackpotStatus()
        {
        }

        /// <summary>
        /// Calling spin connector
        /// </summary>
        /// <param name="betValue">Bet value.</param>
        /// <param name="lineBet">Line bet.</param>
        /// <param name="totalLines">Total lines.</param>
        public void DoSpin(int betValue, int lineBet, int totalLines)
        {
            SlotSpinConnector.SpinRequest param = new SlotSpinConnector.SpinRequest();
            param.ProtocolVersion = protocolVersion;
            param.SessionId = sessionId;
            param.Client = (int)Configuration.Instance.ClientPlatform; 
            param.SlotId = int.Parse(gameId);
            param.BetValue = betValue;
            param.LineBet = lineBet;
            param.TotalLines = totalLines;

            spinConnector.SetParam(param);
            mono.StartCoroutine(spinConnector.Connect());
        }

        /// <summary>
        /// Sets the subscriber.
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        public void SetSubscriber(ISubsriber subscriber)
        {
            this.subscriber = subscriber;
        }

        /// <summary>
        /// Updates the session identifier.
        /// </summary>
        /// <param name="sId">S identifier.</param>
        private void UpdateSessionId(string sId)
        {
            if (!string.IsNullOrEmpty(sId) && sId != "-1")
            {
                sessionId = sId;
            }   
        }

        

        /// <summary>
        /// Ons the request success.
        /// </summary>
        /// <param name="response">Response.</param>
        /// <param name="connectorId">Connector identifier.</param>
        public void OnRequestSuccess(string response, string connectorId)
        {
            /*********************************
             ***** Send player info to Op ****
             ********************************/

            if (connectorId == loginConnector.Id)
            {
                string sId = loginConnector.Resolve(response).SessionId;
                string username = loginConnector.Resolve(response).Username;
                double balance = loginConnector.Resolve(response).TotalCoins;
                // Update sessionId for game use
                UpdateSessionId(sId);

                if (subscriber != null)
                {
                    subscriber.OnLoginSuccess(username, balance, response);
                }
            }
            else
            {
                Debug.Log("unknown request:" + connectorId);
            }

        }

        /// <summary>
        /// Ons the request failed.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="message">Message.</param>
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            if (subscriber != null)
            {
                subscriber.OnFailed(code, message, connectorId);
            }
        }

        #region ISubsriber
        /// <summary>
        /// Callback interface for the class that handles the connection responses.
        /// </summary>
        public interface ISubsriber
        {
            void OnLoginSuccess(string username, double balance, string response);

            void OnJackpotStatusReceived(JackpotData jackpotData, System.Collections.Generic.List<DrataVik.Slot.JackpotWinnerData> grandWinnerList, System.Collections.Generic.List<DrataVik.Slot.JackpotWinnerData> majorWinnerList, System.Collections.Generic.List<DrataVik.Slot.JackpotWinnerData> minorWinnerList, System.Collections.Generic.List<DrataVik.Slot.JackpotWinnerData> miniWinnerList);
            void OnFailed(int code, string message, string connectorId);
        }
        #endregion
    }
}
