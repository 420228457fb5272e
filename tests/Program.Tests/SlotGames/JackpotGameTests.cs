using System.Collections.Generic;
using System.Linq;
using Integrate;
using Program.Tests.GameServer;
using Program.Tests.SlotCore;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Game;
using Xunit;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.SlotGames
{
    /// <summary>The jackpot job from a room's own spin: the game service stand-in answers it with a jackpot, the room starts its jackpot game, the picks make the server's jackpot, whose win is shown and paid.</summary>
    [Collection("Engine")]
    public class JackpotGameTests
    {
        /// <summary>The game login's address as the lobby hands it on: a far host, which the setting points at the stand-in.</summary>
        const string GameServiceUrl = "http://203.0.113.20/SlotService/";

        /// <summary>
        /// Room 400 (SlotRoom400YetiXmas on SlotMachineFrozen, 5 reels × 3 rows, 25 lines) on its FrozenReelSpinManager, whose
        /// featured icon plays the jackpot symbol before the room instantiates its jackpot game from the prefab: twelve ice
        /// blocks (tk2d buttons), the status bar's medals (three a type), the board, its background and the win pop-up.
        /// </summary>
        static readonly ClassicSlotScene.Parts Room400 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom400YetiXmas), Spin = typeof(FrozenReelSpinManager), BigWin = typeof(CustomBigWinRoom400), Extra = new[] { typeof(Room400FreeSpinPopup) },
            Setup = scene =>
            {
                AdaptiveGameManager.Instance.CurrentRunningGameData.gameId = "400";
                var featured = ((FrozenReelSpinManager)scene.Spin).featureIcon.GetComponent<tk2dSpriteAnimator>(); // the jackpot symbol's clips
                featured.Library = ClassicSlotScene.Child(scene.Root.transform, "JackpotSymbolClips").AddComponent<tk2dSpriteAnimation>();
                featured.Library.clips = new[] { "5", "5-Animate" }.Select(name => new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[30], wrapMode = tk2dSpriteAnimationClip.WrapMode.Once }).ToArray();
                Object.FindObjectOfType<SM_AudioManager>(true).customJackpotSound = Enumerable.Range(0, 4).Select(i => AudioClip.Create("jackpot" + i, 4410, 1, 44100, false)).ToArray(); // a sound each jackpot
                GameObject prefabs = ClassicSlotScene.Child(scene.Root.transform, "Prefabs"); // assets, not in the scene
                prefabs.SetActive(false);
                GameObject prefab = ClassicSlotScene.Child(prefabs.transform, "JackpotGame");
                var game = prefab.AddComponent<Room400FlipThreeJackpotGame>();
                Scene.Fill(game, prefab.transform, true, createObjects: true);
                TestKit.Set(game, "selectionObjects", Enumerable.Range(0, 12).Select(i => Kit(game.jackpotGame, "IceBlock" + i, typeof(tk2dSprite), typeof(tk2dUIItem))).ToArray());
                TestKit.Set(game, "statusProgressObjects", Enumerable.Range(0, 12).Select(i => Kit(game.jackpotGame, "Medal" + i, typeof(tk2dSprite))).ToArray());
                var win = game.jackpotAnimation.AddComponent<JackpotWinningPopUpAnimation>();
                Scene.Fill(win, win.transform, true, createObjects: true);
                win.jackpotAmountTxt.AddComponent<tk2dTextMesh>();
                win.closeButtonObject.AddComponent<UnityEngine.UI.Button>();
                ((SlotRoom400YetiXmas)scene.Room).jackpotGamePrefab = prefab;
            },
        };

        static GameObject Kit(GameObject parent, string name, params System.Type[] components)
        {
            GameObject go = ClassicSlotScene.Child(parent.transform, name);
            foreach (System.Type c in components) go.AddComponent(c);
            return go;
        }

        [Fact]
        public void AJackpotSpinStartsTheRoomsJackpotGameWhosePicksMakeTheServersJackpotShownAndPaidAndTheNextSpinIsNormal()
        {
            var host = Loopback.Start(seed: Scene.SeedWhere("400", 25, spin => spin["Jackpot"] != null)); // the first spin draws five wilds on a line
            var replies = new List<JSONNode>();
            Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[SlotSpinConnector] {")) replies.Add(JSON.Parse(text.Substring(text.IndexOf('{')))); };
            try
            {
                var room = new ClassicSlotScene(GameServiceUrl, host.IssueTicket("P417", "slot"), Room400);
                Application.logMessageReceived += log;
                room.Open();
                TestKit.Pump(() => room.NoFault() && room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);

                room.Room.DoSpin();
                Room400FlipThreeJackpotGame game = null;
                TestKit.Pump(() => room.NoFault() && (game = Object.FindObjectsOfType<Room400FlipThreeJackpotGame>().FirstOrDefault(g => g.jackpotGame.activeSelf)) != null, 30000);
                JSONNode reply = replies.Single();
                int type = reply["Jackpot"]["Type"].AsInt;
                long amount = reply["Jackpot"]["Amount"].AsLong;
                Assert.Equal(0, reply["CurrentMode"].AsInt); // the jackpot is the spin's: no jackpot mode follows

                var blocks = TestKit.Get<GameObject[]>(game, "selectionObjects");
                var medals = TestKit.Get<GameObject[]>(game, "statusProgressObjects");
                var win = game.jackpotAnimation.GetComponent<JackpotWinningPopUpAnimation>();
                foreach (GameObject block in blocks) // the player breaks the ice until the third medal of a type wins
                {
                    if (win.gameObject.activeSelf) break;
                    block.GetComponent<tk2dUIItem>().SimulateClick();
                    EngineLoop.Run(30);
                }
                TestKit.Pump(() => room.NoFault() && win.gameObject.activeSelf, 10000);
                int Filled(int medalType) => Enumerable.Range(medalType * 3, 3).Count(i => medals[i].activeSelf);
                Assert.Equal(3, Filled(type)); // the server's jackpot filled its three medals, no other type did
                Assert.All(Enumerable.Range(0, 4).Where(t => t != type), t => Assert.True(Filled(t) < 3));
                Assert.True(new[] { win.jackpotTitle_grand, win.jackpotTitle_major, win.jackpotTitle_minor, win.jackpotTitle_mini }[type].activeSelf);

                TestKit.Pump(() => room.NoFault() && win.closeButtonObject.activeSelf, 20000); // the collect button shows while the amount counts up
                win.closeButtonObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Equal(amount.ToString("###,###,###,##0"), win.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text); // collected: the whole amount at once
                TestKit.Pump(() => room.NoFault() && !win.gameObject.activeSelf && !game.jackpotGame.activeSelf, 20000); // the game hands back to the slot
                var topBar = SM_TopUIBarManager.Instance;
                Assert.Equal(reply["TotalCoinsWin"].AsLong.ToString("###,###,###,##0"), room.Play.controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text); // the lines and the jackpot
                Assert.Equal(host.Accounts.Login("P417").Balance.ToString(), topBar.textTotalBalance.GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal(reply["TotalCoins"].AsDouble, host.Accounts.Login("P417").Balance);
                TestKit.Pump(() => room.NoFault() && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeSelf, 20000);

                room.Room.DoSpin(); // the next spin is a normal one, with its reels
                TestKit.Pump(() => room.NoFault() && replies.Count == 2, 20000);
                Assert.Equal(0, replies[1]["CurrentMode"].AsInt);
                Assert.Equal(5, replies[1]["SpinResult"].Count);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
