/*
 * Drives the horse racing and funky monkey games through their bet panels against a host started
 * by Loopback.Start. Buttons are clicked through the event system, and the engine is pumped until
 * the server's reply shows on screen. Each test binds a player and game to the host, builds the
 * scene, waits for odds and credit, then bets. It then compares the totals and wins shown with the
 * balance the host's account keeps. The host is stopped in finally, so a failed assertion never
 * leaves it running. Sharing the "Engine" collection keeps these tests from running in parallel
 * with each other.
 */
using System.Collections.Generic;
using Fenrivia.Arcade;
using Program.Tests.TableArcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The arcade games against the stand-in over the game socket, from their scenes' start under the lobby's host
    /// (the data manager's start hands the game to the host, which initializes it with the ticket) and their bet panels.</summary>
    [Collection("Engine")]
    public class ArcadeJobTests
    {
        /// <summary>
        /// ExecuteEvents calls the object's pointer-click handler directly, with no raycast, so the
        /// button reacts as to a real click.
        /// </summary>
        static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void AHorseRacingBetRunsTheServersRaceAndPaysThePairAtItsOdds()
        {
            var host = Loopback.Start();
            try
            {
                SceneKit.Host(host, "P400", "horseracing");
                var scene = new HorseRacingScene(false);
                scene.kit.Add<Fenrivia.Slot.GameImpl>("GameImpl");
                scene.kit.Add<HorseRacingDataManager>("DataManager");
                scene.kit.Start();
                // Both the odds and the credit arrive from the server, so the wait covers both;
                // "10,000" is the opening 10000 with a thousands separator.
                TestKit.Pump(() => System.Array.TrueForAll(scene.bet.betButtonComponent, b => Shown(b.multiplyObj) != "") && scene.credit.text == "10,000");
                Assert.Equal("10,000", scene.credit.text);
                string[] odds = System.Array.ConvertAll(scene.bet.betButtonComponent, b => Shown(b.multiplyObj));
                // Horse odds are plain numbers, so int.Parse takes them as shown; the monkey odds
                // below carry an "x" to trim.
                Assert.All(odds, o => Assert.InRange(int.Parse(o), 3, 50));

                Click(scene.bet.betButtonComponent[3].buttonObj);
                Click(scene.bet.actionButton[2]);
                TestKit.Pump(() => scene.main.finishRaceResult.activeSelf, 30000);

                string[] pair = scene.main.resultID.text.Split('-');
                // The result pair is order-free here: "5-1" gives low 1 and high 5, the same pair
                // as the chip on button 3.
                int low = System.Math.Min(int.Parse(pair[0]), int.Parse(pair[1])), high = System.Math.Max(int.Parse(pair[0]), int.Parse(pair[1]));
                bool won = low == 1 && high == 5;
                // With odds "12", a win pays 50 × 12 = 600; a loss pays 0.
                double payout = won ? 50 * int.Parse(odds[3]) : 0;
                Assert.Equal(payout.ToString(), scene.winText.text);
                // The account loses the 50 chip and gains the payout, e.g. 10000 − 50 + 600 =
                // 10550.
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
                SceneKit.Host(host, "P500", "arcade");
                FunkyMonkeyScene.Scene s = FunkyMonkeyScene.Build();
                // Button 17's odds are waited on as the last to load.
                TestKit.Pump(() => Shown(s.bet.betButtonComponent[17].multiplyObj) != "");
                Assert.Equal("10,000", s.credit.text);
                int pairOdds = int.Parse(Shown(s.bet.betButtonComponent[5].multiplyObj).TrimStart('x'));
                int sideOdds = int.Parse(Shown(s.bet.betButtonComponent[16].multiplyObj).TrimStart('x'));

                Click(s.bet.betButtonComponent[5].buttonObj);   // monkeys 2-3
                Click(s.bet.betButtonComponent[16].buttonObj);
                Click(s.bet.actionButton[2]);
                // Two chips give "100", so each chip is 50.
                Assert.Equal("100", Shown(s.totalBet));
                Assert.True(s.noMoreBet.activeSelf);
                Assert.False(s.bet.betButtonComponent[5].buttonObj.GetComponent<UnityEngine.UI.Button>().interactable);
                // The history's first entry is filled once the round's result is in.
                TestKit.Pump(() => Shown(s.history.historyComponent[0].winningTxt) != "");

                // the climb: the first two of the server's order climb first and second, then the bet panel shows the win
                double balance = host.Accounts.Login("P500").Balance;
                // The 100 staked leaves 9900, so any balance above it is the round's payout, e.g.
                // 10600 gives 600.
                double payout = balance - 9900;
                TestKit.Pump(() => Shown(s.totalWin) == payout.ToString(), 20000);
                string[] pair = Shown(s.history.historyComponent[0].winningTxt).Split('-');
                // The pair's numbers are 1-based indexes into the monkeys: the first must be the
                // winner and the second the second winner.
                Assert.True(s.game.monkeys[int.Parse(pair[0]) - 1].isWinner && s.game.monkeys[int.Parse(pair[1]) - 1].isSecondWinner);
                // Unlike the race, order counts here: only "2-3" pays the pair bet, and what is
                // left of the payout is the side bet's.
                double sidePayout = payout - (pair[0] == "2" && pair[1] == "3" ? 50 * pairOdds : 0);
                Assert.Contains(sidePayout, new double[] { 0, 50 * sideOdds });
                // N0 formats the balance with separators and no decimals, e.g. 10600 → "10,600".
                TestKit.Pump(() => s.credit.text == balance.ToString("N0"));
            }
            finally { host.Stop(); }
        }

        /// <summary>Rebet in the next round puts the last bet back, on the buttons of its odds (the side bets on their own); pressed
        /// twice, the buttons' amounts (the bet the confirm sends) stay the total the panel shows.</summary>
        [Fact]
        public void AFunkyMonkeyRebetPressedTwiceInTheNextRoundKeepsTheButtonsAmountsAtTheTotalShown()
        {
            var host = Loopback.Start();
            try
            {
                SceneKit.Host(host, "P502", "arcade");
                FunkyMonkeyScene.Scene s = FunkyMonkeyScene.Build();
                TestKit.Pump(() => Shown(s.bet.betButtonComponent[17].multiplyObj) != "");
                // Eighteen buttons at 50 each make the 900 total checked next.
                foreach (var button in s.bet.betButtonComponent) Click(button.buttonObj);   // a chip on every pair and side bet
                Click(s.bet.actionButton[2]);
                Assert.Equal("900", Shown(s.totalBet));
                var first = s.bet.betButtonComponent[0].buttonObj.GetComponent<UnityEngine.UI.Button>();
                // The buttons unlock only when the next round opens, which can take up to 60000.
                TestKit.Pump(() => first.interactable, 60000);   // the next round

                Click(s.bet.actionButton[1]);
                Click(s.bet.actionButton[1]);
                int amounts = 0;
                foreach (var button in s.bet.betButtonComponent) amounts += button.amount;
                // The three side bets of 50, put back twice, come to 300 at least.
                Assert.True(amounts >= 2 * 150);   // at least the three side bets, twice
                // The buttons' summed amounts are what confirm would send, so they must match the
                // total shown.
                Assert.Equal(amounts.ToString(), Shown(s.totalBet));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void AFunkyMonkeyBetOverTheBalanceIsRefusedAndReportedAsInsufficientCoins()
        {
            var host = Loopback.Start();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
            try
            {
                // The balance is set before the scene starts, so the opening credit shows 100.
                host.Accounts.Login("P501").Balance = 100;
                SceneKit.Host(host, "P501", "arcade");
                FunkyMonkeyScene.Scene s = FunkyMonkeyScene.Build();
                TestKit.Pump(() => s.credit.text == "100");
                // Hooked after start-up, so only errors from the chips below are collected.
                Application.logMessageReceived += log;
                // Four chips of 50 ask for 200 against a balance of 100.
                for (int i = 0; i < 4; i++) Click(s.bet.betButtonComponent[0].buttonObj);

                Assert.Equal("100", Shown(s.totalBet));   // the refused chip undoes the last one
                Assert.Contains("Game Impl Receive Error : Insufficient Coins.", errors);
            }
            finally
            {
                // logMessageReceived is a static event, so the handler is removed to stop it from
                // collecting errors in later tests.
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
