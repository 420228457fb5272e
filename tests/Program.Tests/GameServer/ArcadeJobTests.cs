using Fenrivia.Arcade;
using Program.Tests.TableArcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The arcade games against the stand-in over the game socket, through their data managers and scenes.</summary>
    [Collection("Engine")]
    public class ArcadeJobTests
    {
        static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void AHorseRacingBetRunsTheServersRaceAndPaysThePairAtItsOdds()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new HorseRacingScene(false);
                var game = scene.kit.Add<HorseRacingDataManager>("DataManager");
                scene.kit.Start();
                EngineLoop.Run(2);

                game.InitGame("203.0.113.20", 8800, host.IssueTicket("P400", "horseracing"), 1);
                TestKit.Pump(() => System.Array.TrueForAll(scene.bet.betButtonComponent, b => Shown(b.multiplyObj) != "") && scene.credit.text == "10,000");
                Assert.Equal("10,000", scene.credit.text);
                string[] odds = System.Array.ConvertAll(scene.bet.betButtonComponent, b => Shown(b.multiplyObj));
                Assert.All(odds, o => Assert.InRange(int.Parse(o), 3, 50));

                Click(scene.bet.betButtonComponent[3].buttonObj);
                Click(scene.bet.actionButton[2]);
                TestKit.Pump(() => scene.main.finishRaceResult.activeSelf, 30000);

                string[] pair = scene.main.resultID.text.Split('-');
                int low = System.Math.Min(int.Parse(pair[0]), int.Parse(pair[1])), high = System.Math.Max(int.Parse(pair[0]), int.Parse(pair[1]));
                bool won = low == 1 && high == 5;
                double payout = won ? 50 * int.Parse(odds[3]) : 0;
                Assert.Equal(payout.ToString(), scene.winText.text);
                Assert.Equal(10000 - 50 + payout, host.Accounts.Login("P400").Balance);
            }
            finally { host.Stop(); }
        }
    
        [Fact]
        public void AFunkyMonkeyBetRunsTheServersClimbAndPaysThePairAndTheSideBet()
        {
            var host = Loopback.Start();
            try
            {
                EngineLoop.Reset();
                FunkyMonkeyScene.Scene s = FunkyMonkeyScene.Build();
                s.data.InitGame("203.0.113.20", 8800, host.IssueTicket("P500", "arcade"), 1);
                TestKit.Pump(() => Shown(s.bet.betButtonComponent[17].multiplyObj) != "");
                Assert.Equal("10,000", s.credit.text);
                int pairOdds = int.Parse(Shown(s.bet.betButtonComponent[5].multiplyObj).TrimStart('x'));
                int sideOdds = int.Parse(Shown(s.bet.betButtonComponent[16].multiplyObj).TrimStart('x'));

                Click(s.bet.betButtonComponent[5].buttonObj);
                Click(s.bet.betButtonComponent[16].buttonObj);
                Click(s.bet.actionButton[2]);
                Assert.Equal("100", Shown(s.totalBet));
                TestKit.Pump(() => Shown(s.history.historyComponent[0].winningTxt) != "");

                double balance = host.Accounts.Login("P500").Balance;
                double payout = balance - 9900;
                TestKit.Pump(() => Shown(s.totalWin) == payout.ToString(), 20000);
                string[] pair = Shown(s.history.historyComponent[0].winningTxt).Split('-');
                double sidePayout = payout - (pair[0] == "2" && pair[1] == "3" ? 50 * pairOdds : 0);
                Assert.Contains(sidePayout, new double[] { 0, 50 * sideOdds });
                TestKit.Pump(() => s.credit.text == balance.ToString("N0"));
            }
            finally { host.Stop(); }
        }
    }
}
