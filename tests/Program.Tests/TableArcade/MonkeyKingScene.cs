using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Arcade.MonkeyKing;

namespace Program.Tests.TableArcade
{
    /// <summary>
    /// The Monkey King roulette's scene: the game and view controllers, the roulette of 24 icons (each icon twice: position p holds
    /// icon p % 12 as the service numbers them), the side bet, the bet panel (12 icons, then the sides B, T, P), the result panel,
    /// the bonus reels, the battle with its five characters, the timer, the settings, the audio, the history and statement rows.
    /// What the scripts read and the scene does not set here is filled in as a scene holds it (SceneKit.Fill). Not yet started.
    /// </summary>
    class MonkeyKingScene
    {
        /// <summary>
        /// This order is shared by the ring and the bet panel. Ring position p holds Icons[p % 12],
        /// so position 13 holds icon 12, and bets[i] is icon Icons[i] for i below 12.
        /// </summary>
        public static readonly int[] Icons = { 11, 12, 13, 21, 22, 23, 31, 32, 33, 41, 42, 43 };
        public readonly SceneKit kit = new SceneKit("MonkeyKingScene");
        public readonly MonkeyKingGameController game;
        public readonly MonkeyKingViewController view;
        public readonly MonkeyKingRouletteController roulette;
        public readonly MonkeyKingBetPanelManager bet;
        public readonly MonkeyKingResultObject result;
        public readonly MonkeyKingBattleViewManager battle;
        /// <summary>The bet panel's objects: the icons 11 to 43, then the sides B, T, P.</summary>
        public readonly BetObject[] bets;

        /// <summary>
        /// Everything below runs with the root inactive, so no script wakes before its fields are
        /// set. kit.Start() starts the scene.
        /// </summary>
        public MonkeyKingScene(Mode mode = Mode.Normal)
        {
            kit.Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            game = kit.Add<MonkeyKingGameController>("GameController");
            // Set before the scene starts, so the controller already has the mode when it wakes.
            TestKit.Set(game, "gameMode", mode);
            view = game.gameObject.AddComponent<MonkeyKingViewController>();
            var history = kit.Child("History");
            for (int i = 0; i < 6; i++) kit.Add<MonkeyKingHistoryObject>("Row" + i, history);
            view.historyResultContainer = history;
            var prefabs = kit.Child("Prefabs");
            // This stays inactive even after kit.Start(), so the statement row template never runs
            // as a row of its own.
            prefabs.SetActive(false);
            view.statementDataPrefab = kit.Add<MonkeyKingStatementObject>("StatementRow", prefabs).gameObject;

            // the roulette's ring: its icons light up in turn, each with a dim layer
            roulette = kit.Add<MonkeyKingRouletteController>("Roulette");
            // There are 24 positions, holding each of the 12 icons twice.
            roulette._rouletteGameCharacters = Enumerable.Range(0, 24).Select(p =>
            {
                var ring = kit.Add<MonkeyKingRingObject>("Ring" + p, roulette.gameObject);
                ring.ringID = Icons[p % 12];
                ring.ringPosition = p;
                ring.gameObject.AddComponent<Animator>();
                return ring.gameObject;
            }).ToArray();
            kit.Add<Image>("SideBet").gameObject.AddComponent<MonkeyKingSideBetController>();

            // the bet panel: a bet object a bet, its button (held: repeated), dim, coin, amount and pay rate
            bet = kit.Add<MonkeyKingBetPanelManager>("BetPanel");
            bets = Icons.Select(icon => icon.ToString()).Concat(new[] { "B", "T", "P" }).Select(name =>
            {
                var go = kit.Child("Bet" + name, bet.gameObject);
                go.AddComponent<Animator>();
                var betObject = go.AddComponent<BetObject>();
                // Names that parse are icons. B, T and P take icon 0 and carry their letter as the
                // side bet type.
                if (int.TryParse(name, out int icon)) betObject.iconId = icon;
                else { betObject.iconId = 0; betObject.sideBetType = name; }
                kit.Add<Button>("BetBaseBtn", go).gameObject.AddComponent<BetObjectButtonFunction>();
                foreach (string child in new[] { "BetDimImg", "BetCoin", "BetAmountText", "PayText" }) kit.Thing(child, go);
                return betObject;
            }).ToArray();
            // Both arrays follow the order of bets, so index i names the same bet in each.
            bet.mkBetObjects = bets.Select(b => b.gameObject).ToArray();
            bet.betObjectBtn = bets.Select(b => b.transform.Find("BetBaseBtn").GetComponent<Button>()).ToArray();
            bet.unitBet = kit.Thing("UnitBet", bet.gameObject);
            kit.Thing("Unit100", bet.unitBet);
            // Fill leaves this array as it is because it is not null, so its three entries stay
            // empty.
            bet.betAmounts = new Sprite[3];   // one for each unit bet (10, 100, 1000)

            result = kit.Add<MonkeyKingResultObject>("Result");
            result.gameObject.AddComponent<CanvasGroup>();
            result.gameObject.AddComponent<Animator>();
            kit.Add<MonkeyKingBonusController>("Bonus");

            // the battle: each character's animator plays its clips on the character, whose handlers the clips' events call
            battle = kit.Add<MonkeyKingBattleViewManager>("Battle");
            BattleCharacter Character<T>(string name) where T : BattleCharacter
            {
                var animator = kit.Add<Animator>(name, battle.gameObject);
                // Skill calls OnAttackHit halfway through and OnAttackOver at its end. Lose calls
                // OnDefeated at its end.
                animator.runtimeAnimatorController = SceneKit.Clips(SceneKit.Clip("Idle", 1), SceneKit.Clip("Hurt", 0.5f), SceneKit.Clip("Win", 1),
                    SceneKit.Clip("Skill", 1.2f, ("OnAttackHit", 0.6f), ("OnAttackOver", 1.2f)), SceneKit.Clip("Lose", 1, ("OnDefeated", 1)));
                var character = animator.gameObject.AddComponent<T>();
                TestKit.Set(character, "animator", animator);
                character.battleManager = battle;
                return character;
            }
            TestKit.Set(battle, "bcWuKong", Character<BattleCharacterWuKong>("WuKong"));
            TestKit.Set(battle, "bcSpiderDemon", Character<BattleCharacterSpiderDemon>("Spider"));
            // Character returns the base type, and this field takes the derived one.
            battle.bcErLangShen = (BattleCharacterErLangShen)Character<BattleCharacterErLangShen>("ErLangShen");
            TestKit.Set(battle, "bcPrincess", Character<BattleCharacterPrincess>("Princess"));
            TestKit.Set(battle, "bcDragonKing", Character<BattleCharacterDragonKing>("DragonKing"));
            // These are read back from the fields just set, so each object is the one its
            // character lives on.
            battle.wuKong = TestKit.Get<BattleCharacter>(battle, "bcWuKong").gameObject;
            battle.spider = TestKit.Get<BattleCharacter>(battle, "bcSpiderDemon").gameObject;
            battle.erLangShen = battle.bcErLangShen.gameObject;
            battle.princess = TestKit.Get<BattleCharacter>(battle, "bcPrincess").gameObject;
            battle.dragonKing = TestKit.Get<BattleCharacter>(battle, "bcDragonKing").gameObject;

            kit.Add<MonkeyKingTimerManager>("Timer");
            var settings = kit.Add<MonkeyKingSettingManager>("Settings");
            foreach (string button in new[] { "lobbyBtn", "helpBtn", "soundBtn", "statementBtn" })   // each with its label image
                typeof(MonkeyKingSettingManager).GetField(button).SetValue(settings, kit.Thing("iconTxt", kit.Thing(button, settings.gameObject)).transform.parent.GetComponent<Button>());
            kit.Add<MonkeyKingAudioManager>("Audio");
            // This runs last because Fill only sets fields that are still null, so everything
            // assigned above is kept. The true argument also reaches the scripts under the
            // inactive root and under Prefabs.
            foreach (MonoBehaviour script in kit.root.GetComponentsInChildren<MonoBehaviour>(true))
                kit.Fill(script, script.gameObject);
            // This needs the Fill loop above to have given the result its panel.
            result.currentResultPanel.GetComponent<CanvasGroup>().alpha = 0;   // the scene holds the result hidden until a round's result
        }
    }
}
