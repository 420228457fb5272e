/*
 * Forwards network and table events from the base controller to a single landscape view,
 * Landscape_GameMainView. Most handlers pass their arguments straight through, a few change their
 * shape, and the rest have empty bodies, so those events have no effect here. The only request it
 * starts itself is a table switch, which goes through the scene's Baccarat_DataManager.
 */
using CybeTra.Game;
using CybeTra.Lobby;
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_GameController : Baccarat_GameBaseController
    {
        /// <summary>
        /// Every forwarding handler dereferences this, so it must be assigned before any event
        /// arrives.
        /// </summary>
        public Landscape_GameMainView landscapeMainView;

        public override void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            landscapeMainView.OnReceiveTableList(lobbyTableDataList);
        }

        public override void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            landscapeMainView.OnReceiveTableUpdate(lobbyTableData);
        }

        public override void OnReceiveSystemConnected(long id, string username, double credit, string avatarLink, string personalMsg)
        {
            landscapeMainView.OnReceiveSystemConnected(id, username, credit, avatarLink, personalMsg);
        }

        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            landscapeMainView.OnConnectionClosed(type, gameState);
        }

        public override void OnPlayerCreditUpdate(double credit)
        {
            landscapeMainView.OnPlayerCreditUpdate(credit);
        }

        public override void OnReceiveTableInitData(Baccarat_GameTableData tableData)
        {
            landscapeMainView.OnReceiveTableInitData(tableData);
        }

        public override void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
        {
            landscapeMainView.OnReceiveTablePlayerSit(playerData);
        }

        /// <summary>
        /// Argument order differs from the view's method: topWinName moves ahead of topWinSeat.
        /// Keep this in step if either signature changes.
        /// </summary>
        public override void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, int topWinSeat, float topWinRate, string topWinName, string topWinAvatar)
        {
            landscapeMainView.OnReceiveTableReset(playerDataList, topWinName, topWinSeat, topWinRate, topWinAvatar);
        }

        

        public override void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
        {
            landscapeMainView.OnReceiveNewGame(changeCard, remainingCard, roundName,cutCardValue,shuffleValue);
        }

        public override void OnReceiveEndGame()
        {
            landscapeMainView.OnReceiveEndGame();
        }

        /// <summary>
        /// Empty handlers from here down drop the event; code that needs it must add a body.
        /// </summary>
        public override void OnReceiveTablePlayerLeave(int playerId, int seatId, int type, int errorType)
        {
            
        }

        public override void OnReceiveTableSitError(string message)
        {
            
        }

        public override void OnReceivePlayerBuyIn(int id, int seatId, double buyin, double credit, int status)
        {
            
        }

        public override void OnReceiveSitError(int type)
        {
            
        }

        public override void OnReceivePlayerJoin(int id, string playerName)
        {
            
        }

        public override void OnReceivePlayerStatus(int id, int seatId, int type, int count)
        {
            
        }

        public override void OnReceivePlayerBet(int playerId, int seatId, int[] betList, int actionType, double credit, int[] totalBetList)
        {
            landscapeMainView.OnReceivePlayerBet(playerId, seatId, betList, actionType, credit, totalBetList);
        }

        public override void OnReceiveTableMessage(string message)
        {
            
        }

        public override void OnUpdateServerRespondTime(double range)
        {
            
        }

        public override void OnReceiveJoinTableReject(string errorMsg)
        {
            
        }

        public override void OnReceiveTableCloseEvent(int type, string message)
        {
            
        }

        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate)
        {
            
        }

        public override void OnReceiveBetRound(int timeDuration, string roundName)
        {
            landscapeMainView.OnReceiveBetRound(timeDuration,roundName);
        }

        /// <summary>
        /// Only the current round's entry is passed on, not the whole card history, so
        /// cardHistory.currentHistoryData must already be set by InitCurrentBaccarat_HistoryData.
        /// </summary>
        public override void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_CardHistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer, int topSeatId)
        {
            landscapeMainView.OnReceiveShowHand(showHandData, playerResultData, cardHistory.currentHistoryData, highestBanker, highestPlayer, topSeatId);
        }

        public override void OnReceiveMessage(string message)
        {
            landscapeMainView.OnReceiveMessage(message);
        }

        public override void OnReceivePlayerSitOut(int seatId)
        {
            landscapeMainView.OnReceivePlayerSitOut(seatId);
        }

        

        public override void OnReceiveForceOut()
        {
            
        }

        public override void OnVerifyFailed(string netty)
        {
            
        }

        public override void OnReconnectFail()
        {
            
        }

        public override void OnLoginFailed()
        {
            
        }

        public override void OnRequestReconnect()
        {
            landscapeMainView.OnReconnecting();
        }

        public override void OnReconnectSuccess()
        {
            landscapeMainView.OnReconnectSuccess();
        }

        /// <summary>
        /// A failed socket connection takes the same path as a failed reconnect, so the view shows
        /// one state for both.
        /// </summary>
        public override void OnConnectSocketFailed()
        {
            landscapeMainView.OnReconnectFailed();
        }

        /// <summary>
        /// Not an override, so the base class never calls it; it gives other code a direct way to
        /// show the reconnect-failed state.
        /// </summary>
        public void OnReconnectFailed()
        {
            landscapeMainView.OnReconnectFailed();
        }

        public override void OnRecieveTableKick()
        {
            
        }

        /// <summary>
        /// The view is told first so it can react before any server traffic. The current table is
        /// left before the new one is joined, so the client is never seated at both.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            landscapeMainView.OnRequestJoinTable();
            // FindObjectOfType returns null when no Baccarat_DataManager is in a loaded scene, and
            // the next line would then throw NullReferenceException.
            var manager = FindObjectOfType<Baccarat_DataManager>();
            manager.OnRequestLeaveTable();
            manager.OnRequestJoinTable(tableId);
        }
    }
}
