/*
 * Receives table and connection events and fans them out to the portrait sub-views. It keeps state
 * shared across events: the local player id from the connect event and the local seat learned from
 * sit or reset data. It also keeps the top winner's seat for chip marking, a seat-to-name map for
 * win history and the last known credit. OnReceiveShowHand stores results that ShowWinLose applies
 * later. Between those two calls, result is true, so credit updates are stored but not displayed.
 */
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
	public class Portrait_GameMainView : MonoBehaviour
	{
		[SerializeField]
		private Portrait_InfoView portraitInfoView;

		[SerializeField]
		private Portrait_TopView portraitTopView;

		[SerializeField]
		private Portrait_CardView portraitCardView;

		[SerializeField]
		private Portrait_BetView portraitBetView;

		[SerializeField]
		private Portrait_StageInformView portraitStageInformView;

		[SerializeField]
		private Portrait_ChipsView portraitChipsView;

		[SerializeField]
		private Portrait_BottomView portraitBottomView;

		[SerializeField]
		private Landscape_SeatViewManager portraitSeatViewManager;

		[SerializeField]
		private Portrait_SeatEmojiManager portraitSeatEmojiManager;

		[SerializeField]
		private Portrait_WinRateView portraitWinRateView;

		[SerializeField]
		private Portrait_TimerView portraitTimerView;

		[SerializeField]
		private Portrait_CutCardView portraitCutCardView;

		[SerializeField]
		private Portrait_ShuffleCardView portraitShuffleCardView;

		[SerializeField]
		private Portrait_ScoreBoardView portraitScoreBoardView;

		[SerializeField]
		private Portrait_ErrorView portraitErrorView;

		[SerializeField]
		private Portrait_ReconnectView portraitReconnectView;

		[SerializeField]
		private Portrait_WinHistoryView portraitWinHistoryView;

		[SerializeField]
		private LoadingView loadingView;

		/// <summary>
		/// Set from the connect event's id cast to int. It is compared with each player's _playerId
		/// to find which seat is local.
		/// </summary>
		private int playerId;

		/// <summary>
		/// Stays 0 until a sit or reset event matches playerId. Comparing it with each seat flags
		/// the local player's chips and bets.
		/// </summary>
		private int seatId;

		/// <summary>
		/// Updated only when the top winner's rate is above 0. A reported winner with rate 0
		/// therefore leaves the previous seat in place.
		/// </summary>
		private int topWinSeat;

		private Baccarat_HistoryData cardHistory;

		/// <summary>
		/// Set by OnReceiveShowHand and read by ShowWinLose. It is null before the first show hand.
		/// </summary>
		private List<Baccarat_GamePlayerResultData> playerResultData;

		/// <summary>
		/// True from show hand until ShowWinLose, and it holds back balance display in
		/// OnPlayerCreditUpdate. Table reset and new game also clear it.
		/// </summary>
		private bool result;

		/// <summary>
		/// Maps seat id to username. ShowWinLose indexes it directly, so every seat in the results
		/// needs an entry.
		/// </summary>
		private Dictionary<int, string> playerDic = new Dictionary<int, string>();

		/// <summary>
		/// The latest balance, taken from a credit update or from the local seat's result.
		/// </summary>
		private double credit;

		/// <summary>
		/// The credit passed here goes straight to the top view and is not stored in the credit
		/// field.
		/// </summary>
		public void OnReceiveSystemConnected(long id, string username, double credit)
		{
			playerId = (int)id;
			portraitTopView.InsertInfo(username, credit);
		}

		/// <summary>
		/// Rebuilds the whole table from a snapshot. It first resets the views to a waiting state,
		/// then opens betting, hides bets or shows the top winner depending on the round id.
		/// </summary>
		public void OnReceiveTableInitData(Baccarat_GameTableData tableData)
		{
			playerDic = new Dictionary<int, string>();
			portraitInfoView.InitTableInfo(tableData._minBet, tableData._maxBet);
			portraitCardView.InitCardCount(tableData._remainingCard);
			portraitScoreBoardView.InsertScoreBoard(tableData._historyData);
			portraitBetView.HideBetContent();
			portraitStageInformView.ShowWaiting();
			portraitChipsView.InstantResetChip();
			// Round 1 with time left reopens betting with the remaining delay on the timer. With a
			// delay of 0, the table stays in the waiting state.
			if (tableData._currentRoundId == 1 && tableData._currentDelay > 0)
			{
				portraitTimerView.StartTimer(tableData._currentDelay);
				portraitStageInformView.ShowPlaceBet();
				portraitStageInformView.HideWaiting();
				portraitBetView.ShowBetContent();
			}
			if (tableData._currentRoundId == 2)
			{
				portraitBetView.HideBetContent();
			}
			if (tableData._currentRoundId == 0)
			{
				if (tableData._topWinSeat != 0)
				{
					portraitWinRateView.ShowWinRate(tableData._topWinName, tableData._topWinRate, tableData._topWinAvatar);
					if (tableData._topWinRate > 0f)
					{
						topWinSeat = tableData._topWinSeat;
					}
				}
			}
			portraitBottomView.ResetBetValue();
			// Outside round 2, chips are rebuilt from betList in the order banker, player, tie,
			// player pair, banker pair. Each amount is passed as both the bet and the total.
			foreach (Baccarat_GamePlayerData playerData in tableData._playerDataList)
			{
				if (tableData._currentRoundId != 2)
				{
					portraitChipsView.CheckBankerBet(playerData._seatId, playerData._betList[0], seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[0]);
					portraitChipsView.CheckPlayerBet(playerData._seatId, playerData._betList[1], seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[1]);
					portraitChipsView.CheckTieBet(playerData._seatId, playerData._betList[2], seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[2]);
					portraitChipsView.CheckPPBet(playerData._seatId, playerData._betList[3], seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[3]);
					portraitChipsView.CheckBPBet(playerData._seatId, playerData._betList[4], seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[4]);
				}
				// The local seat shows the stored credit, which is 0 until a credit update or
				// result has arrived. Its bottom totals are rebuilt after the ResetBetValue call
				// above.
				if (playerData._seatId == seatId)
				{
					portraitTopView.UpdateBalance(credit);
					portraitBetView.UpdateBalance(credit);
					for (int i = 0; i < playerData._betList.Length; i++)
					{
						portraitBottomView.AddBetInfo(playerData._betList[i]);
					}
				}
				// The name is added or overwritten, so a seat that changes hands keeps only its
				// latest username.
				if (!playerDic.ContainsKey(playerData._seatId))
				{
					playerDic.Add(playerData._seatId, playerData._userName);
				}
				else
				{
					playerDic[playerData._seatId] = playerData._userName;
				}
			}
		}

		/// <summary>
		/// The local seat is learned here, and the bet view's balance is updated when the sitting
		/// player is the local one.
		/// </summary>
		public void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
		{
			if (playerData._playerId == playerId)
			{
				portraitBetView.UpdateBalance(playerData._credit);
				seatId = playerData._seatId;
			}
			if (!playerDic.ContainsKey(playerData._seatId))
			{
				playerDic.Add(playerData._seatId, playerData._userName);
			}
			else
			{
				playerDic[playerData._seatId] = playerData._userName;
			}
		}

		/// <summary>
		/// The topWinSeat parameter hides the field of the same name, so the field is written
		/// through this.
		/// </summary>
		public void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, string topWinName, int topWinSeat, float topWinRate, string topWinAvatar)
		{
			result = false;
			portraitCardView.ResetCards();
			portraitBottomView.ResetBetValue();
			foreach (Baccarat_GamePlayerData playerData in playerDataList)
			{
				if (playerData._playerId == playerId)
				{
					seatId = playerData._seatId;
					portraitBetView.UpdateBalance(playerData._credit);
					portraitTopView.UpdateBalance(playerData._credit);
				}
				if (!playerDic.ContainsKey(playerData._seatId))
				{
					playerDic.Add(playerData._seatId, playerData._userName);
				}
				else
				{
					playerDic[playerData._seatId] = playerData._userName;
				}
			}
			// A seat of 0 means there is no top winner, and the win-rate view is left unchanged.
			if (topWinSeat != 0)
			{
				portraitWinRateView.ShowWinRate(topWinName, topWinRate, topWinAvatar);
				if (topWinRate > 0f)
				{
					this.topWinSeat = topWinSeat;
				}
			}
		}

		/// <summary>
		/// Clears the previous round's result state, chips and stage text. It then shows the new
		/// card count and round name.
		/// </summary>
		public void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
		{
			result = false;
			portraitCardView.InitCardCount(remainingCard);
			portraitInfoView.InitRoundName(roundName);
			portraitStageInformView.ShowWaiting();
			portraitChipsView.InstantResetChip();
			// On a shoe change, the count is reset to 416 and replaces the remainingCard value
			// shown just above. The cut card is still placed from remainingCard, and the
			// scoreboard is cleared.
			if (changeCard)
			{
				portraitCardView.InitCardCount(416);
				portraitCutCardView.GenerateCutValue(cutCardValue, remainingCard);
				portraitShuffleCardView.ShowShuffleDeck();
				portraitScoreBoardView.ResetScoreBoard();
			}
		}

		public void OnReceiveEndGame()
		{
			portraitTimerView.StopTimer();
			portraitBetView.HideBetContent();
			portraitStageInformView.ShowNoMoreBet();
		}

		public void OnReceiveBetRound(int timeDuration, string roundName)
		{
			portraitTimerView.StartTimer(timeDuration);
			portraitBetView.ShowBetContent();
			portraitStageInformView.ShowPlaceBet();
			portraitStageInformView.HideWaiting();
			portraitInfoView.InitRoundName(roundName);
		}

		/// <summary>
		/// An empty highest-bettor list is passed to the card view as a flag. The matching avatars
		/// come from the seat view manager. Results and history are kept for ShowWinLose.
		/// </summary>
		public void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_HistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer)
		{
			result = true;
			portraitTimerView.StopTimer();
			portraitBetView.HideBetContent();
			portraitStageInformView.Reset();
			portraitCardView.InsertCards(showHandData.playerCardList, showHandData.bankerCardList, showHandData.resultType, highestBanker.Count == 0, highestPlayer.Count == 0, portraitSeatViewManager.ReturnAvatar(highestBanker), portraitSeatViewManager.ReturnAvatar(highestPlayer));
			this.playerResultData = playerResultData;
			this.cardHistory = cardHistory;
		}

		public void OnReceiveMessage(string message)
		{
			portraitSeatEmojiManager.ReceiveMessage(message, seatId);
		}

		/// <summary>
		/// Must run after OnReceiveShowHand, because playerResultData is null before that. The
		/// local seat's result sets credit and the win info. Every seat is added to the win history
		/// by name.
		/// </summary>
		public void ShowWinLose()
		{
			foreach (Baccarat_GamePlayerResultData playerResultDatum in playerResultData)
			{
				if (seatId == playerResultDatum.seatId)
				{
					credit = playerResultDatum.gameBalance;
					portraitBottomView.InsertWinInfo(playerResultDatum.totalPayout);
					portraitBetView.UpdateBalance(playerResultDatum.gameBalance);
					portraitTopView.UpdateBalance(playerResultDatum.gameBalance);
				}
				portraitWinHistoryView.AddWinHistory(playerDic[playerResultDatum.seatId], playerResultDatum.totalPayout);
			}
			portraitScoreBoardView.InsertSingleScoreBoard(cardHistory);
			// Applied after the loop so the balance shows the stored credit even when the local
			// seat has no result entry. Clearing result then lets later credit updates display
			// again.
			portraitBetView.UpdateBalance(credit);
			portraitTopView.UpdateBalance(credit);
			result = false;
		}

		/// <summary>
		/// The credit is always stored. It is only displayed outside the result window, so the
		/// payout shown by ShowWinLose is not replaced too early.
		/// </summary>
		public void OnPlayerCreditUpdate(double credit)
		{
			this.credit = credit;
			if (!result)
			{
				portraitBetView.UpdateBalance(credit);
				portraitTopView.UpdateBalance(credit);
			}
		}

		/// <summary>
		/// Seat -1 is ignored. Action types 0 and 2 add chips and rebuild the local bottom totals
		/// from totalBetList. Types 1, 3 and -3 undo chips and subtract betList amounts from those
		/// totals. For example, if a 50 banker bet brings the total to 150, the bottom view shows
		/// 150 after an add, and an undo of that bet removes 50.
		/// </summary>
		public void OnReceivePlayerBet(int playerId, int currentSeatId, int[] betList, int actionType, double credit, int[] totalBetList)
		{
			if (currentSeatId == -1)
			{
				return;
			}
			if (actionType == 0 || actionType == 2)
			{
				portraitChipsView.CheckBankerBet(currentSeatId, betList[0], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0]);
				portraitChipsView.CheckBankerBet(currentSeatId, betList[0], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0]);
				portraitChipsView.CheckPlayerBet(currentSeatId, betList[1], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1]);
				portraitChipsView.CheckTieBet(currentSeatId, betList[2], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[2]);
				portraitChipsView.CheckPPBet(currentSeatId, betList[3], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3]);
				portraitChipsView.CheckBPBet(currentSeatId, betList[4], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4]);
				if (seatId == currentSeatId)
				{
					portraitBetView.UpdateBalance(credit);
					portraitTopView.UpdateBalance(credit);
					portraitBottomView.ResetBetValue();
					for (int i = 0; i < betList.Length; i++)
					{
						portraitBottomView.AddBetInfo(totalBetList[i]);
					}
				}
			}
			switch (actionType)
			{
			case 1:
			case 3:
			case -3:
				portraitChipsView.UndoBankerBet(currentSeatId, betList[0], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0]);
				portraitChipsView.UndoPlayerBet(currentSeatId, betList[1], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1]);
				portraitChipsView.UndoTieBet(currentSeatId, betList[2], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[2]);
				portraitChipsView.UndoPlayerPairBet(currentSeatId, betList[3], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3]);
				portraitChipsView.UndoBankerPairBet(currentSeatId, betList[4], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4]);
				if (seatId == currentSeatId)
				{
					portraitBetView.UpdateBalance(credit);
					portraitTopView.UpdateBalance(credit);
					for (int j = 0; j < betList.Length; j++)
					{
						portraitBottomView.RemoveBetInfo(betList[j]);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Every close shows the error view, whatever the error type or game state.
		/// </summary>
		public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
		{
			portraitErrorView.Show();
		}

		public void OnReconnecting()
		{
			portraitReconnectView.Show();
		}

		public void OnReconnectFailed()
		{
			portraitReconnectView.Hide();
			portraitErrorView.Show();
		}

		/// <summary>
		/// A successful reconnect returns to the lobby scene rather than restoring the current
		/// table view.
		/// </summary>
		public void OnReconnectSuccess()
		{
			portraitReconnectView.Hide();
			loadingView.ShowChangeScene();
			SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
		}
	}
}
