/*
 * Build puts the funky monkey arcade together on one SceneKit and returns a Scene holder whose
 * fields tests use to press buttons and read texts. It adds sound, the game, the data manager and
 * the controller, then a top panel, a four-row history board, a bet panel of 18 buttons and the
 * climbing game. One list of fifteen monkey pairs feeds both the bet buttons and the result cells,
 * so button i and result cell i stand for the same pair. The panels are linked to each other
 * through fields set by name. Two engine frames run after kit.Start, so the startup has already
 * happened when Build returns.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrivia;
using Fenrivia.Arcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Program.Tests.TableArcade
{
    /// <summary>The funky monkey scene: data manager, controller, top panel, history board, bet panel, climbing game; started.</summary>
    static class FunkyMonkeyScene
    {
        /// <summary>
        /// The handles tests need after Build returns: the kit, data manager, the three main views,
        /// the credit text and the total and no-more-bet objects.
        /// </summary>
        public class Scene
        {
            public SceneKit kit = new SceneKit("FunkyMonkeyScene");
            public ArcadeDataManager data;
            public BetMainView bet;
            public GameMainView game;
            public HistoryMainView history;
            public TextMeshProUGUI credit;
            public GameObject totalBet, totalWin, noMoreBet;
        }

        public static Scene Build()
        {
            var s = new Scene();
            var kit = s.kit;
            var sound = kit.Add<ArcadeSoundManager>("Sound");
            // Three voice clip slots with no clip in them.
            sound.specialWinVoiceClip = new AudioClip[3];
            kit.Add<FunckyMonkeyArcadeImpl>("GameImpl");
            s.data = kit.Add<ArcadeDataManager>("DataManager");
            var controller = kit.Add<FunkyMonkeyController>("Controller");
            TestKit.Set(controller, "loadingCanvas", kit.Child("Loading"));
            var topGo = kit.Child("TopPanel");
            // The top panel only needs its credit text here, and the same text is kept in
            // s.credit.
            TestKit.Set(topGo.AddComponent<BaseTopPanelMainView>(), "playerCreditText", s.credit = kit.Text("Credit", topGo));

            // the history board: a row for the last result and one for each result of the table
            var historyGo = kit.Child("History");
            historyGo.AddComponent<Animator>();
            s.history = historyGo.AddComponent<HistoryMainView>();
            // Each history row gets index, winner and odds texts, three special markers, two bonus
            // objects and a bonus number text.
            s.history.historyComponent = Enumerable.Range(0, 4).Select(i =>
            {
                var row = kit.Child("Row" + i, historyGo);
                return new HistoryMainView.HistoryComponent
                {
                    numIndexTxt = kit.Text("Index", row).gameObject, winningTxt = kit.Text("Winner", row).gameObject, centerNumTxt = kit.Text("Odds", row).gameObject,
                    specialTypeObj = Enumerable.Range(0, 3).Select(k => kit.Child("Special" + k, row)).ToArray(),
                    bonusObj = Enumerable.Range(0, 2).Select(k => kit.Child("Bonus" + k, row)).ToArray(), bonusNumTxt = kit.Text("BonusNum", row).gameObject,
                };
            }).ToArray();

            // the bet panel: 15 pairs of monkeys and 3 side bets
            var pairs = new List<int[]>();
            // Every a < b pair from 1 to 6 gives 5 + 4 + 3 + 2 + 1 = 15 pairs in order: pairs[0]
            // is (1,2), pairs[4] is (1,6), pairs[14] is (5,6).
            for (int a = 1; a <= 6; a++) for (int b = a + 1; b <= 6; b++) pairs.Add(new[] { a, b });
            var betGo = kit.Child("BetPanel");
            s.bet = betGo.AddComponent<BetMainView>();
            // Buttons 0 to 14 carry their pair's monkey numbers; buttons 15 to 17 are the side
            // bets with num1 and num2 at 0 and isSpecialButton set.
            s.bet.betButtonComponent = Enumerable.Range(0, 18).Select(i =>
            {
                var button = kit.Child("Bet" + i, betGo);
                button.AddComponent<Button>();
                // Each bet button has a Button, an EventTrigger, a Face image, a HighLight child
                // and Odds and Amount texts.
                button.AddComponent<EventTrigger>();
                kit.Add<Image>("Face", button);
                kit.Child("HighLight", button);
                return new BetMainView.BetButtonComponent
                {
                    buttonObj = button, multiplyObj = kit.Text("Odds", button).gameObject, valueRightObj = kit.Text("Amount", button).gameObject,
                    num1 = i < 15 ? pairs[i][0] : 0, num2 = i < 15 ? pairs[i][1] : 0, isSpecialButton = i >= 15,
                };
            }).ToArray();
            var coin = kit.Child("Coin", betGo);
            coin.AddComponent<Button>();
            // There is a single coin button, so only one coin choice is offered.
            s.bet.coinObj = new[] { coin };
            TestKit.Set(s.bet, "coinText", kit.Text("CoinValue", betGo).gameObject);
            s.bet.actionButton = new[] { "Clear", "Rebet", "Confirm", "Undo" }.Select(n => { var b = kit.Child(n, betGo); b.AddComponent<Button>(); return b; }).ToArray();
            // the scene wires the action buttons to the panel (persistent onClick listeners)
            var actions = new UnityEngine.Events.UnityAction[] { s.bet.ClearBet, s.bet.RebetBet, s.bet.ConfirmBet, s.bet.UndoBet };
            // The listeners are added in the same index order as the names, so actionButton[2]
            // confirms and actionButton[3] undoes.
            for (int i = 0; i < 4; i++) s.bet.actionButton[i].GetComponent<Button>().onClick.AddListener(actions[i]);
            // Three sprite slots with no sprite in them.
            TestKit.Set(s.bet, "betButtonSprite", new Sprite[3]);
            TestKit.Set(s.bet, "totalBetObj", s.totalBet = kit.Text("TotalBet", betGo).gameObject);
            TestKit.Set(s.bet, "totalWinObj", s.totalWin = kit.Text("TotalWin", betGo).gameObject);
            TestKit.Set(s.bet, "minAmountObj", kit.Text("Min", betGo).gameObject);
            TestKit.Set(s.bet, "maxAmountObj", kit.Text("Max", betGo).gameObject);
            TestKit.Set(s.bet, "noMoreBetObj", s.noMoreBet = kit.Child("NoMoreBet", betGo));
            // No-more-bet starts hidden and stays reachable through s.noMoreBet, so tests can see
            // when the panel shows it.
            s.noMoreBet.SetActive(false);
            // Six first-display slots and five second-display slots, each with a Mark child.
            TestKit.Set(s.bet, "firstDisplayObj", Enumerable.Range(0, 6).Select(i => { var d = kit.Child("First" + i, betGo); kit.Child("Mark", d); return d; }).ToArray());
            TestKit.Set(s.bet, "secondDisplayObj", Enumerable.Range(0, 5).Select(i => { var d = kit.Child("Second" + i, betGo); kit.Child("Mark", d); return d; }).ToArray());

            // the climbing game: six monkeys over two stages, the winner's pattern fastest
            var gameGo = kit.Child("Game");
            s.game = gameGo.AddComponent<GameMainView>();
            // The bet panel points at the game root and the game points back at the bet panel, so
            // each can reach the other.
            TestKit.Set(s.bet, "gameObj", gameGo);
            TestKit.Set(s.game, "uiObj", kit.Child("GameUI", gameGo));
            TestKit.Set(s.game, "gameObj", kit.Child("Stage", gameGo));
            TestKit.Set(s.game, "betObj", betGo);
            // Two stages, at heights 1 and 2.
            TestKit.Set(s.game, "stageYNum", new[] { 1f, 2f });
            TestKit.Set(s.game, "cameraObj", kit.Add<Camera>("GameCam", gameGo).gameObject);
            TestKit.Set(s.game, "startObj", kit.Child("Start", gameGo));
            // Pattern p takes 0.5 + 0.2p for each stage: pattern 0 takes 0.5 and pattern 5 takes
            // 1.5.
            s.game.monkeySpeedPattern = Enumerable.Range(0, 6).Select(p => new GameMainView.MonkeySpeedPattern { stageTime = new[] { 0.5f + 0.2f * p, 0.5f + 0.2f * p } }).ToArray();
            // The monkeys are numbered 1 to 6 in both their object names and monkeyNum, while
            // their shadows are named from 0.
            s.game.monkeys = Enumerable.Range(0, 6).Select(i => new GameMainView.Monkeys
            {
                monkeyObj = kit.Add<Animator>("Monkey" + (i + 1), gameGo).gameObject, shadowObj = kit.Child("Shadow" + i, gameGo), monkeyNum = i + 1,
            }).ToArray();
            s.game.bonusEvent = new GameMainView.BonusEvent[0];
            s.game.bonusCloud = kit.Child("Cloud", gameGo);
            s.game.sideBetObj = kit.Add<Image>("SideBet", gameGo).gameObject;
            s.game.sideBetSprite = new Sprite[3];
            // Three result panels, each with a Background child and three texts.
            s.game.resultObj = Enumerable.Range(0, 3).Select(i =>
            {
                var r = kit.Child("Result" + i, gameGo);
                kit.Child("Background", r);
                for (int k = 1; k <= 3; k++) kit.Text("Text" + k, r);
                return r;
            }).ToArray();
            // The 18 result cells line up with the bet buttons: cells 0 to 14 have the same pair
            // numbers and an arrow, and the three side-bet cells have neither.
            s.game.resultComponent = Enumerable.Range(0, 18).Select(i => new GameMainView.ResultComponent
            {
                background = kit.Add<Image>("Cell" + i, gameGo).gameObject, multiplier = kit.Add<Text>("CellOdds" + i, gameGo).gameObject,
                arrow = i < 15 ? kit.Child("Arrow" + i, gameGo) : null, firstNum = i < 15 ? pairs[i][0] : 0, secondNum = i < 15 ? pairs[i][1] : 0,
            }).ToArray();
            s.game.playerSelectImage = new Sprite[2];
            s.game.loadingObj = kit.Child("GameLoading", gameGo);

            kit.Start();
            // Two frames after kit.Start let the startup finish before the scene is handed back.
            EngineLoop.Run(2);
            return s;
        }
    }
}
