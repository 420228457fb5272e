using System.Linq;
using Program.Tests.TableArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValbeTia.Arcade.MonkeyKing;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>A Monkey King round against the stand-in's arcade API, from the game's scene under the lobby's host and its bet panel.</summary>
    [Collection("Engine")]
    public class MonkeyKingJobTests
    {
        /// <summary>
        /// The click goes through the event system, so it reaches pointer-click handlers that are
        /// not Buttons.
        /// </summary>
        static void Click(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<Text>().text;

        /// <summary>The service opens the next round some seconds (its bet time, 3) after a result, so the test runs that long.</summary>
        [Fact]
        public void ARoundBetOnAnIconAndASideStopsTheWheelOnTheServersIconAndPaysItToTheBalanceAndStatement()
        {
            // A 3-second bet time keeps each round short enough to wait out.
            var host = Loopback.Start(betSeconds: 3);
            var exceptions = new System.Collections.Generic.List<string>();
            // The trace goes with the text, so a failure shows where the exception came from.
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text + trace); };
            Application.logMessageReceived += log;
            try
            {
                // the lobby's launch leaves the game's service and ticket with the host
                SceneKit.Host(host, "P700", "monkeyking").LoginGameUrl = host.Http.Url + global::GameServer.MonkeyKingService.ServicePath;
                var scene = new MonkeyKingScene();
                scene.kit.Start();
                MonkeyKingBetPanelManager bet = scene.bet;
                // bets[0] and bets[14] are the panel's slots for icon 11 and side P.
                BetObject icon = scene.bets[0], player = scene.bets[14];   // icon 11, side P: on the stand-in's seed the wheel draws both
                TestKit.Pump(() => icon.PayTxt().text != "");
                // The icon's pay rate comes from the panel, since it depends on the round.
                int payout = int.Parse(icon.PayTxt().text);
                Assert.Equal("2", player.PayTxt().text);
                Assert.Equal("10,000", Shown(bet.playerBalance));

                Click(bet.unitBet);   // the unit bet: 10 → 100
                Click(icon.transform.Find("BetBaseBtn").gameObject);
                Click(player.transform.Find("BetBaseBtn").gameObject);
                // After the unit bet is raised, one click on each of the two slots gives 100 + 100
                // = 200.
                Assert.Equal("200", Shown(bet.betTextObject));
                Click(bet.comfirmBetBtn);
                // 10,000 − 200 = 9,800.
                TestKit.Pump(() => Shown(bet.playerBalance) == "9,800");

                // the bet time runs out, the wheel stops on the server's icon, the result panel shows it with its pay rate
                GameObject shown = scene.result.currentResultPanel;
                // The 10-second limit covers the remaining bet time and the spin.
                TestKit.Pump(() => shown.GetComponent<CanvasGroup>().alpha == 1, 10000);
                GameData data = scene.game.gameData;
                GameData.ResultIconListData drawn = data.resultIconList[0];
                var stop = scene.roulette._rouletteGameCharacters[drawn.Position].GetComponent<MonkeyKingRingObject>();
                Assert.True(stop.isNonDimmable);
                Assert.Equal(drawn.Icon, stop.ringID);
                Assert.Equal(data.GetPayoutForIcon(drawn.Icon).ToString(), Shown(scene.result.framePayText[0]));

                // the win on the bet panel, then counted into the balance, as the server paid it; the next round's statement holds the round
                int win = (drawn.Icon == 11 ? 100 * payout : 0) + (data.resultSideBet == "P" ? 200 : 0);
                TestKit.Pump(() => shown.GetComponent<CanvasGroup>().alpha == 0, 10000);
                // The format writes a loss as "0" and puts thousands separators in larger wins.
                Assert.Equal(win.ToString("###,###,##0"), Shown(bet.winObject));
                Assert.Equal(9800 + win, host.Accounts.Login("P700").Balance);
                TestKit.Pump(() => Shown(bet.playerBalance) == (9800 + win).ToString("###,###,###,##0"));
                Transform rows = scene.view.statementDataContainer.transform;
                TestKit.Pump(() => rows.childCount == 1, 10000);
                var row = rows.GetChild(0).GetComponent<MonkeyKingStatementObject>();
                Assert.Equal(("200", win.ToString()), (row.txtTotalBet.text, row.txtTotalWin.text));
                Assert.True(exceptions.Count == 0, string.Join("\n====\n", exceptions));
            }
            finally
            {
                // The handler is removed so later tests do not feed this list.
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }

        /// <summary>A lost bet of more than half the balance left, repeated by the next round's rebet: the balance covers it once.</summary>
        [Fact]
        public void TheNextRoundsRebetRepeatsALostBetTheBalanceStillCovers()
        {
            var host = Loopback.Start(betSeconds: 3);
            try
            {
                SceneKit.Host(host, "P701", "monkeyking").LoginGameUrl = host.Http.Url + global::GameServer.MonkeyKingService.ServicePath;
                var scene = new MonkeyKingScene();
                scene.kit.Start();
                MonkeyKingBetPanelManager bet = scene.bet;
                BetObject icon = scene.bets[1];   // icon 12: on the stand-in's seed the wheel draws 11
                TestKit.Pump(() => icon.PayTxt().text != "");
                Click(bet.unitBet);   // the unit bet: 10 → 100 → 1000
                Click(bet.unitBet);
                // Four clicks at 1000 bet 4000; 10000 − 4000 = 6000.
                for (int i = 0; i < 4; i++) Click(icon.transform.Find("BetBaseBtn").gameObject);
                Click(bet.comfirmBetBtn);
                TestKit.Pump(() => host.Accounts.Login("P701").Balance == 6000);

                // 20 seconds covers the spin, the result and the opening of the next round.
                TestKit.Pump(() => bet.rebetBtn.activeSelf, 20000);   // the next round opens with the last bet to repeat
                Click(bet.rebetBtn);
                Assert.Equal("4,000", Shown(bet.betTextObject));
                Click(bet.comfirmBetBtn);
                // The rebet of 4000 fits into 6000 once, leaving 2000.
                TestKit.Pump(() => host.Accounts.Login("P701").Balance == 2000);
            }
            finally
            {
                host.Stop();
            }
        }
    }
}
