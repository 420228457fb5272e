/*
 * Runs the lobby cash-out flow: a confirmation prompt on the loading panel, one network request
 * through a connector that reports back to this component, and then a result panel. RequestCashOut
 * shows the prompt, and DoCashOut sends the request and records when it started. The requestSent
 * flag blocks repeat sends until a success or failure result has been shown. Both result paths
 * keep the loading panel up for at least minLoadingTime before showing the outcome, and the
 * callback given to SetCallBack runs only when the player confirms a successful result.
 */
using System;
using System.Collections;
using DrataVik.StarterPack;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using UnityEngine;
using Shell.Data;
using ValbeTia.Net.LobbyService;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class CashOutController : MonoBehaviour, IRequester, ILanguageManager
    {
        [SerializeField]
        private float minLoadingTime;
        [SerializeField]
        private LoadingPanel loadingPanel;
        [SerializeField]
        private ConfirmationPanel confirmationPanel;
        /// <summary>
        /// Created in Awake with this component as its requester, so its replies arrive in
        /// OnRequestSuccess and OnRequestFailed, which match them by the connector's Id.
        /// </summary>
        private CashOutConnector cashOutConnector;
        private AGameHelper gameHelper;
        /// <summary>
        /// Stays null until ChangeLanguage is called; the prompt and every result message read
        /// their strings from it.
        /// </summary>
        private LanguageData languageData;
        private Action onRequestSuccess;
        private bool requestSent;
        /// <summary>
        /// Realtime clock value taken when the request goes out; both reply handlers measure the
        /// minimum loading time from it.
        /// </summary>
        private float startRequestTime;

        private void Awake()
        {
            gameHelper = AGameHelper.FindGameHelper();
            cashOutConnector = new CashOutConnector();
            // The requester must be set before any Connect coroutine runs, or replies would have
            // nowhere to go.
            cashOutConnector.SetRequester(this);
            LanguageManager.Register(this);
        }

        public void SetCallBack(Action onRequestSuccess)
        {
            this.onRequestSuccess = onRequestSuccess;
        }

        public void RequestCashOut()
        {
            loadingPanel.ShowPanel();
            loadingPanel.ShowConfirmationPanel();
            loadingPanel.SetupConfirmationPanel(languageData.lobby_CashOutConfirmation, languageData.titleOkay, languageData.titleCancel);
        }

        public void DoCashOut()
        {
            // Ignores further presses while a request is in flight; the flag is cleared only after
            // a result panel has been shown.
            if (!requestSent)
            {
                loadingPanel.SetupPanel(languageData.lobby_CashOut_Loading);
                SendCashOutRequestToServer();
                requestSent = true;
                startRequestTime = Time.realtimeSinceStartup;
            }
        }

        public void CancelCashOut()
        {
            loadingPanel.HidePanel();
        }

        #region Request
        private void SendCashOutRequestToServer()
        {
            CashOutConnector.Request request = new CashOutConnector.Request();
            request.token = gameHelper.lobbyToken;
            request.opId = gameHelper.operatorId;
            // Sends the platform enum's underlying integer as text, so a value of 2 goes out as
            // "2".
            request.clientType = ((int)Configuration.Instance.ClientPlatform).ToString();
            cashOutConnector.SetParam(request);
            StartCoroutine(cashOutConnector.Connect());
        }

        #endregion
        #region Language
        public void ChangeLanguage(LanguageData languageData)
        {
            this.languageData = languageData;
        }
        #endregion
        #region Request handling
        public void OnRequestSuccess(string response, string connectorId)
        {
            // The status is parsed before the Id check, so a reply for another connector is still
            // parsed and then ignored.
            JSONNode jsonResponse = JSON.Parse(response);
            int status = jsonResponse["details"]["status"].AsInt;
            if (connectorId == cashOutConnector.Id)
            {
                // With minLoadingTime 1.5 and a reply after 0.4 seconds, the result is held back
                // another 1.1 seconds, so a quick reply does not make the loading panel flicker.
                float timeElapsed = Time.realtimeSinceStartup - startRequestTime;
                if (timeElapsed >= minLoadingTime)
                    ExecuteRequestSuccess(status, jsonResponse);
                else
                    StartCoroutine(RequestSuccessCoroutine(minLoadingTime - timeElapsed, status, jsonResponse));
            }
        }

        private IEnumerator RequestSuccessCoroutine(float delay, int status, JSONNode jsonResponse)
        {
            yield return new WaitForSeconds(delay);
            ExecuteRequestSuccess(status, jsonResponse);
        }

        private void ExecuteRequestSuccess(int status, JSONNode jsonResponse)
        {
            // The balance is read for every status but passed to the panel only on success; the
            // failure panel gets 0.
            double playerBalance = jsonResponse["player"]["balance"].AsDouble;
			double balanceInCoins = jsonResponse["player"]["balanceInCoins"].AsDouble;
            if (status == 200)
            {
                confirmationPanel.Setup(languageData.lobby_CashOut_Success, languageData.lobby_CashOut_Confirm, SuccessConfirmButtonClicked, playerBalance);
            }
            else
            {
                string description = (string)jsonResponse["details"]["description"];
                // A failure shows the localized failure text, the status and the server
                // description, for example "…: 500, description".
                confirmationPanel.Setup($"{languageData.lobby_CashOut_Failed} : {status}, {description}", languageData.lobby_CashOut_Confirm, FailedConfirmButtonClicked, 0);
            }
            confirmationPanel.ShowPanel();
            loadingPanel.HidePanel();
            // Clearing the flag is what lets DoCashOut send a new request.
            requestSent = false;
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            if (connectorId == cashOutConnector.Id)
            {
                // A code of -1 replaces the message with the localized timeout text, taken from
                // the current locale rather than the cached languageData.
                if (code == -1)
                {
                    message = string.Format(LanguageManager.CurrentLocaleData().titleWWWTimeOut);
                }
                float timeElapsed = Time.realtimeSinceStartup - startRequestTime;

                if (timeElapsed >= minLoadingTime)
                    ExecuteRequestFailed(code, message);
                else
                    StartCoroutine(RequestFailedCoroutine(minLoadingTime - timeElapsed, code, message));
            }
        }

        private IEnumerator RequestFailedCoroutine(float delay, int code, string message)
        {
            yield return new WaitForSeconds(delay);
            ExecuteRequestFailed(code, message);
        }

        private void ExecuteRequestFailed(int code, string message)
        {
            confirmationPanel.Setup($"{languageData.lobby_CashOut_Failed} : {code}, {message}",
                languageData.lobby_CashOut_Confirm, FailedConfirmButtonClicked, 0);
            confirmationPanel.ShowPanel();
            loadingPanel.HidePanel();
            // Same reset as on success, so the player can retry after a failure.
            requestSent = false;
        }

        #endregion
        private void SuccessConfirmButtonClicked()
        {
            // Only the successful result's confirm button reaches the callback, and nothing
            // happens when no callback was set.
            if (onRequestSuccess != null)
                onRequestSuccess();
        }

        private void FailedConfirmButtonClicked()
        {
            
        }
    }
}
