/*
 * Assembles the horse racing game's objects under the SceneKit's inactive root, so no script runs
 * until a test calls kit.Start. Each view is built as a tree of children and wired into its
 * script's fields: public fields are set directly, and the rest go through TestKit.Set by field
 * name, so those strings must match the scripts' field names exactly. The current history is
 * handed to the controller and the previous history to the previous bet view. The simulation flag
 * only reaches the controller's isSimulation field.
 */
using System.Linq;
using Fenrivia;
using Fenrivia.Arcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Program.Tests.TableArcade
{
    /// <summary>The horse racing scene: top panel, histories, controller, bet panel, previous bet view, track.</summary>
    class HorseRacingScene
    {
        public readonly SceneKit kit;
        /// <summary>
        /// credit is the top panel's player credit text; winText is the same object the track's
        /// winL field gets, kept here so tests can read the payout.
        /// </summary>
        public readonly TextMeshProUGUI credit, winText;
        public readonly HorseRacingHistoryMainView currentHistory, previousHistory;
        public readonly HorseRacingGameController controller;
        public readonly HorseRacingBetMainView bet;
        /// <summary>
        /// totalBet is the bet panel's total text object; newOdds is the previous bet view's button
        /// that starts the next round.
        /// </summary>
        public readonly GameObject totalBet, newOdds;
        public readonly HorseRacingPreviousBetMainView prev;
        public readonly HorseRacingMainView main;

        /// <summary>
        /// Builds a history view of five rows, each a parent object holding a Winner and an Odds
        /// text; row names start with the view's name, so the current and previous histories stay
        /// distinct in the hierarchy.
        /// </summary>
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

        /// <summary>The scene's objects, not yet started; simulation: the controller plays against HorseRacingResultSimulator, else against HorseRacingDataManager.</summary>
        public HorseRacingScene(bool simulation)
        {
                kit = new SceneKit("HorseRacingScene");
                kit.Add<ArcadeSoundManager>("Sound");
                kit.Add<HorseRacingSoundManager>("HorseSound");

                var topGo = kit.Child("TopPanel");
                topGo.AddComponent<Canvas>();
                var top = topGo.AddComponent<BaseTopPanelMainView>();
                credit = kit.Text("Credit", topGo);
                TestKit.Set(top, "playerCreditText", credit);

                currentHistory = History(kit, "CurrentHistory");
                previousHistory = History(kit, "PreviousHistory");

                controller = kit.Add<HorseRacingGameController>("Controller");
                // isSimulation picks the result source the controller plays against; no simulator
                // is added here, so the tests add one themselves before kit.Start.
                TestKit.Set(controller, "isSimulation", simulation);
                TestKit.Set(controller, "loadingCanvas", kit.Child("Loading"));
                TestKit.Set(controller, "historyCurrentView", currentHistory);

                // the bet panel: 15 pairs of horses, four action buttons (clear, rebet, confirm, undo), one coin
                var betGo = kit.Child("BetPanel");
                bet = betGo.AddComponent<HorseRacingBetMainView>();
                var fast = kit.Child("Fast", betGo);
                fast.AddComponent<Toggle>();
                bet.isFastModeGO = fast;
                // The array order fixes the indices tests click by: 0 clear, 1 rebet, 2 confirm, 3
                // undo.
                bet.actionButton = new[] { "Clear", "Rebet", "Confirm", "Undo" }.Select(n => { var b = kit.Child(n, betGo); b.AddComponent<Button>(); return b; }).ToArray();
                // Fifteen bet buttons, one per pair of horses; each gets a Button, an
                // EventTrigger, an Image child named Face, and Odds and Amount texts for the view
                // to fill.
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
                totalBet = kit.Text("TotalBet", betGo).gameObject;
                // Three empty sprite slots and two empty display arrays give the view every field
                // it reads, without any art.
                TestKit.Set(bet, "betButtonSprite", new Sprite[3]);
                TestKit.Set(bet, "totalBetObj", totalBet);
                TestKit.Set(bet, "firstDisplayObj", new GameObject[0]);
                TestKit.Set(bet, "secondDisplayObj", new GameObject[0]);
                TestKit.Set(bet, "noMoreBetObj", kit.Child("NoMoreBet", betGo));
                TestKit.Set(bet, "previousBetGo", kit.Child("PreviousBetButton", betGo));
                bet.betPanelObj = kit.Child("Panel", betGo);
                // The three label texts are private fields, so they are set by name, each on its
                // own text object.
                foreach (string label in new[] { "starterL", "finisherL", "sprinterL" }) TestKit.Set(bet, label, kit.Text(label, betGo));

                // the previous bet view that slides in after the race
                var prevGo = kit.Child("PreviousBet");
                prev = prevGo.AddComponent<HorseRacingPreviousBetMainView>();
                TestKit.Set(prev, "previousHistoryMainView", previousHistory);
                TestKit.Set(prev, "previousBetContent", kit.Child("Content", prevGo));
                prev.offPos = kit.Child("Off", prevGo).GetComponent<RectTransform>();
                prev.onPos = kit.Child("On", prevGo).GetComponent<RectTransform>();
                // Fifteen rows line up with the bet buttons by index, each with an odds text, a
                // bet value text and a Win object.
                prev.previousBetComponentArr = Enumerable.Range(0, 15).Select(i => new HorseRacingPreviousBetMainView.PreviousBetComponent
                {
                    mulObj = kit.Text("Odds" + i, prevGo).gameObject, betValObj = kit.Text("Bet" + i, prevGo).gameObject, hideObj = kit.Child("Win" + i, prevGo),
                }).ToArray();
                newOdds = kit.Child("NewOdds", prevGo);
                prev.newOddsBtn = newOdds.AddComponent<Button>();
                prev.totalBetTxt = kit.Text("PrevTotalBet", prevGo);
                prev.totalWinTxt = kit.Text("PrevTotalWin", prevGo);
                foreach (string label in new[] { "starterL", "finisherL", "sprinterL" }) TestKit.Set(prev, label, kit.Text(label, prevGo));

                // the track: six horses, one race pattern, the cameras and the result board
                var mainGo = kit.Child("Track");
                main = mainGo.AddComponent<HorseRacingMainView>();
                // Range(1, 6) yields 1 through 6, so the horses are Horse1 to Horse6, each with
                // two child animators named Horse and Stagger.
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
                // These five track objects are public fields of HorseRacingMainView, set by
                // reflection from their names.
                foreach (string name in new[] { "trackCanvas", "door", "finishRaceResult", "betOption", "tipsObject" })
                    typeof(HorseRacingMainView).GetField(name).SetValue(main, kit.Child(name, mainGo));
                main.resultOdds = kit.Text("ResultOdds", mainGo);
                main.resultID = kit.Text("ResultId", mainGo);
                main.defaultPosArr = Enumerable.Range(0, 6).Select(i => kit.Child("Gate" + i, mainGo).GetComponent<RectTransform>()).ToArray();
                // All ten waypoint times are kept small, so a race fits in the few hundred frames
                // the tests run.
                main.waypoint0Time = main.waypoint1Time = main.waypoint2Time = main.waypoint3Time = main.waypoint4Time = 0.1f;
                main.waypoint5Time = main.waypoint6Time = main.waypoint7Time = main.waypoint8Time = main.waypoint9Time = 0.1f;
                // Six marks for waypoint w, one per horse, placed at (100·w, −10·i); for example,
                // w = 3, i = 2 gives (300, −20), so each waypoint sits further along and the
                // horses are spaced downward.
                RectTransform[] Marks(int w) => Enumerable.Range(0, 6).Select(i =>
                {
                    var mark = kit.Child("W" + w + "H" + i, mainGo).GetComponent<RectTransform>();
                    mark.anchoredPosition = new Vector2(100 * w, -10 * i);
                    return mark;
                }).ToArray();
                // Eleven waypoint arrays, 0 through 10, each from its own Marks call.
                var pattern = new Pattern
                {
                    waypoint0Arr = Marks(0), waypoint1Arr = Marks(1), waypoint2Arr = Marks(2), waypoint3Arr = Marks(3), waypoint4Arr = Marks(4), waypoint5Arr = Marks(5),
                    waypoint6Arr = Marks(6), waypoint7Arr = Marks(7), waypoint8Arr = Marks(8), waypoint9Arr = Marks(9), waypoint10Arr = Marks(10),
                };
                // One Pattern instance fills all six entries, so whichever pattern the view picks,
                // the horses follow the same marks.
                main.patternArr = Enumerable.Repeat(pattern, 6).ToArray();
                // Seven stage borders, named with the suffixes exactly as written, each set by
                // name as a Transform.
                foreach (string border in new[] { "One", "Two", "Three", "Four", "Five", "Sixth", "Seventh" })
                    TestKit.Set(main, "stageBorder" + border, kit.Child("Border" + border, mainGo).transform);
                TestKit.Set(main, "winnerTime", 2f);
                TestKit.Set(main, "bonusMultiplierGo", kit.Child("Bonus", mainGo));
                TestKit.Set(main, "bonusMultiplierL", kit.Text("BonusText", mainGo));
                TestKit.Set(main, "trackBottomCanvas", kit.Child("TrackBottom", mainGo));
                // winText is also given to the view as winL, so the test reads what the track
                // writes.
                winText = kit.Text("Win", mainGo);
                TestKit.Set(main, "coinL", kit.Text("Coin", mainGo));
                TestKit.Set(main, "winL", winText);
                TestKit.Set(main, "freeHorseL", kit.Text("FreeHorse", mainGo));
        }
    }
}
