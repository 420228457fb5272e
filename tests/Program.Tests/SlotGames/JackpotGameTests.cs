using System;
using System.Linq;
using Program.Tests.Global;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class JackpotGameTests
    {
        /// <summary>Room 2400's jackpot game (a pick-one game held by the room as its JackpotGameManager) and its win pop-up.</summary>
        static (ClassicSlotScene scene, PickOneJackpotGame game, Room2400JackpotWinAnimation win, GameObject[] holders) Room2400()
        {
            var scene = new ClassicSlotScene("2400").Room<ReelSpinManager, SlotMachineP025>();

            GameObject jackpot = ClassicSlotScene.Child("JackpotGame", scene.Root);
            jackpot.SetActive(false);
            var holders = Enumerable.Range(0, 12).Select(i =>
            {
                GameObject holder = ClassicSlotScene.Child("Selection" + i, jackpot);
                ClassicSlotScene.Child("Collectable", holder, true);
                ClassicSlotScene.Child("Clickable", holder, true);
                ClassicSlotScene.Child("Effect", holder, true);
                return holder;
            }).ToArray();
            var win = scene.Add<Room2400JackpotWinAnimation>("JackpotWinAnimation");
            var game = jackpot.AddComponent<Room2400PickOneJackpotGame>();
            game.selectionHolder = holders;
            ClassicSlotScene.Fill(game, jackpot.transform);
            game.jackpotAnimation = win.gameObject;
            var sprites = game.englishCollectableSprite;
            sprites.grandSprite = Sprite(); sprites.majorSprite = Sprite(); sprites.minorSprite = Sprite(); sprites.miniSprite = Sprite();
            return (scene, game, win, holders);
        }

        [Fact]
        public void APickRevealsTheServersJackpotAndTheWinPopUpHandsBackToTheSlot()
        {
            var (scene, game, win, holders) = Room2400();
            using var _ = scene;
            scene.Start();
            int done = 0;

            JackpotGameManager held = game; // the room holds its game as a JackpotGameManager
            held.gameObject.SetActive(true); // as the room does, then hands on the spin result's jackpot
            held.InitializeJackpot(JackpotType.Major, 12345, () => done++);
            EngineLoop.Run(2);
            Assert.True(game.jackpotGame.activeSelf);

            holders[4].transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
            holders[5].transform.GetChild(1).GetComponent<Button>().onClick.Invoke(); // one pick only
            EngineLoop.Run(60 * 4);

            Image picked = holders[4].transform.GetChild(0).GetComponent<Image>();
            Assert.Same(game.englishCollectableSprite.majorSprite, picked.sprite);
            Assert.True(win.gameObject.activeSelf);
            Assert.Equal(0, done);

            EngineLoop.Run(60 * 40); // the amount counts up to the jackpot, then the pop-up closes
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.Equal("12,345", win.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text);
            Assert.Equal(1, done);
            Assert.False(win.gameObject.activeSelf);
            Assert.False(game.jackpotGame.activeSelf);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }

        [Theory]
        [InlineData(-1, 5000)] // no jackpot in the spin result
        [InlineData(JackpotType.Grand, 0)] // nothing to win
        public void WithoutAJackpotTheGameHandsBackAtOnce(int type, long amount)
        {
            var (scene, game, win, _) = Room2400();
            using var __ = scene;
            scene.Start();
            int done = 0;
            game.InitializeJackpot(type, amount, () => done++);
            EngineLoop.Run(60 * 3);
            Assert.Equal(1, done);
            Assert.False(win.gameObject.activeSelf);
            Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<Room2400PickOneJackpotGame>().Length); // the board stays hidden
        }

        static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
    }
}
