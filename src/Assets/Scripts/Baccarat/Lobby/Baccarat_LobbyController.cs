/*
 * Receives connection, table and credit callbacks from the lobby base controller and forwards the
 * ones with a lobby reaction to the main view, which makes every UI change. Requests go the other
 * way: the main view calls the two public request methods, which wrap the base class's
 * RequestJoinTable and RequestTableList. On start it asks the scene's music controller to play the
 * lobby track.
 */
using System.Collections.Generic;
using UnityEngine;
using GSLibrary.Common.Connection;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyController : Baccarat_LobbyBaseController
    {
        /// <summary>
        /// Assigned in the inspector; every forwarding handler dereferences it, so it must be set
        /// before any server callback arrives or that callback throws a null reference.
        /// </summary>
        public Baccarat_LobbyMainView mainView;

        public override void OnReceiveSystemConnected(long id, string username, double credit, List<Baccarat_BetHistoryData> betHistory, string avatarLink, string personalMsg, string countryCode, string playerId)
        {
            mainView.OnReceiveSystemConnected(id, username, credit, betHistory, avatarLink, personalMsg, countryCode, playerId);
        }

        public override void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            mainView.OnReceiveTableList(lobbyTableDataList);
        }

        public override void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            mainView.OnReceiveTableUpdate(lobbyTableData);
        }

        public override void OnReceiveJoinTableReject(string message)
        {
            
        }

        /// <summary>
        /// The join type is dropped, so the main view starts loading the game scene whatever its
        /// value.
        /// </summary>
        public override void OnReceiveJoinTableSuccess(int type)
        {
            mainView.OnReceiveJoinTableSuccess();
        }

        public override void OnReceiveLobbyMessage(string message)
        {
            
        }

        /// <summary>
        /// The error type and game state are passed on, but the main view shows the same generic
        /// error for every combination.
        /// </summary>
        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            mainView.OnConnectionClosed(type, gameState);
        }

        public override void OnPlayerCreditUpdate(double credit)
        {
            mainView.OnPlayerCreditUpdate(credit);
        }

        public override void OnUpdateServerRespondTime(double range)
        {

        }

        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate)
        {
            
        }

        public override void OnRequestReconnect()
        {
            mainView.OnReconnecting();
        }

        public override void OnReconnectSuccess()
        {
            mainView.OnReconnectSuccess();
        }

        public override void OnVerifyFailed(string netty)
        {
            mainView.OnVerifyFailed(netty);
        }

        /// <summary>
        /// A failed socket connect takes the reconnect-failure path, which closes the reconnect
        /// overlay and opens the error view.
        /// </summary>
        public override void OnConnectSocketFailed()
        {
            mainView.OnReconnectFailed();
        }

        /// <summary>
        /// Called by the main view after it has shown the scene-change loader; the value goes
        /// unchanged to RequestJoinTable.
        /// </summary>
        public void OnRequestJoinTable(int value)
        {
            RequestJoinTable(value);
        }

        public void OnRequestTableList()
        {
            RequestTableList();
        }

        float timer = 5;
        private void FixedUpdate()
        {
            timer -= Time.fixedDeltaTime;
            if (timer <= 0)
            {
                timer = 5;
            }
        }

        private void Start()
        {
            // FindObjectOfType returns null when no active music controller exists in the scene,
            // and the call on it then throws.
            FindObjectOfType<Baccarat_MusicController>().PlayLobby();
        }
    }
}
