using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Arcade.MonkeyKing;
using Xunit;

namespace Program.Tests.TableArcade
{
    [Collection("Engine")]
    public class MonkeyKingBattleTests
    {
        /// <summary>The states an animator plays, in turn, sampled each frame.</summary>
        static void Follow(Animator animator, List<string> played)
        {
            foreach (string state in new[] { "Idle", "Skill", "Hurt", "Lose", "Win" })
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(state) && (played.Count == 0 || played[played.Count - 1] != state)) played.Add(state);
        }

        [Fact]
        public void TheTestBattleFightsItOutByTheClipsEventsAndHandsTheResultBackToTheWheel()
        {
            EngineLoop.Reset();
            var exceptions = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text + trace); };
            Application.logMessageReceived += log;
            var scene = new MonkeyKingScene(Mode.TestBattle);   // the scene's test battle: the Dragon King, Wukong to win
            TestKit.Set(scene.game, "testBonusType", BonusType.DragonKing_SuperBigFour103);
            TestKit.Set(scene.game, "wukongWin", true);
            scene.game.gameData.resultIconList.Add(new GameData.ResultIconListData(32, 7));
            scene.kit.Start();
            var wukong = new List<string>();
            var dragon = new List<string>();
            bool over = false;
            for (int frame = 0; frame < 1500 && !over; frame++)
            {
                EngineLoop.RunFrame();
                Follow(scene.battle.wuKong.GetComponent<Animator>(), wukong);
                Follow(scene.battle.dragonKing.GetComponent<Animator>(), dragon);
                over = TestKit.Get<int>(scene.roulette, "_finalStop") == 7;
            }

            // the Dragon King attacks and hurts Wukong, who fights back, hurts and defeats him, and cries his win;
            // the battle's end stops the wheel at the result's position
            Assert.Equal(new[] { "Idle", "Hurt", "Skill", "Win" }, wukong);
            Assert.Equal(new[] { "Idle", "Skill", "Hurt", "Lose" }, dragon);
            Assert.True(over);
            Assert.Equal(1, scene.battle.battlePanel.GetComponent<CanvasGroup>().alpha);
            Application.logMessageReceived -= log;
            Assert.True(exceptions.Count == 0, string.Join("\n====\n", exceptions));
        }

        /// <summary>The lobby's sound settings, music off and sound effects on: the game starts with its music muted and its effects heard.</summary>
        [Fact]
        public void TheGameStartsWithTheLobbysMusicAndEffectsSettingsEachOnItsOwn()
        {
            EngineLoop.Reset();
            PlayerPrefs.SetString("musicMode", "False");
            PlayerPrefs.SetString("sfxmode", "True");
            var scene = new MonkeyKingScene(Mode.TestBattle);
            scene.kit.Start();
            EngineLoop.Run(2);
            var audio = scene.kit.root.GetComponentInChildren<MonkeyKingAudioManager>();
            PlayerPrefs.DeleteKey("musicMode");
            PlayerPrefs.DeleteKey("sfxmode");
            Assert.True(audio.baseAudio.asBGM.mute);
            Assert.False(audio.baseAudio.asSfx.mute);
        }
    }
}
