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
    [Collection("Engine")]
    public class HorseRacingSimulationTests
    {
        static readonly int[] Odds = { 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 25, 30, 40, 50 };

        static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

        static HorseRacingHistoryMainView History(SceneKit kit, string name)
        {
            var view = kit.Add<HorseRacingHistoryMainView>(name);
            view.historyComponent = Enumerable.Range(0, 5).Select(i =>
            {
                var row = kit.Child(name + "Row" + i, view.gameObject);
                return new HorseRacingHistoryMainView.HistoryComponent
                {
                    parent = row,
                    winningL = kit.Text("Winner", row).gameObject,
                    mulL = kit.Text("Odds", row).gameObject,
                };
            }).ToArray();
            return view;
        }

        [Fact]
        public void SimulatedRoundShowsOddsTakesABetRunsTheRaceShowsWinnersAndRebetsNextRound()
        {
            EngineLoop.Reset();
            var kit = new SceneKit("HorseRacingScene");
            kit.Add<ArcadeSoundManager>("Sound");
            kit.Add<HorseRacingSoundManager>("HorseSound");

            var topGo = kit.Child("TopPanel");
            topGo.AddComponent<Canvas>();
            var top = topGo.AddComponent<BaseTopPanelMainView>();
            var credit = kit.Text("Credit", topGo);
            SceneKit.Set(top, "playerCreditText", credit);

            var currentHistory = History(kit, "CurrentHistory");
            var previousHistory = History(kit, "PreviousHistory");

            var simulator = kit.Add<HorseRacingResultSimulator>("Simulator");
            simulator.oddsArr = Odds;
            simulator.historyArr = Enumerable.Range(1, 5).Select(i => new HorseRacingResultSimulator.HistoryDetails { winner1 = i, winner2 = i + 1, odds = 10 * i }).ToArray();

            var controller = kit.Add<HorseRacingGameController>("Controller");
            SceneKit.Set(controller, "isSimulation", true);
            SceneKit.Set(controller, "loadingCanvas", kit.Child("Loading"));
            SceneKit.Set(controller, "historyCurrentView", currentHistory);

            // the bet panel: 15 pairs of horses, four action buttons (clear, rebet, confirm, undo), one coin
            var betGo = kit.Child("BetPanel");
            var bet = betGo.AddComponent<HorseRacingBetMainView>();
            var fast = kit.Child("Fast", betGo);
            fast.AddComponent<Toggle>();
            bet.isFastModeGO = fast;
            bet.actionButton = new[] { "Clear", "Rebet", "Confirm", "Undo" }.Select(n => { var b = kit.Child(n, betGo); b.AddComponent<Button>(); return b; }).ToArray();
            bet.betButtonComponent = Enumerable.Range(0, 15).Select(i =>
            {
                var button = kit.Child("Bet" + i, betGo);
                button.AddComponent<Button>();
                button.AddComponent<EventTrigger>();
                kit.Add<Image>("Face", button);
                return new BetMainView.BetButtonComponent { buttonObj = button, multiplyObj = kit.Text("Odds", button).gameObject, valueRightObj = kit.Text("Amount", button).gameObject };
            }).ToArray();
            var coin = kit.Child("Coin", betGo);
            coin.AddComponent<Button>();
            coin.AddComponent<Image>();
            bet.coinObj = new[] { coin };
            var totalBet = kit.Text("TotalBet", betGo).gameObject;
            SceneKit.Set(bet, "betButtonSprite", new Sprite[3]);
            SceneKit.Set(bet, "totalBetObj", totalBet);
            SceneKit.Set(bet, "firstDisplayObj", new GameObject[0]);
            SceneKit.Set(bet, "secondDisplayObj", new GameObject[0]);
            SceneKit.Set(bet, "noMoreBetObj", kit.Child("NoMoreBet", betGo));
            SceneKit.Set(bet, "previousBetGo", kit.Child("PreviousBetButton", betGo));
            bet.betPanelObj = kit.Child("Panel", betGo);
            foreach (string label in new[] { "starterL", "finisherL", "sprinterL" }) SceneKit.Set(bet, label, kit.Text(label, betGo));

            // the previous bet view that slides in after the race
            var prevGo = kit.Child("PreviousBet");
            var prev = prevGo.AddComponent<HorseRacingPreviousBetMainView>();
            SceneKit.Set(prev, "previousHistoryMainView", previousHistory);
            SceneKit.Set(prev, "previousBetContent", kit.Child("Content", prevGo));
            prev.offPos = kit.Child("Off", prevGo).GetComponent<RectTransform>();
            prev.onPos = kit.Child("On", prevGo).GetComponent<RectTransform>();
            prev.previousBetComponentArr = Enumerable.Range(0, 15).Select(i => new HorseRacingPreviousBetMainView.PreviousBetComponent
            {
                mulObj = kit.Text("Odds" + i, prevGo).gameObject, betValObj = kit.Text("Bet" + i, prevGo).gameObject, hideObj = kit.Child("Win" + i, prevGo),
            }).ToArray();
            var newOdds = kit.Child("NewOdds", prevGo);
            prev.newOddsBtn = newOdds.AddComponent<Button>();
            prev.totalBetTxt = kit.Text("PrevTotalBet", prevGo);
            prev.totalWinTxt = kit.Text("PrevTotalWin", prevGo);
            foreach (string label in new[] { "starterL", "finisherL", "sprinterL" }) SceneKit.Set(prev, label, kit.Text(label, prevGo));

            // the track: six horses, one race pattern, the cameras and the result board
            var mainGo = kit.Child("Track");
            var main = mainGo.AddComponent<HorseRacingMainView>();
            main.horseList = Enumerable.Range(1, 6).Select(i =>
            {
                var horse = kit.Add<HorseRacingHorseController>("Horse" + i, mainGo);
                kit.Add<Animator>("Horse", horse.gameObject);
                kit.Add<Animator>("Stagger", horse.gameObject);
                return horse;
            }).ToArray();
            main.loserTimeRange = new Vector2(0.5f, 1f);
            main.trackCam = kit.Add<Camera>("TrackCam").gameObject;
            main.mainCam = kit.Add<Camera>("MainCam").gameObject;
            foreach (string name in new[] { "trackCanvas", "door", "finishRaceResult", "betOption", "tipsObject" })
                typeof(HorseRacingMainView).GetField(name).SetValue(main, kit.Child(name, mainGo));
            main.resultOdds = kit.Text("ResultOdds", mainGo);
            main.resultID = kit.Text("ResultId", mainGo);
            main.defaultPosArr = Enumerable.Range(0, 6).Select(i => kit.Child("Gate" + i, mainGo).GetComponent<RectTransform>()).ToArray();
            main.waypoint0Time = main.waypoint1Time = main.waypoint2Time = main.waypoint3Time = main.waypoint4Time = 0.1f;
            main.waypoint5Time = main.waypoint6Time = main.waypoint7Time = main.waypoint8Time = main.waypoint9Time = 0.1f;
            RectTransform[] Marks(int w) => Enumerable.Range(0, 6).Select(i =>
            {
                var mark = kit.Child("W" + w + "H" + i, mainGo).GetComponent<RectTransform>();
                mark.anchoredPosition = new Vector2(100 * w, -10 * i);
                return mark;
            }).ToArray();
            var pattern = new Pattern
            {
                waypoint0Arr = Marks(0), waypoint1Arr = Marks(1), waypoint2Arr = Marks(2), waypoint3Arr = Marks(3), waypoint4Arr = Marks(4), waypoint5Arr = Marks(5),
                waypoint6Arr = Marks(6), waypoint7Arr = Marks(7), waypoint8Arr = Marks(8), waypoint9Arr = Marks(9), waypoint10Arr = Marks(10),
            };
            main.patternArr = Enumerable.Repeat(pattern, 6).ToArray();
            foreach (string border in new[] { "One", "Two", "Three", "Four", "Five", "Sixth", "Seventh" })
                SceneKit.Set(main, "stageBorder" + border, kit.Child("Border" + border, mainGo).transform);
            SceneKit.Set(main, "winnerTime", 2f);
            SceneKit.Set(main, "bonusMultiplierGo", kit.Child("Bonus", mainGo));
            SceneKit.Set(main, "bonusMultiplierL", kit.Text("BonusText", mainGo));
            SceneKit.Set(main, "trackBottomCanvas", kit.Child("TrackBottom", mainGo));
            var winText = kit.Text("Win", mainGo);
            SceneKit.Set(main, "coinL", kit.Text("Coin", mainGo));
            SceneKit.Set(main, "winL", winText);
            SceneKit.Set(main, "freeHorseL", kit.Text("FreeHorse", mainGo));

            kit.Start();
            EngineLoop.Run(2);

            // start data: credit, the odds on the bet buttons, the history
            Assert.Equal("1,000", credit.text);
            Assert.Equal(Odds.Select(o => o.ToString()), bet.betButtonComponent.Select(b => Shown(b.multiplyObj)));
            Assert.Equal("1-2", Shown(currentHistory.historyComponent[0].winningL));
            Assert.Equal("50", Shown(currentHistory.historyComponent[4].mulL));

            // a bet, cleared, then placed and confirmed
            Click(bet.betButtonComponent[0].buttonObj);
            Click(bet.betButtonComponent[0].buttonObj);
            Assert.Equal("100", Shown(totalBet));
            Click(bet.actionButton[0]);
            Assert.Equal("0", Shown(totalBet));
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
            Assert.NotEqual(Vector2.zero, main.horseList[0].GetComponent<RectTransform>().anchoredPosition);

            // after the board, new odds start the next round, and rebet puts the last bet back
            EngineLoop.Run(400);
            Assert.False(main.trackCanvas.activeSelf);
            Click(newOdds);
            Assert.Equal("0", Shown(totalBet));
            Click(bet.actionButton[1]);
            Assert.Equal("50", Shown(totalBet));
            Assert.Equal(50, bet.betButtonComponent[3].amount);
        }
    }
}
