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
                Loopback.Pump(() => Shown(scene.bet.betButtonComponent[14].multiplyObj) != "");
                Assert.Equal("10,000", scene.credit.text);
                string[] odds = System.Array.ConvertAll(scene.bet.betButtonComponent, b => Shown(b.multiplyObj));
                Assert.All(odds, o => Assert.InRange(int.Parse(o), 3, 50));

                Click(scene.bet.betButtonComponent[3].buttonObj);
                Click(scene.bet.actionButton[2]);
                Loopback.Pump(() => scene.main.finishRaceResult.activeSelf, 30000);

                string[] pair = scene.main.resultID.text.Split('-');
                int low = System.Math.Min(int.Parse(pair[0]), int.Parse(pair[1])), high = System.Math.Max(int.Parse(pair[0]), int.Parse(pair[1]));
                bool won = low == 1 && high == 5;
                double payout = won ? 50 * int.Parse(odds[3]) : 0;
                Assert.Equal(payout.ToString(), scene.winText.text);
                Assert.Equal(10000 - 50 + payout, host.Accounts.Login("P400").Balance);
            }
            finally { host.Stop(); }
        }
    }
}
