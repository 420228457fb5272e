/*
 * Owns the lobby screen's subviews and turns controller callbacks into UI changes: player info and
 * bet history on connect, the table list, balance updates, and the error and reconnect overlays.
 * On wake it shows the loading view until the first table list arrives, or requests the list at
 * once when the data manager already reports a connection. Joining a table shows a scene-change
 * loader and sends the request through the controller. On success it loads the game scene
 * asynchronously and holds activation until the loader has been hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using CybeTra.Game;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyMainView : MonoBehaviour
    {
        //prefab
        [SerializeField] LoadingView loadingView;
        [SerializeField] Baccarat_LobbyTopView topView;
        [SerializeField] Baccarat_LobbyTableListView tableListView;
        [SerializeField] Baccarat_LobbyController lobbyController;
        [SerializeField] Baccarat_LobbyErrorView errorView;
        [SerializeField] Baccarat_LobbyReconnectView reconnectView;
        [SerializeField] Baccarat_LobbyBetHistoryView betHistoryView;


        private void Awake()
        {
            // When no connection exists yet, the connect callbacks are expected to deliver the
            // list. When already connected, nothing else would send it, so it is requested
            // explicitly.
            if (!FindObjectOfType<Baccarat_DataManager>().isConnected)
            {
                loadingView.Show();
            }
            else
            {
                lobbyController.OnRequestTableList();
            }
        }

        public void OnReceiveSystemConnected(long id, string username, double credit, List<Baccarat_BetHistoryData> betHistory, string avatarLink, string personalMsg, string countryCode, string playerId)
        {
            topView.InsertInfo(id, username, credit, avatarLink, personalMsg, countryCode, playerId);
            betHistoryView.InitData(betHistory);
        }

        public void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            tableListView.InitTableList(lobbyTableDataList);
            // The loading view shown in Awake is hidden only here, after the list has been built.
            loadingView.Hide();
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            tableListView.OnReceiveTableUpdate(lobbyTableData);
        }

        public void OnReceiveJoinTableSuccess()
        {
            StartCoroutine(LoadScene());
        }

        IEnumerator LoadScene()
        {
            yield return null;
            AsyncOperation ao;
            ao = SceneManager.LoadSceneAsync("SM_TB_Baccarat_Game");
            // With activation disallowed, Unity stops reported progress at 0.9 and does not switch
            // scenes until the flag is set back to true.
            ao.allowSceneActivation = false;
            while (!ao.isDone)
            {
                float progress = Mathf.Clamp01(ao.progress / 0.9f);
                // At 0.9 the loader is hidden, one second passes, and activation is allowed.
                // isDone becomes true only after activation, which ends the loop on a later frame.
                if (ao.progress >= 0.9f)
                {
                    loadingView.HideChangeScene();
                    yield return new WaitForSeconds(1f);
                    ao.allowSceneActivation = true;
                }
                yield return null;
            }
        }

        public void OnRequestJoinTable(int value)
        {
            loadingView.ShowChangeScene();
            lobbyController.OnRequestJoinTable(value);
        }

        public void OnPlayerCreditUpdate(double credit)
        {
            topView.UpdateBalance(credit);
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            // Every close reason shows the error view with an empty message.
            errorView.Show(string.Empty);
        }

        public void OnReconnecting()
        {
            reconnectView.Show();
        }

        public void OnReconnectFailed()
        {
            reconnectView.Hide();
            errorView.Show(string.Empty);
        }

        public void OnReconnectSuccess()
        {
            reconnectView.Hide();
        }

        public void OnVerifyFailed(string netty)
        {
            // Verification failure is the only case that shows a specific message: the string
            // received from the controller.
            errorView.Show(netty);
        }
    }
}
