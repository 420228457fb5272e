/*
 * Base for baccarat lobby MonoBehaviours. Subclasses implement callbacks for table lists, table
 * updates, join results, lobby messages, credit and connection events. They call the protected
 * helpers to send logout, join and table-list requests through the Baccarat_DataManager found in
 * Awake. Registration is public, so a lobby can detach with UnregisterListener or Unregister while
 * still alive and attach again with RegisterListener; OnDestroy unregisters too.
 */
using GSLibrary.Common.Connection;
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra
{
    public abstract class Baccarat_LobbyBaseController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Private, so subclasses reach the manager only through the request helpers here.
        /// </summary>
        private Baccarat_DataManager dataManager;

        #region BaseControllerFunction
        public abstract void OnReceiveSystemConnected(long id, string username, double credit, List<Baccarat_BetHistoryData> betHistory, string avatarLink, string personalMsg, string currencyCode, string playerId);
        public abstract void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList);
        public abstract void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData);
        public abstract void OnReceiveJoinTableReject(string message);
        public abstract void OnReceiveJoinTableSuccess(int type);
        public abstract void OnReceiveLobbyMessage(string message);
        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);
        public abstract void OnPlayerCreditUpdate(double credit);
        public abstract void OnUpdateServerRespondTime(double range);
        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);
        public abstract void OnRequestReconnect();
        public abstract void OnReconnectSuccess();
        public abstract void OnVerifyFailed(string netty);
        public abstract void OnConnectSocketFailed();
        #endregion

        protected virtual void Awake()
        {
            dataManager = FindObjectOfType<Baccarat_DataManager>();
            RegisterListener();
        }

        /// <summary>
        /// Needs the manager found in Awake; with none in the scene this call throws, as do
        /// UnregisterListener, RequestLogout and RequestJoinTable.
        /// </summary>
        public void RegisterListener()
        {
            dataManager.Register(this);
        }

        public void UnregisterListener()
        {
            dataManager.Unregister(this);
        }

        public void RequestLogout()
        {
            dataManager.OnRequestLogout();
        }

        protected void RequestJoinTable(int tableId)
        {
            dataManager.OnRequestJoinTable(tableId);
        }

        /// <summary>
        /// Does nothing when no manager was found, instead of throwing.
        /// </summary>
        protected void RequestTableList()
        {
            if (dataManager != null)
            {
                dataManager.OnRequestTableList();
            }
        }

        private void OnDestroy()
        {
            if (dataManager != null)
            {
                dataManager.Unregister(this);
            }
        }

        /// <summary>
        /// Same as UnregisterListener but skips the call when no manager was found.
        /// </summary>
        public void Unregister()
        {
            if (dataManager != null)
            {
                dataManager.Unregister(this);
            }
        }
    }
}
