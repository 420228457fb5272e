using System;
using System.Linq;
using Integrate;
using Program.Tests.SlotCore;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Game;
using Xunit;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.SlotGames
{
    /// <summary>The jackpot job from a room's own spin: the game service stand-in answers it with a jackpot, the room starts its jackpot game, the picks make the server's jackpot, whose win is shown and paid.</summary>
    [Collection("Engine")]
    public class JackpotGameTests
    {
        /// <summary>
        /// Room 400 (SlotRoom400YetiXmas on SlotMachineFrozen, 5 reels × 3 rows, 25 lines) on its FrozenReelSpinManager, whose
        /// featured icon plays the jackpot symbol before the room instantiates its jackpot game from the prefab: twelve ice
        /// blocks (tk2d buttons), the status bar's medals (three a type), the board, its background and the win pop-up.
        /// </summary>
        static void Room400(RoomScene scene)
        {
            // The featured icon plays the jackpot symbol from these clips before the jackpot game
            // is instantiated.
            var featured = ((FrozenReelSpinManager)scene.Spin).featureIcon.GetComponent<tk2dSpriteAnimator>(); // the jackpot symbol's clips
            featured.Library = RoomScene.Child(scene.Root.transform, "JackpotSymbolClips").AddComponent<tk2dSpriteAnimation>();
            // Each clip has 30 empty frames and plays once, so it ends and the room moves on.
            featured.Library.clips = new[] { "5", "5-Animate" }.Select(name => new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[30], wrapMode = tk2dSpriteAnimationClip.WrapMode.Once }).ToArray();
            var game = Prefab<Room400FlipThreeJackpotGame>(scene);
            // Twelve pickable places, each with a sprite and a clickable item.
            TestKit.Set(game, "selectionObjects", Enumerable.Range(0, 12).Select(i => Kit(game.jackpotGame, "IceBlock" + i, typeof(tk2dSprite), typeof(tk2dUIItem))).ToArray());
            // Twelve medals are grouped three to a type for four types; Filled below reads them
            // this way.
            TestKit.Set(game, "statusProgressObjects", Enumerable.Range(0, 12).Select(i => Kit(game.jackpotGame, "Medal" + i, typeof(tk2dSprite))).ToArray());
            WinPopUp(game.jackpotAnimation);
            ((SlotRoom400YetiXmas)scene.Room).jackpotGamePrefab = game.gameObject;
        }

        /// <summary>The room's jackpot prefab (an asset, not in the scene) holding the part, filled; a sound each jackpot on the audio manager.</summary>
        static T Prefab<T>(RoomScene scene) where T : MonoBehaviour
        {
            // Four jackpot sounds, one per jackpot type, each 4410 samples at 44100 Hz, which is
            // 0.1 s mono.
            UnityEngine.Object.FindObjectOfType<SM_AudioManager>(true).customJackpotSound = Enumerable.Range(0, 4).Select(i => AudioClip.Create("jackpot" + i, 4410, 1, 44100, false)).ToArray();
            GameObject prefabs = RoomScene.Child(scene.Root.transform, "Prefabs");
            // The holder is inactive so the part stays an unstarted template until the room
            // instantiates it, as a prefab asset would.
            prefabs.SetActive(false);
            var part = RoomScene.Child(prefabs.transform, typeof(T).Name).AddComponent<T>();
            Scene.Fill(part, part.transform, true, createObjects: true);
            return part;
        }

        /// <summary>Room 500 (SlotRoom500UltimateZeus on GodzillaReelSpinManager), which instantiates its jackpot win animation (JackpotWinAnimationZeus) from its prefab.</summary>
        static void Room500(RoomScene scene)
        {
            var animation = Prefab<JackpotWinAnimationZeus>(scene);
            animation.jackpotAmountTxt.AddComponent<EasyFontTextMesh>(); // its texts and sprites
            foreach (GameObject sprite in new[] { animation.jackpotWinTxt, animation.jackpotTitle }) if (sprite.GetComponent<tk2dSprite>() == null) sprite.AddComponent<tk2dSprite>();
            // Two gem kinds, each with a ConstantForce, for the win animation's burst.
            TestKit.Set(TestKit.Get<object>(animation, "burstSprite"), "prefabGemObject", Enumerable.Range(0, 2).Select(i => Kit(animation.transform.parent.gameObject, "Gem" + i, typeof(ConstantForce))).ToArray()); // the gems it bursts, two kinds
            ((SlotRoom500UltimateZeus)scene.Room).jackpotGamePrefab = animation.gameObject;
        }

        /// <summary>The jackpot win pop-up on the game's jackpot animation: its texts, titles and collect button.</summary>
        static void WinPopUp(GameObject animation)
        {
            var win = animation.AddComponent<JackpotWinningPopUpAnimation>();
            Scene.Fill(win, win.transform, true, createObjects: true);
            // These are the component types the test later reads from the pop-up's text and close
            // button.
            win.jackpotAmountTxt.AddComponent<tk2dTextMesh>();
            win.closeButtonObject.AddComponent<UnityEngine.UI.Button>();
        }

        /// <summary>
        /// Room 3600 (SlotRoom3600GoldFish on SlotMachineP037, 5 reels × 4 rows) on its Room3600SpinManager (a ReelSpinManagerV2),
        /// whose jackpot game (Room3600PickOneJackpotGame, a PickOneJackpotGame) is in the room's scene: the scene's help is the
        /// HelpManagerV3 whose page the game opens (the room scene's), and the game's jackpot animation holds the win pop-up.
        /// </summary>
        static void Room3600(RoomScene scene) => WinPopUp(((SlotRoom3600GoldFish)scene.Room).jackpotGame.jackpotAnimation);

        static GameObject Kit(GameObject parent, string name, params System.Type[] components)
        {
            GameObject go = RoomScene.Child(parent.transform, name);
            foreach (System.Type c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>
        /// The room's play bar spins; the stand-in answers with a jackpot; the room plays its jackpot (play) until it hands back to
        /// the slot; the win shown (the lines and the jackpot) and the balance are the server's; the next spin is a normal one, with its reels.
        /// </summary>
        static void PlayJackpot(Type roomType, Action<RoomScene> setup, Action<RoomScene, JSONNode> play)
        {
            using (var room = new RoomScene(roomType, SlotCore.ClassicSpinTests.Seed(roomType, spin => spin["Jackpot"] != null))) // the first spin draws five wilds on a line
            {
                setup(room);
                room.Open();

                // Clicking before the start button shows would be lost.
                TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
                room.Play.slotMachineStartButton.GetComponent<tk2dUIItem>().SimulateClick();
                TestKit.Pump(() => room.NoFault() && room.Replies.Count == 1, 20000);
                JSONNode reply = room.Replies.Single();
                Assert.Equal(0, reply["CurrentMode"].AsInt); // the jackpot is the spin's: no jackpot mode follows
                play(room, reply);

                var topBar = SM_TopUIBarManager.Instance;
                // The total win is shown with thousands separators and includes both the line wins
                // and the jackpot.
                Assert.Equal(reply["TotalCoinsWin"].AsLong.ToString("###,###,###,##0"), room.Play.controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text); // the lines and the jackpot
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance.ToString(), topBar.textTotalBalance.GetComponent<EasyFontTextMesh>().Text);
                // The server's stored balance must match the reply's TotalCoins.
                Assert.Equal(reply["TotalCoins"].AsDouble, room.Server.Accounts.Login(room.Player).Balance);
                TestKit.Pump(() => room.NoFault() && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeInHierarchy, 20000);

                room.Play.slotMachineStartButton.GetComponent<tk2dUIItem>().SimulateClick(); // the next spin is a normal one, with its reels
                TestKit.Pump(() => room.NoFault() && room.Replies.Count == 2, 20000);
                Assert.Equal(0, room.Replies[1]["CurrentMode"].AsInt);
                // The reply holds one SpinResult entry per reel column.
                Assert.Equal(room.Room.Cols(), room.Replies[1]["SpinResult"].Count);
            }
        }

        /// <summary>
        /// The room's jackpot game (the one its jackpotGame holds) starts, dealt the server's jackpot; the player's picks (pick: on the
        /// game and the server's type) end on it; the win pop-up shows its title and, collected, the whole amount; the game hands back.
        /// </summary>
        static Action<RoomScene, JSONNode> Picks(Action<JackpotGameManager, int> pick) => (room, reply) =>
        {
            JackpotGameManager game = null;
            // This waits until the room's jackpotGame is set, its jackpotType is no longer -1 and
            // its board is active, so the picks start on a dealt game.
            TestKit.Pump(() => room.NoFault() && (game = TestKit.Get<JackpotGameManager>(room.Room, "jackpotGame")) != null && TestKit.Get<int>(game, "jackpotType") != -1 && game.jackpotGame.activeSelf, 30000); // dealt the server's jackpot
            int type = reply["Jackpot"]["Type"].AsInt;
            var win = game.jackpotAnimation.GetComponent<JackpotWinningPopUpAnimation>();
            pick(game, type);
            TestKit.Pump(() => room.NoFault() && win.gameObject.activeSelf, 10000);
            // The titles are listed in the server's type order: 0 grand, 1 major, 2 minor, 3 mini.
            Assert.True(new[] { win.jackpotTitle_grand, win.jackpotTitle_major, win.jackpotTitle_minor, win.jackpotTitle_mini }[type].activeSelf);

            TestKit.Pump(() => room.NoFault() && win.closeButtonObject.activeSelf, 20000); // the collect button shows while the amount counts up
            // The Button's onClick is invoked directly, because the close button is a UI Button,
            // not a tk2d item.
            win.closeButtonObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(reply["Jackpot"]["Amount"].AsLong.ToString("###,###,###,##0"), win.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text); // collected: the whole amount at once
            TestKit.Pump(() => room.NoFault() && !win.gameObject.activeSelf && !game.jackpotGame.activeSelf, 20000); // the game hands back to the slot
        };

        [Theory]
        [InlineData(typeof(SlotRoom2500FortuneLion))]
        [InlineData(typeof(SlotRoom2800ThreeDragon))]
        public void TheRoomsJackpotPlaysItsTransitionThenHandsBackToTheSlot(Type roomType) =>
            PlayJackpot(roomType, room => { }, (room, reply) => // the room shows its jackpot transition, then its spin manager goes on
            {
                // The transition must show and then hide, after which the slot is idle and out of
                // jackpot mode.
                var transition = TestKit.Get<GameObject>(room.Room, "jackpotTransition");
                TestKit.Pump(() => room.NoFault() && transition.activeSelf, 20000);
                TestKit.Pump(() => room.NoFault() && !transition.activeSelf && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
                Assert.False(TestKit.Get<bool>(room.Room, "inJackpotMode"));
            });

        [Fact]
        public void OnGodzillaReelSpinManagerTheSpinsJackpotCountsUpInItsWinAnimationAndTheWinShownKeepsIt() =>
            PlayJackpot(typeof(SlotRoom500UltimateZeus), Room500, (room, reply) => // room 500 instantiates its jackpot win animation from its prefab
            {
                JackpotWinAnimationZeus shown = null;
                // The instance to follow is the one whose panel is active, which is the one the
                // room instantiated.
                TestKit.Pump(() => room.NoFault() && (shown = UnityEngine.Object.FindObjectsOfType<JackpotWinAnimationZeus>().FirstOrDefault(a => a.jackpotAnimationPanel.activeSelf)) != null, 30000);
                // The longer timeout leaves time for the count up to the jackpot amount.
                TestKit.Pump(() => room.NoFault() && shown.jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text == reply["Jackpot"]["Amount"].AsLong.ToString("###,###,###,##0"), 60000); // counted up to the server's jackpot
                TestKit.Pump(() => room.NoFault() && !shown.jackpotAnimationPanel.activeSelf && !room.Spin.inChecking, 30000); // it hands back to the slot
            });

        [Fact]
        public void OnRoom1400TheWheelsSpinsMakeTheJackpotWhoseWinCollectedHandsBackToTheSlot() =>
            PlayJackpot(typeof(SlotRoom1400Safari), room => TestKit.Set(UnityEngine.Object.FindObjectOfType<JackpotWinAnimationRoom1400>(true), "safariSlot", null), (room, reply) => // its win animation's prefab leaves the room unwired
            {
                var game = ((SlotRoom1400Safari)room.Room).jackpotGame;
                var win = game.jackpotAnimation.GetComponent<JackpotWinAnimationRoom1400>();
                var spin = game.SpinButton.GetComponent<UnityEngine.UI.Button>();
                TestKit.Pump(() => room.NoFault() && game.jackpotGame.activeInHierarchy, 30000);
                // The spin is pressed only when the button is interactable and the collect button
                // is not showing, with 5 frames between presses, until the collect button appears.
                while (!win.closeButtonObject.activeInHierarchy) // the player spins the wheel until the jackpot's win shows its collect button
                {
                    TestKit.Pump(() => room.NoFault() && (spin.interactable || win.closeButtonObject.activeInHierarchy), 30000);
                    if (!win.closeButtonObject.activeInHierarchy) spin.onClick.Invoke();
                    EngineLoop.Run(5);
                }
                win.closeButtonObject.GetComponent<tk2dUIItem>().SimulateClick();
                TestKit.Pump(() => room.NoFault() && !win.jackpotAnimationPanel.activeSelf && !((SlotRoom1400Safari)room.Room).inJackpotMode, 30000); // it hands back to the slot
            });

        [Fact]
        public void AJackpotSpinStartsTheRoomsJackpotGameWhosePicksMakeTheServersJackpotShownAndPaidAndTheNextSpinIsNormal() =>
            PlayJackpot(typeof(SlotRoom400YetiXmas), Room400, Picks((game, type) => // room 400 instantiates its flip-three game from its prefab
            {
                var blocks = TestKit.Get<GameObject[]>(game, "selectionObjects");
                var medals = TestKit.Get<GameObject[]>(game, "statusProgressObjects");
                // The loop stops once the win animation shows, so no pick lands after the jackpot
                // is made.
                foreach (GameObject block in blocks) // the player breaks the ice until the third medal of a type wins
                {
                    if (game.jackpotAnimation.activeSelf) break;
                    block.GetComponent<tk2dUIItem>().SimulateClick();
                    EngineLoop.Run(30);
                }
                TestKit.Pump(() => game.jackpotAnimation.activeSelf, 10000);
                // Medals for a type t sit at indices 3t to 3t + 2, so type 2 uses 6, 7 and 8.
                int Filled(int medalType) => Enumerable.Range(medalType * 3, 3).Count(i => medals[i].activeSelf);
                Assert.Equal(3, Filled(type)); // the server's jackpot filled its three medals, no other type did
                Assert.All(Enumerable.Range(0, 4).Where(t => t != type), t => Assert.True(Filled(t) < 3));
            }));

        [Fact]
        public void OnReelSpinManagerV2TheSpinsJackpotStartsThePickOneGameWhosePickShowsTheServersJackpotShownAndPaid() =>
            PlayJackpot(typeof(SlotRoom3600GoldFish), Room3600, Picks((game, type) => // room 3600's pick-one game is in its scene
            {
                var pickOne = (Room3600PickOneJackpotGame)game;
                // One pick is enough; the first holder's button is used.
                pickOne.selectionHolder[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the player picks a fish
                PickOneJackpotGame.CollectableSprite shown = pickOne.englishCollectableSprite;
                // The sprites are indexed by the server's type in the order grand, major, minor,
                // mini, and Assert.Same requires that exact sprite object.
                Assert.Same(new[] { shown.grandSprite, shown.majorSprite, shown.minorSprite, shown.miniSprite }[type], pickOne.categeoryObj.GetComponent<UnityEngine.UI.Image>().sprite); // the server's jackpot
                TestKit.Pump(() => pickOne.PopupObj.activeSelf, 10000); // the jackpot complete pop-up
            }));
    }
}
