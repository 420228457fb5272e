/*
 * Keeps the local player's table state in step with server messages and forwards each message to
 * the matching views. playerId is set on connection, and later seat, reset and bet messages use it
 * to pick out the own seat, so that message must arrive first. seatId and topWinSeat then decide
 * how every chip is drawn. Show hand stores the round's cards and results and sets the result
 * flag; ShowWinLose, run later, reads them, pays out and clears the flag, and credit updates that
 * arrive in between are kept but not shown. End game counts rounds without an own bet in order to
 * show the idle view.
 */
using System.Collections.Generic;
using CybeTra.Lobby;
using GSLibrary.Common.Connection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    // The landscape baccarat table: Baccarat_GameController hands it every message of the table and it
    // passes each on to the views that show it (as Portrait_GameMainView does for the portrait table).
    public class Landscape_GameMainView : MonoBehaviour
    {
        [SerializeField] private Landscape_InfoView infoView;
        [SerializeField] private Landscape_CardView cardView;
        [SerializeField] private Landscape_BetView betView;
        [SerializeField] private Landscape_StageInformView stageInformView;
        [SerializeField] private Landscape_ChipsView chipsView;
        [SerializeField] private Landscape_BottomView bottomView;
        [SerializeField] private Landscape_SeatViewManager seatViewManager;
        [SerializeField] private Landscape_SeatEmojiManager seatEmojiManager;
        [SerializeField] private Landscape_WinRateView winRateView;
        [SerializeField] private Landscape_TimerView timerView;
        [SerializeField] private Landscape_CutCardView cutCardView;
        [SerializeField] private Landscape_ShuffleCardView shuffleCardView;
        [SerializeField] private Landscape_ScoreBoardView scoreBoardView;
        [SerializeField] private Landscape_MoreTableView moreTableView;
        [SerializeField] private Landscape_PlayerListManager playerListManager;
        [SerializeField] private Landscape_YouWinView youWinView;
        [SerializeField] private Landscape_IdleView idleView;
        [SerializeField] private LoadingView loadingView;
        [SerializeField] private GameObject reconnectObj;
        [SerializeField] private GameObject errorObj;
        /// <summary>
        /// Number of end-of-game messages in a row without an own bet before the idle view appears;
        /// with 5, the fifth such round in a row shows it.
        /// </summary>
        [SerializeField] private int idleRoundLimit = 5;

        /// <summary>
        /// Own id from the connection message, cast to int; compared with each incoming player's id
        /// to find the own seat.
        /// </summary>
        private int playerId;
        /// <summary>
        /// Own seat, taken from seat and reset messages; ShowBet, UndoBet and OnReceivePlayerBet
        /// compare against it to tell own chips from others'.
        /// </summary>
        private int seatId;
        /// <summary>
        /// Seat whose chips are drawn as the top winner's. It is only set when a top winner with a
        /// positive rate is sent, so a message with seat 0 or rate 0 keeps the previous seat.
        /// </summary>
        private int topWinSeat;
        /// <summary>
        /// Seat given by the last show hand; ShowWinLose highlights it unless it is 0.
        /// </summary>
        private int topSeatId;
        /// <summary>
        /// Table maximum from table init, reused to open betting at every bet round.
        /// </summary>
        private int maxBet;
        private double credit;
        /// <summary>
        /// True from show hand until ShowWinLose; while it is set, OnPlayerCreditUpdate stores the
        /// credit but leaves the shown balance alone.
        /// </summary>
        private bool result;
        /// <summary>
        /// Cleared at each bet round and set by an own added bet; read at end game to count idle
        /// rounds.
        /// </summary>
        private bool betThisRound;
        private int idleCount;
        /// <summary>
        /// Round data kept from OnReceiveShowHand for ShowWinLose, which runs later and needs all
        /// three.
        /// </summary>
        private Baccarat_ShowHandData showHandData;
        private Baccarat_HistoryData cardHistory;
        private List<Baccarat_GamePlayerResultData> playerResultData = new List<Baccarat_GamePlayerResultData>();

        public void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            moreTableView.InitTableList(lobbyTableDataList);
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            moreTableView.OnReceiveTableUpdate(lobbyTableData);
        }

        public void OnReceiveSystemConnected(long id, string username, double credit, string avatarLink, string personalMsg)
        {
            // This must come before table init and seat messages, since SeatPlayer recognises the
            // own player by this id.
            playerId = (int)id;
            this.credit = credit;
            betView.UpdateBalance(credit);
        }

        public void OnRequestJoinTable()
        {
            if (loadingView != null) loadingView.Show();
        }

        public void OnReceiveTableInitData(Baccarat_GameTableData tableData)
        {
            if (loadingView != null) loadingView.Hide();
            infoView.InitRoundName(tableData._tableNumber, tableData._roundName);
            infoView.InitTableLimit(tableData._minBet, tableData._maxBet);
            cardView.InitCardCount(tableData._remainingCard);
            scoreBoardView.InsertScoreBoard(tableData._historyData);
            stageInformView.ShowWaiting();
            chipsView.InstantResetChip();
            seatViewManager.ResetSeat();
            playerListManager.Reset();
            // Joining while betting is open (round id 1 with time left): the timer starts with the
            // remaining delay and betting opens at once.
            if (tableData._currentRoundId == 1 && tableData._currentDelay > 0)
            {
                timerView.StartTimer(tableData._currentDelay);
                stageInformView.ShowPlaceBet(false);
                stageInformView.HideWaiting();
                betView.StartBet(tableData._maxBet);
            }
            // Seat 0 means there is no top winner. The rate panel shows for any other seat, but
            // the seat is remembered only with a positive rate.
            if (tableData._topWinSeat != 0)
            {
                winRateView.ShowWinRate(tableData._topWinName, tableData._topWinRate, tableData._topWinAvatar);
                if (tableData._topWinRate > 0f) topWinSeat = tableData._topWinSeat;
            }
            // Each player's list is passed as both the new bet and the total, so the chips show
            // the whole amount already staked; with round id 2 only the seats are filled.
            foreach (Baccarat_GamePlayerData playerData in tableData._playerDataList)
            {
                SeatPlayer(playerData);
                if (tableData._currentRoundId != 2)
                {
                    ShowBet(playerData._seatId, playerData._betList, playerData._betList);
                }
            }
            // Stored after the loop; the bet view above already received tableData._maxBet
            // directly.
            maxBet = tableData._maxBet;
        }

        public void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
        {
            SeatPlayer(playerData);
        }

        /// <summary>
        /// For the own player, the seat and credit are stored and the seat is registered with the
        /// seat, emoji and chip views before the seat itself is activated.
        /// </summary>
        private void SeatPlayer(Baccarat_GamePlayerData playerData)
        {
            if (playerData._playerId == playerId)
            {
                seatId = playerData._seatId;
                credit = playerData._credit;
                betView.UpdateBalance(credit);
                seatViewManager.InsertMySeat(seatId);
                seatEmojiManager.InsertMySeat(seatId);
                chipsView.InsertMySeat(seatId);
            }
            seatViewManager.ActiveSeat(playerData, playerId);
            playerListManager.InsertPlayer(playerData);
        }

        public void OnReceivePlayerSitOut(int seatId)
        {
            seatViewManager.DeactiveSeat(seatId);
            playerListManager.RemovePlayer(seatId);
        }

        /// <summary>
        /// Between rounds: clears the result flag, the cards and the bet marks, and refreshes every
        /// listed seat's balance, with the own balance also sent to the bet view.
        /// </summary>
        public void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, string topWinName, int topWinSeat, float topWinRate, string topWinAvatar)
        {
            result = false;
            cardView.ResetCards();
            seatViewManager.ResetBetStatus();
            seatViewManager.HideHighWin();
            foreach (Baccarat_GamePlayerData playerData in playerDataList)
            {
                if (playerData._playerId == playerId)
                {
                    seatId = playerData._seatId;
                    credit = playerData._credit;
                    betView.UpdateBalance(credit);
                }
                seatViewManager.UpdateBalance(playerData._seatId, playerData._credit);
            }
            // Same rule as at table init: seat 0 is skipped, and only a positive rate moves the
            // top seat.
            if (topWinSeat != 0)
            {
                winRateView.ShowWinRate(topWinName, topWinRate, topWinAvatar);
                if (topWinRate > 0f) this.topWinSeat = topWinSeat;
            }
        }

        public void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
        {
            result = false;
            cardView.InitCardCount(remainingCard);
            stageInformView.ShowWaiting();
            chipsView.InstantResetChip();
            // A new shoe: the count shown becomes 416 instead of remainingCard, which goes to the
            // cut card view, and the scoreboard starts over.
            if (changeCard)
            {
                cardView.InitCardCount(416);
                cutCardView.GenerateCutValue(cutCardValue, remainingCard);
                shuffleCardView.ShowShuffleDeck();
                scoreBoardView.ResetScoreBoard();
            }
        }

        public void OnReceiveBetRound(int timeDuration, string roundName)
        {
            // Cleared here so the idle count at end game reflects only this round's own bets.
            betThisRound = false;
            timerView.StartTimer(timeDuration);
            stageInformView.HideWaiting();
            stageInformView.ShowPlaceBet(true);
            betView.StartBet(maxBet);
        }

        public void OnReceiveEndGame()
        {
            timerView.StopTimer();
            betView.StopBet();
            betView.DisableBetButton();
            stageInformView.HidePlaceBet();
            stageInformView.ShowNoMoreBet();
            // A round with an own bet resets the count and any other round adds one. E.g. with
            // limit 5, four quiet rounds then a bet give 0; five quiet rounds give 5 and the view
            // shows, and it shows again at each further quiet round.
            idleCount = betThisRound ? 0 : idleCount + 1;
            if (idleView != null && idleCount >= idleRoundLimit)
            {
                idleView.Show();
            }
        }

        /// <summary>
        /// Puts the count back to 0, so the idle view needs another idleRoundLimit quiet rounds
        /// before it shows again.
        /// </summary>
        public void ResetIdleCount()
        {
            idleCount = 0;
        }

        // A bet of mine, before the server has it: actionType 0 adds betList, 1 takes it back.
        public void OnReceiveMyBet(int[] betList, int actionType, int[] confirmBetList)
        {
            // An add marks this round as bet, so end game will not count it as idle.
            if (actionType == 0)
            {
                betThisRound = true;
                ShowBet(seatId, betList, confirmBetList);
            }
            else
            {
                UndoBet(seatId, betList, confirmBetList);
            }
            // The bottom bar shows the sum of the confirmed list, e.g. {100, 0, 50, 0, 0} shows
            // 150.
            int total = 0;
            foreach (int bet in confirmBetList) total += bet;
            bottomView.UpdatePlayerAmount(total);
            seatViewManager.UpdateBet(seatId, confirmBetList);
        }

        public void AllowNextBetChecking()
        {
            betView.EnableNextBet();
        }

        public void OnReceivePlayerBet(int playerId, int currentSeatId, int[] betList, int actionType, double credit, int[] totalBetList)
        {
            // Seat -1 is ignored entirely, with no bet or balance update.
            if (currentSeatId == -1) return;
            bool isMySelf = currentSeatId == seatId;
            // Types 0 and 2 add chips. Own type-0 bets are skipped because OnReceiveMyBet already
            // draws own added bets, while type 2 is drawn for every seat.
            if (actionType == 0 || actionType == 2)
            {
                if (!isMySelf || actionType == 2) ShowBet(currentSeatId, betList, totalBetList);
                seatViewManager.JumpingBetting(currentSeatId);
            }
            else if (actionType == 1 || actionType == 3 || actionType == -3)
            {
                // Types 1, 3 and -3 remove chips, and for the own seat the bet view also voids the
                // amounts. Any other type only updates the bet and balance below.
                UndoBet(currentSeatId, betList, totalBetList);
                if (isMySelf) betView.VoidBet(betList);
            }
            // Every message with a valid seat ends with that seat's totals and balance; the own
            // credit is also sent to the bet view.
            seatViewManager.UpdateBet(currentSeatId, totalBetList);
            seatViewManager.UpdateBalance(currentSeatId, credit);
            if (isMySelf)
            {
                this.credit = credit;
                betView.UpdateBalance(credit);
            }
        }

        /// <summary>
        /// Index i of both lists is one bet area: 0 banker, 1 player, 2 tie, 3 and 4 the pair bets.
        /// Each list needs at least five entries.
        /// </summary>
        private void ShowBet(int seat, int[] betList, int[] totalBetList)
        {
            bool isMySelf = seat == seatId;
            bool isTop = seat == topWinSeat;
            bool winStreak = seatViewManager.CheckWinStreak(seat);
            chipsView.CheckBankerBet(seat, betList[0], isMySelf, isTop, totalBetList[0], winStreak);
            chipsView.CheckPlayerBet(seat, betList[1], isMySelf, isTop, totalBetList[1], winStreak);
            chipsView.CheckTieBet(seat, betList[2], isMySelf, isTop, totalBetList[2], winStreak);
            chipsView.CheckPPBet(seat, betList[3], isMySelf, isTop, totalBetList[3], winStreak);
            chipsView.CheckBPBet(seat, betList[4], isMySelf, isTop, totalBetList[4], winStreak);
        }

        /// <summary>
        /// Mirror of ShowBet with the same index order: removes chips and passes the new totals.
        /// </summary>
        private void UndoBet(int seat, int[] betList, int[] totalBetList)
        {
            bool isMySelf = seat == seatId;
            bool isTop = seat == topWinSeat;
            bool winStreak = seatViewManager.CheckWinStreak(seat);
            chipsView.UndoBankerBet(seat, betList[0], isMySelf, isTop, totalBetList[0], winStreak);
            chipsView.UndoPlayerBet(seat, betList[1], isMySelf, isTop, totalBetList[1], winStreak);
            chipsView.UndoTieBet(seat, betList[2], isMySelf, isTop, totalBetList[2], winStreak);
            chipsView.UndoPlayerPairBet(seat, betList[3], isMySelf, isTop, totalBetList[3], winStreak);
            chipsView.UndoBankerPairBet(seat, betList[4], isMySelf, isTop, totalBetList[4], winStreak);
        }

        public void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_HistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer, int topSeatId)
        {
            // Set first, so a credit update that arrives during the card reveal is not shown until
            // ShowWinLose.
            result = true;
            timerView.StopTimer();
            betView.StopBet();
            stageInformView.Reset();
            this.showHandData = showHandData;
            this.playerResultData = playerResultData;
            this.cardHistory = cardHistory;
            this.topSeatId = topSeatId;
            cardView.InsertCards(showHandData.playerCardList, showHandData.bankerCardList, showHandData.resultType);
        }

        // The cards have shown the winner: the seats' wins, my payout and balance, the scoreboards.
        public void ShowWinLose(bool[] win)
        {
            // Reads what OnReceiveShowHand stored, so it must run after it.
            seatViewManager.ShowWinner(playerResultData, showHandData, win, topSeatId);
            foreach (Baccarat_GamePlayerResultData resultData in playerResultData)
            {
                seatViewManager.UpdateBalance(resultData.seatId, resultData.gameBalance);
                if (resultData.seatId == seatId)
                {
                    credit = resultData.gameBalance;
                    // The payout shows only for the own seat and only when positive. Credit takes
                    // the own result's balance, replacing any update kept while result was set.
                    if (resultData.totalPayout > 0) youWinView.ShowWin(resultData.totalPayout);
                }
            }
            // Seat 0 means there is no high winner to mark.
            if (topSeatId != 0) seatViewManager.ShowHighWin(topSeatId);
            if (cardHistory != null) scoreBoardView.InsertSingleScoreBoard(cardHistory);
            betView.UpdateBalance(credit);
            // Cleared last so that later credit updates reach the bet view again.
            result = false;
        }

        public void OnPlayerCreditUpdate(double credit)
        {
            this.credit = credit;
            // During the result phase the value is only kept. ShowWinLose shows the stored credit
            // at its end, unless the own result replaces it.
            if (!result)
            {
                betView.UpdateBalance(credit);
            }
        }

        public void OnReceiveMessage(string message)
        {
            seatEmojiManager.ReceiveMessage(message, seatId);
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            if (errorObj != null) errorObj.SetActive(true);
        }

        public void OnReconnecting()
        {
            if (reconnectObj != null) reconnectObj.SetActive(true);
        }

        public void OnReconnectFailed()
        {
            if (reconnectObj != null) reconnectObj.SetActive(false);
            if (errorObj != null) errorObj.SetActive(true);
        }

        /// <summary>
        /// A reconnect leaves the table: the loading screen switches to its scene-change state and
        /// the lobby scene is loaded by name.
        /// </summary>
        public void OnReconnectSuccess()
        {
            if (reconnectObj != null) reconnectObj.SetActive(false);
            if (loadingView != null) loadingView.ShowChangeScene();
            SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }
    }
}
