using System.Collections.Generic;
using CybeTra;
using CybeTra.Game;
using Program.Tests.TableArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>Baccarat against the stand-in over the game socket, from the game's start under the lobby's host: the baccarat
    /// lobby's play button joins a table, the bet view takes the bet, the cards' clips deal the hand to its result.</summary>
    [Collection("Engine")]
    public class BaccaratJobTests
    {
        [Fact]
        public void ABetOnTheLobbysTableIsDealtToTheWinnerTheWinAndTheRoadThenTheNextRoundRebetsClearsAndConfirmsAnew()
        {
            var host = Loopback.Start(betSeconds: 3);   // the next hand comes 4.2 s after one: the deal (its clips and waits) has that long
            var exceptions = new List<string>();
            // Exceptions are kept with their stack trace so the final assertion can print them.
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text + trace); };
            Application.logMessageReceived += log;
            try
            {
                var table = new BaccaratTableScene(host, "P600");
                Landscape_BetView bet = table.Join();
                GameObject Bet(string name) => (GameObject)TestKit.Get<object>(bet, name);
                void Click(string name) => ExecuteEvents.Execute(Bet(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                var myBanker = (GameObject)TestKit.Get<object>(table.View<Landscape_ChipsView>(), "myBankerBetText");
                double Balance() => host.Accounts.Login("P600").Balance;
                Click("bankerBetGameObject");
                Assert.Equal("100", myBanker.GetComponentInChildren<Text>().text);
                Click("confirmGameObject");
                // The server has taken the confirmed 100 once the balance reaches 9900.
                TestKit.Pump(() => Balance() == 9900);

                // the server's hand: the cards' clips deal it, each side's points shown, to the winner and the road
                var board = table.View<Landscape_ScoreBoardView>();
                // A counter that is empty or not a number reads as 0.
                int Count(string side) => int.TryParse(((GameObject)TestKit.Get<object>(board, side + "TopText")).GetComponent<Text>().text, out int n) ? n : 0;
                // The road counters add up to 1 once the first hand has been recorded.
                TestKit.Pump(() => Count("banker") + Count("player") + Count("tie") == 1, 20000);
                Assert.Single(host.Accounts.Login("P600").Rounds);   // the hand shown is the one bet on: the next is not dealt yet
                List<int> result = TestKit.Get<Baccarat_ShowHandData>(table.main, "showHandData").resultType;
                var cards = table.View<Landscape_CardView>();
                // A resultType[0] of 0 is the banker and 1 is the player; any other value is a
                // tie.
                string winner = result[0] == 0 ? "banker" : result[0] == 1 ? "player" : "tie";
                Assert.Equal(1, Count(winner));
                // The state name is built from the side, for example "banker" gives
                // "BankerWinAnimation".
                Assert.True(((GameObject)TestKit.Get<object>(cards, winner + "WinObj")).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(char.ToUpper(winner[0]) + winner.Substring(1) + "WinAnimation"));
                int Points(string side) => int.Parse(((GameObject)TestKit.Get<object>(cards, side + "AmtObj")).transform.Find("AmtText").GetComponent<Text>().text);
                Assert.Equal(winner, Points("banker") > Points("player") ? "banker" : Points("player") > Points("banker") ? "player" : "tie");

                // the win: the bet view's credit is the server's balance, a payout is shown
                double balance = Balance();
                // The gain is measured from 9900, the balance after the stake, so 0 means nothing
                // came back. Only these three amounts are accepted.
                Assert.Contains(balance - 9900, new double[] { 0, 100, 195 });
                Assert.Equal(balance, TestKit.Get<double>(bet, "credit"));
                // The win text is checked only when something came back.
                if (balance > 9900) Assert.Equal((balance - 9900).ToString(), ((GameObject)TestKit.Get<object>(table.View<Landscape_YouWinView>(), "winAmountText")).GetComponent<Text>().text);

                // the next round opens with the last bet to repeat; rebet, clear, a new bet confirmed
                TestKit.Pump(() => Bet("betGlowObject").activeSelf);
                Assert.True(Bet("rebetGameObject").activeSelf);
                Click("rebetGameObject");
                Assert.True(myBanker.activeSelf);
                Click("clearGameObject");
                Assert.False(myBanker.activeSelf);
                Click("bankerBetGameObject");
                // Two chips of 100 each show a bet of 200.
                Click("bankerBetGameObject");
                Assert.Equal("200", myBanker.GetComponentInChildren<Text>().text);
                Click("confirmGameObject");
                // The rebet was cleared, so only the new 200 leaves the balance, not 300.
                TestKit.Pump(() => Balance() == balance - 200);
                Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
