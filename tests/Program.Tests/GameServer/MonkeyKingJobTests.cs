using System.Collections.Generic;
using AdaptiveGameManager = Integrate.AdaptiveGameManager;
using UnityEngine;
using ValbeTia.Arcade.MonkeyKing;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>A Monkey King round against the stand-in's arcade API, through MonkeyKingGameController and its connectors.</summary>
    [Collection("Engine")]
    public class MonkeyKingJobTests
    {
        [Fact]
        public void AMonkeyKingRoundLogsInTakesTheBetAndPaysTheDrawnIcon()
        {
            var host = Loopback.Start(betSeconds: 1);
            try
            {
                // the lobby's launch hands the game its service and ticket
                AdaptiveGameManager.Instance.LoginGameUrl = host.Http.Url + global::GameServer.MonkeyKingService.ServicePath;
                AdaptiveGameManager.Instance.LoginGameToken = host.IssueTicket("P700", "monkeyking");

                var states = new List<MonkeyKingGameState>();
                var go = new GameObject("MonkeyKing");
                go.SetActive(false);
                var game = go.AddComponent<MonkeyKingGameController>();
                // the scene's serialized game data: its lists are there, empty
                game.gameData = new GameData
                {
                    payoutList = new List<GameData.BetIconData>(), sideBetList = new List<GameData.SideBetData>(), historyList = new List<GameData.HistoryData>(),
                    resultIconList = new List<GameData.ResultIconListData>(), resultPlayerWin = new List<GameData.ResultPlayerWinData>(), resultBonusIcon = new int[0],
                };
                game.onStateChanged += (state, data) => states.Add(state);
                game.onTimerTick += second => { };
                double betBalance = -1;
                game.onBetSuccess += balance => betBalance = balance;
                go.SetActive(true);

                TestKit.Pump(() => states.Contains(MonkeyKingGameState.Ready));
                Assert.Equal(10000, game.gameData.balance);
                Assert.Equal(12, game.gameData.payoutList.Count);
                int icon = 4;
                game.PlaceBet(new List<GameData.BetIconData> { new GameData.BetIconData(icon, 100) }, new List<GameData.SideBetData>());
                TestKit.Pump(() => betBalance >= 0);
                Assert.Equal(9900, betBalance);

                TestKit.Pump(() => states.Contains(MonkeyKingGameState.Result), 10000);
                GameData.ResultPlayerWinData win = game.gameData.resultPlayerWin[0];
                int drawn = game.gameData.resultIconList[0].Icon;
                Assert.Equal(drawn == icon ? 100 * game.gameData.payoutList[icon].Payout : 0, win.Win);
                Assert.Equal(9900 + win.Win, game.gameData.balance);
                Assert.Equal(game.gameData.balance, host.Accounts.Login("P700").Balance);
            }
            finally { host.Stop(); }
        }
    }
}
