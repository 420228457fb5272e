/*
 * Plays whole rounds of the horse racing game in simulation mode, clicking the bet panel through
 * pointer events and advancing frames with EngineLoop, then checks the texts and amounts the views
 * show. Each test resets the loop, builds a fresh HorseRacingScene and adds a
 * HorseRacingResultSimulator with fixed odds and a five-entry history before kit.Start. Because
 * the root stays inactive until then, the simulator's data is in place when the scripts first run.
 */
using System.Linq;
using Fenrivia;
using Fenrivia.Arcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.TableArcade
{
    /// <summary>
    /// Tests in the Engine collection share one engine state, and xUnit runs a collection's tests
    /// one at a time.
    /// </summary>
    [Collection("Engine")]
    public class HorseRacingSimulationTests
    {
        /// <summary>
        /// Fifteen odds, one per bet button in index order; index 3 holds 8.
        /// </summary>
        static readonly int[] Odds = { 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 25, 30, 40, 50 };

        /// <summary>
        /// Sends a pointer click to the object's click handlers, as a tap on a button would.
        /// </summary>
        static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void SimulatedRoundShowsOddsTakesABetRunsTheRaceShowsWinnersAndRebetsNextRound()
        {
            EngineLoop.Reset();
            var scene = new HorseRacingScene(true);
            var kit = scene.kit;
            var simulator = kit.Add<HorseRacingResultSimulator>("Simulator");
            simulator.oddsArr = Odds;
            // Entry i has winners i and i + 1 and odds 10·i, so entry 1 reads 1-2 and entry 5
            // reads 50, which the start-data checks expect on rows 0 and 4.
            simulator.historyArr = Enumerable.Range(1, 5).Select(i => new HorseRacingResultSimulator.HistoryDetails { winner1 = i, winner2 = i + 1, odds = 10 * i }).ToArray();

            var (credit, currentHistory, previousHistory, bet, totalBet, prev, newOdds, main, winText) =
                (scene.credit, scene.currentHistory, scene.previousHistory, scene.bet, scene.totalBet, scene.prev, scene.newOdds, scene.main, scene.winText);

            kit.Start();
            // Two frames let the scripts' start-up run before anything is read.
            EngineLoop.Run(2);

            // start data: credit, the odds on the bet buttons, the history
            Assert.Equal("1,000", credit.text);
            Assert.Equal(Odds.Select(o => o.ToString()), bet.betButtonComponent.Select(b => Shown(b.multiplyObj)));
            Assert.Equal("1-2", Shown(currentHistory.historyComponent[0].winningL));
            Assert.Equal("50", Shown(currentHistory.historyComponent[4].mulL));

            // a bet, cleared, then placed and confirmed
            Click(bet.betButtonComponent[0].buttonObj);
            // Two clicks on button 0 total 100, so one click adds 50; clear then takes the total
            // back to 0.
            Click(bet.betButtonComponent[0].buttonObj);
            Assert.Equal("100", Shown(totalBet));
            Click(bet.actionButton[0]);
            Assert.Equal("0", Shown(totalBet));
            // After confirm, the previous bet view's row 3 shows the 50, and the bet button stops
            // taking clicks.
            Click(bet.betButtonComponent[3].buttonObj);
            Click(bet.actionButton[2]);
            Assert.Equal("50", Shown(prev.previousBetComponentArr[3].betValObj));
            Assert.False(bet.betButtonComponent[3].buttonObj.GetComponent<Button>().interactable);

            // the race runs to the finish and the result board shows the winners and the payout
            Assert.True(EngineLoop.RunUntil(() => main.finishRaceResult.activeSelf, 900));
            Assert.Equal(simulator.winner1 + "-" + simulator.winner2, main.resultID.text);
            Assert.Equal("400", main.resultOdds.text);
            Assert.Equal("10000", winText.text);
            Assert.Equal(simulator.winner1 + "-" + simulator.winner2, Shown(previousHistory.historyComponent[0].winningL));
            // The first horse has left the origin, so the race really moved it.
            Assert.NotEqual(Vector2.zero, main.horseList[0].GetComponent<RectTransform>().anchoredPosition);

            // after the board, new odds start the next round, and rebet puts the last bet back
            EngineLoop.Run(400);
            Assert.False(main.trackCanvas.activeSelf);
            Click(newOdds);
            Assert.Equal("0", Shown(totalBet));
            // Rebet restores the confirmed 50 on button 3.
            Click(bet.actionButton[1]);
            Assert.Equal("50", Shown(totalBet));
            Assert.Equal(50, bet.betButtonComponent[3].amount);
        }

        /// <summary>Two pairs at the same odds, both bet on and confirmed: next round, rebet puts each bet back on its own pair.</summary>
        [Fact]
        public void RebetPutsBackTheBetsOfTwoPairsAtTheSameOdds()
        {
            EngineLoop.Reset();
            var scene = new HorseRacingScene(true);
            var simulator = scene.kit.Add<HorseRacingResultSimulator>("Simulator");
            // Indices 3 and 4 both carry odds 8.
            simulator.oddsArr = new[] { 5, 6, 7, 8, 8, 10, 12, 14, 16, 18, 20, 25, 30, 40, 50 };
            simulator.historyArr = Enumerable.Range(1, 5).Select(i => new HorseRacingResultSimulator.HistoryDetails { winner1 = i, winner2 = i + 1, odds = 10 * i }).ToArray();
            var bet = scene.bet;
            scene.kit.Start();
            EngineLoop.Run(2);

            Click(bet.betButtonComponent[3].buttonObj);
            Click(bet.betButtonComponent[4].buttonObj);
            Click(bet.actionButton[2]);
            Assert.True(EngineLoop.RunUntil(() => scene.main.finishRaceResult.activeSelf, 900));
            EngineLoop.Run(400);
            Click(scene.newOdds);
            Click(bet.actionButton[1]);
            // 100 is two bets of 50, one on each pair.
            Assert.Equal("100", Shown(scene.totalBet));
            Assert.Equal(new[] { 50, 50 }, new[] { bet.betButtonComponent[3].amount, bet.betButtonComponent[4].amount });
        }
    }
}
