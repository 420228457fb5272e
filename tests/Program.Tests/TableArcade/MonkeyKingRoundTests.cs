using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Arcade.MonkeyKing;
using Xunit;

namespace Program.Tests.TableArcade
{
    [Collection("Engine")]
    public class MonkeyKingRoundTests
    {
        [Fact]
        public void LoginGameBetAndResultRepliesDriveTheRoundToTheServersIcons()
        {
            EngineLoop.Reset();
            var kit = new SceneKit("MonkeyKingScene");
            var controller = kit.Add<MonkeyKingGameController>("GameController");
            controller.gameData = new GameData { resultPlayerWin = new List<GameData.ResultPlayerWinData>() };
            // what the view controller listens to
            var states = new List<MonkeyKingGameState>();
            var ticks = new List<int>();
            var balances = new List<double>();
            List<GameData.BetHistoryData> statement = null;
            controller.onStateChanged += (state, data) => states.Add(state);
            controller.onTimerTick += ticks.Add;
            controller.onBetSuccess += balances.Add;
            controller.onStatementReady += list => statement = list;
            controller.onErrorOccur += (status, display) => { };
            kit.Start();
            EngineLoop.Run(1);

            // the service's replies, in the form the controller parses them, told apart by the connector
            controller.OnRequestSuccess("{\"Status\":200,\"TokenID\":1001,\"ServerTime\":1700000000,\"PlayerName\":\"wukong\",\"Balance\":500,\"Currency\":\"CNY\",\"ExchangeRate\":\"1\"}", "LoginConnector");
            Assert.Equal(MonkeyKingGameState.Waiting, states[states.Count - 1]);
            Assert.Equal("wukong", controller.gameData.playerName);
            Assert.Equal("1001", controller.gameData.tokenId);

            controller.OnRequestSuccess("{\"Status\":200,\"TokenID\":1001,\"BetHistory\":[{\"BetID\":\"b1\",\"TotalBet\":20,\"TotalWin\":60,\"Icon\":3}]}", "StatementConnector");
            Assert.Equal("b1", statement[0].BetID);

            controller.OnRequestSuccess("{\"Status\":200,\"TokenID\":\"-1\",\"RoundID\":42,\"RemainTime\":3,\"PayoutList\":[{\"Icon\":3,\"Payout\":5},{\"Icon\":7,\"Payout\":12}],"
                + "\"SideBet\":[{\"Type\":\"player\",\"Payout\":2}],\"HistoryList\":[{\"Icon\":7,\"Type\":\"bank\",\"BonusType\":0}]}", "GameConnector");
            Assert.Equal(MonkeyKingGameState.Ready, states[states.Count - 1]);
            Assert.Equal(42, controller.gameData.roundId);
            Assert.Equal("1001", controller.gameData.tokenId);
            Assert.Equal(12, controller.gameData.GetPayoutForIcon(7));

            controller.PlaceBet(new List<GameData.BetIconData> { new GameData.BetIconData { Icon = 7, Value = 10 } }, new List<GameData.SideBetData>());
            controller.OnRequestSuccess("{\"Status\":200,\"TokenID\":1001,\"Balance\":490}", "BetConnector");
            Assert.Equal(new[] { 490.0 }, balances);

            // the bet time counts down to -1 (the end of betting), then the result comes back
            EngineLoop.RunUntil(() => ticks.Contains(-1), 600);
            Assert.Equal(new[] { 3, 2, 1, 0, -1 }, ticks);
            controller.OnRequestSuccess("{\"Status\":200,\"TokenID\":1001,\"IconList\":[{\"Icon\":7,\"Position\":11}],\"PlayerWin\":[{\"Icon\":7,\"Win\":120}],"
                + "\"SideBet\":\"player\",\"PlayerSideBet\":20,\"BonusIcon\":[101,102],\"BonusType\":1,\"BonusWin\":1,\"Balance\":630}", "ResultConnector");
            Assert.Equal(MonkeyKingGameState.Result, states[states.Count - 1]);
            Assert.Equal(7, controller.gameData.resultIconList[0].Icon);
            Assert.Equal(11, controller.gameData.resultIconList[0].Position);
            Assert.Equal(140, controller.gameData.GetTotalWin);
            Assert.Equal(630, controller.gameData.balance);
            Assert.Equal(new[] { 101, 102 }, controller.gameData.resultBonusIcon);
        }

        [Fact]
        public void TestBattleModeGoesStraightToABonusBattleResultWithNoServer()
        {
            EngineLoop.Reset();
            var kit = new SceneKit("MonkeyKingScene");
            var controller = kit.Add<MonkeyKingGameController>("GameController");
            controller.gameData = new GameData();
            TestKit.Set(controller, "gameMode", Mode.TestBattle);
            TestKit.Set(controller, "testBonusType", BonusType.DragonKing_SuperBigFour103);
            TestKit.Set(controller, "wukongWin", true);
            var states = new List<MonkeyKingGameState>();
            controller.onStateChanged += (state, data) => states.Add(state);
            kit.Start();
            EngineLoop.Run(2);

            Assert.Equal(new[] { MonkeyKingGameState.Result }, states);
            Assert.Equal(new[] { 103, 103 }, controller.gameData.resultBonusIcon);
            Assert.Equal(3, controller.gameData.resultBonusType);
            Assert.Equal(1, controller.gameData.resultBonusWin);
        }
    }
}
