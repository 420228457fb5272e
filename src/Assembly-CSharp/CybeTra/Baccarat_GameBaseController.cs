/*
 * Base for baccarat game-table MonoBehaviours that get server events through a shared
 * Baccarat_DataManager. Subclasses implement the abstract callbacks for table state, seating,
 * buy-ins, bets, rounds, results and connection loss or reconnection. The base ties each
 * instance's lifetime to the manager: Awake looks the manager up and registers, and OnDestroy
 * unregisters. A Baccarat_DataManager must be active in the scene when Awake runs. A subclass that
 * overrides Awake needs to call base.Awake so the field is set before OnDestroy uses it.
 */
using GSLibrary.Common.Connection;
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra
{
    public abstract class Baccarat_GameBaseController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Protected, so subclasses can use the same manager instance that registered them.
        /// </summary>
        protected Baccarat_DataManager dataManager;

        #region  BaseControllerFunction
        public abstract void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList);
        public abstract void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData);
        /// <summary>
        /// Unlike the lobby base's version, this one carries no bet history, currency code or
        /// player id string.
        /// </summary>
        public abstract void OnReceiveSystemConnected(long id, string username, double credit, string _avatarLink, string _personalMsg);
        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);
        public abstract void OnPlayerCreditUpdate(double credit);
        public abstract void OnReceiveTableInitData(Baccarat_GameTableData tableData);
        public abstract void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData);
        public abstract void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, int topWinSeat, float topWinRate, string topWinName, string topWinAvatar);
        public abstract void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue);
        public abstract void OnReceiveEndGame();
        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int type, int errorType);
        public abstract void OnReceiveTableSitError(string message);
        public abstract void OnReceivePlayerBuyIn(int id, int seatId, double buyin, double credit, int status);
        public abstract void OnReceiveSitError(int type);
        public abstract void OnReceivePlayerJoin(int id, string playerName);
        public abstract void OnReceivePlayerStatus(int id, int seatId, int type, int count);
        public abstract void OnReceivePlayerBet(int playerId, int seatId, int[] betList,int actionType,double credit, int[] totalBetList);
        public abstract void OnReceiveTableMessage(string message);
        public abstract void OnUpdateServerRespondTime(double range);
        public abstract void OnReceiveJoinTableReject(string errorMsg);
        public abstract void OnReceiveTableCloseEvent(int type, string message);
        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);
        public abstract void OnReceiveBetRound(int timeDuration, string roundName);
        public abstract void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_CardHistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer, int topSeatId);
        public abstract void OnReceiveMessage(string message);

        public abstract void OnReceivePlayerSitOut(int seatId);
        public abstract void OnReceiveForceOut();
        public abstract void OnVerifyFailed(string netty);
        public abstract void OnReconnectFail();
        public abstract void OnLoginFailed();
        public abstract void OnRequestReconnect();
        public abstract void OnReconnectSuccess();
        public abstract void OnConnectSocketFailed();
        public abstract void OnRecieveTableKick();

        #endregion

        /// <summary>
        /// FindObjectOfType returns null when no manager is active, and the Register call then
        /// throws a NullReferenceException.
        /// </summary>
        protected virtual void Awake()
        {
            dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.Register(this);
        }

        private void OnDestroy()
        {
            // Matches the Register call in Awake for the same instance.
            dataManager.Unregister(this);
        }
    }
}
