using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Game;
using Xunit;
using Recorded = Program.Tests.SlotCore.ClassicSpinTests.RecordedSlotService;

using static Program.Tests.SlotCore.ClassicSlotScene;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotCore
{
    /// <summary>The rooms' feature families played through their own managers on spin results in the service's format.</summary>
    [Collection("Engine")]
    public class RoomFeatureTests
    {

        static readonly int[][] NoLines = new int[0][];

        /// <summary>Room 1100 (SlotMachineMacho) on MachoSpinManager with its ExpandableWild (wild 801301).</summary>
        static readonly ClassicSlotScene.Parts Room1100 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom1100GhostPirate), Spin = typeof(MachoSpinManager), BigWin = typeof(ValbeTia.SlotMachine.CustomBigWin.CustomBigWinRoom1100),
            Extra = new[] { typeof(ExpandableWild) },
            Setup = scene =>
            {
                var wild = Object.FindObjectOfType<ExpandableWild>(true); // a wild reel over each reel, its three icons, glow and animation
                wild.expandableWildReelObject = Objects(scene, "expandReel", 5);
                wild.expandableWildIconReel1 = Objects(scene, "expandIcon1_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                wild.expandableWildIconReel2 = Objects(scene, "expandIcon2_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                wild.expandableWildIconReel3 = Objects(scene, "expandIcon3_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                wild.expandableWildIconReel4 = Objects(scene, "expandIcon4_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                wild.expandableWildIconReel5 = Objects(scene, "expandIcon5_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                wild.whiteGlow = Objects(scene, "glow", 5, typeof(SpriteRenderer));
                wild.animatedExpandableWild = Objects(scene, "animatedWild", 5, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                for (int c = 0; c < 5; c++) scene.Reels[c].name = "Reel0" + (c + 1); // the icons' holders, numbered as the room reads them
                ClassicSlotScene.Child(Get<GameObject>(scene.BigWin, "bigWinContinueBtn").transform, "TitleContinue").AddComponent<EasyFontTextMesh>();
                scene.Audio.clip.lineSfx = Enumerable.Range(0, 3).Select(i => AudioClip.Create("line" + i, 4410, 1, 44100, false)).ToArray(); // the room's three line sounds
            },
        };

        [Fact]
        public void AReelOfWildsShowsTheExpandedWildOnItsReelAndTheLinePaysThroughIt()
        {
            using (var service = new Recorded())
            {
                int[][] reels = { new[] { 6, 5, 7 }, new[] { 801301, 801301, 801301 }, new[] { 9, 5, 10 }, new[] { 11, 4, 6 }, new[] { 7, 8, 9 } };
                service.Write("Spin", Recorded.Spin(reels, new[] { new[] { 0, 3, 15, 5 } }, 9990));
                var room = new ClassicSlotScene(service.Url, "ticket", Room1100);
                room.Open();
                Loopback(room, () => room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
                var wild = Object.FindObjectOfType<ExpandableWild>(true);
                Assert.All(wild.expandableWildReelObject, reel => Assert.False(reel.activeSelf));

                room.Room.DoSpin();
                Loopback(room, () => room.Spin.coResultPresentation != null && !room.Spin.inSpinning);
                EngineLoop.Run(120);
                Assert.True(room.NoFault());
                Assert.Equal(new[] { false, true, false, false, false }, wild.expandableWildReelObject.Select(o => o.activeSelf).ToArray());
                Assert.Equal(1f, wild.animatedExpandableWild[1].GetComponent<tk2dSprite>().color.a);
                Assert.Equal(0f, wild.animatedExpandableWild[0].GetComponent<tk2dSprite>().color.a);
                for (int c = 0; c < 3; c++) Assert.True(room.Reels[c].GetSlotIconManagerOnRow(1).isWinningSymbol); // 5, wild, 5
                Assert.False(room.Reels[3].GetSlotIconManagerOnRow(1).isWinningSymbol);
                Assert.Equal(15, room.Spin.slotdata.totalWin);
            }
        }

        /// <summary>Room 500 (SlotMachineGodzilla) on GodzillaReelSpinManager with its Room500LockedIcon: symbols 6xx stick while re-spins are left.</summary>
        static readonly ClassicSlotScene.Parts Room500 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom500UltimateZeus), Spin = typeof(GodzillaReelSpinManager), Extra = new[] { typeof(Room500LockedIcon) },
            Setup = scene =>
            {
                var locked = Object.FindObjectOfType<Room500LockedIcon>(true); // a locked icon over each position
                locked.reel1 = Objects(scene, "locked1_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                locked.reel2 = Objects(scene, "locked2_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                locked.reel3 = Objects(scene, "locked3_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                locked.reel4 = Objects(scene, "locked4_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                locked.reel5 = Objects(scene, "locked5_", 3, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
                ((GodzillaReelSpinManager)scene.Spin).zeusMascott.AddComponent<SpriteRenderer>();
            },
        };

        static string Respin(string reply, int next) => reply.Substring(0, reply.Length - 1) + ",\"NextRespin\":" + next + "}";

        [Fact]
        public void StickySymbolsStayOnTheirPositionsThroughTheRespinAndAreReleasedAfterIt()
        {
            using (var service = new Recorded())
            {
                int spins = 0;
                string second = Respin(Recorded.Spin(new[] { new[] { 4, 5, 7 }, new[] { 8, 9, 10 }, new[] { 601, 601, 601 }, new[] { 11, 4, 6 }, new[] { 7, 8, 9 } }, NoLines, 9975), 0);
                string third = Respin(Recorded.Spin(new[] { new[] { 4, 5, 7 }, new[] { 8, 9, 10 }, new[] { 9, 10, 11 }, new[] { 11, 4, 6 }, new[] { 7, 8, 9 } }, NoLines, 9950), 0);
                Application.LogCallback next = (text, trace, type) =>
                {
                    if (text.StartsWith("[SlotSpinConnector] {")) service.Write("Spin", ++spins == 1 ? second : third);
                };
                Application.logMessageReceived += next;
                try
                {
                    service.Write("Spin", Respin(Recorded.Spin(new[] { new[] { 4, 601, 7 }, new[] { 8, 9, 10 }, new[] { 601, 601, 601 }, new[] { 11, 4, 6 }, new[] { 7, 8, 9 } }, NoLines, 9975), 1));
                    var room = new ClassicSlotScene(service.Url, "ticket", Room500);
                    room.Open();
                    Loopback(room, () => room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
                    var locked = Object.FindObjectOfType<Room500LockedIcon>(true);

                    room.Room.DoSpin();
                    Loopback(room, () => locked.reel3[2].activeSelf);
                    Assert.True(locked.reel1[1].activeSelf);
                    Assert.False(locked.reel1[0].activeSelf || locked.reel1[2].activeSelf || locked.reel2.Any(o => o.activeSelf));
                    Assert.True(locked.isReelWithAllLockedSymbols(2));
                    Assert.True(room.Reels[2].isReelLocked);

                    Loopback(room, () => spins == 2 && !room.Spin.inSpinning && !room.Spin.inChecking); // the re-spin runs by itself
                    EngineLoop.Run(300);
                    Assert.True(room.NoFault());
                    Assert.Equal(5, room.Reels[0].GetSlotIconManagerOnRow(1).Icon);
                    Assert.True(locked.reel1[1].activeSelf); // the sticky symbol held its place through the re-spin

                    room.Room.DoSpin(); // no re-spin left: the next spin releases them
                    Loopback(room, () => spins == 3);
                    Assert.DoesNotContain(new[] { locked.reel1, locked.reel2, locked.reel3, locked.reel4, locked.reel5 }.SelectMany(r => r), o => o.activeSelf);
                }
                finally { Application.logMessageReceived -= next; }
            }
        }

        /// <summary>Room 2200 (SlotRoom2200Shanghai) on Room2200SpinManager with its Room2200ColossalReel (colossal symbols 201 to 204).</summary>
        static readonly ClassicSlotScene.Parts Room2200 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom2200Shanghai), Spin = typeof(Room2200SpinManager), Reel = typeof(Room2200ReelManager), Lines = typeof(Room2200LineManager),
            Play = typeof(ValbeTia.SlotMachine.Controller.Room2200PlayController), FreeSpin = typeof(ValbeTia.SlotMachine.Controller.Room2200FreeSpinController),
            BigWin = typeof(ValbeTia.SlotMachine.CustomBigWin.CustomBigWinRoom2200), Audio = typeof(ValbeTia.SlotMachine.Sound.Room2200AudioManager),
            PopUps = typeof(Room2200PopUp), Extra = new[] { typeof(Room2200ColossalReel) },
            Setup = scene =>
            {
                var colossal = Object.FindObjectOfType<Room2200ColossalReel>(true); // each symbol's block in its six sizes
                colossal.symbol = Enumerable.Range(0, 4).Select(s => new Room2200ColossalReel.ColossalSymbol
                {
                    sfx = AudioClip.Create("colossal" + s, 4410, 1, 44100, false),
                    symbolOfSize = Objects(scene, "colossal" + s + "_", 6, typeof(Animator), typeof(CanvasGroup), typeof(SpriteRenderer)),
                }).ToArray();
                foreach (var size in colossal.symbol.SelectMany(s => s.symbolOfSize)) size.SetActive(false);
                ClassicSlotScene.Child(scene.Root.transform.parent, "LineCanvas"); // found by name
                var popUps = Object.FindObjectOfType<Room2200PopUp>(true);
                popUps.popUpBackground.AddComponent<SpriteRenderer>();
                var bar = Object.FindObjectOfType<ValbeTia.SlotMachine.Controller.Room2200FreeSpinController>(true);
                ClassicSlotScene.Child(Get<GameObject>(bar, "stopSpin").transform, "StopButton").AddComponent<tk2dUIItem>();
            },
        };

        [Theory]
        [InlineData(0, 5, Room2200ColossalReel.ColossalPattern._5x3)]
        [InlineData(0, 4, Room2200ColossalReel.ColossalPattern._4x3_Left)]
        [InlineData(1, 4, Room2200ColossalReel.ColossalPattern._4x3_Right)]
        [InlineData(0, 3, Room2200ColossalReel.ColossalPattern._3x3_Left)]
        [InlineData(1, 3, Room2200ColossalReel.ColossalPattern._3x3_Mid)]
        [InlineData(2, 3, Room2200ColossalReel.ColossalPattern._3x3_Right)]
        public void AColossalSymbolFillingWholeReelsShowsTheBlockThatCoversThem(int first, int count, Room2200ColossalReel.ColossalPattern block)
        {
            using (var service = new Recorded())
            {
                int[][] reels = { new[] { 4, 5, 6 }, new[] { 7, 8, 9 }, new[] { 10, 11, 4 }, new[] { 5, 6, 7 }, new[] { 8, 9, 10 } };
                for (int c = first; c < first + count; c++) reels[c] = new[] { 202, 202, 202 };
                service.Write("Spin", Recorded.Spin(reels, new[] { new[] { 0, 3, 50, 202 } }, 10025));
                var room = new ClassicSlotScene(service.Url, "ticket", Room2200);
                room.Open();
                Loopback(room, () => room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
                var colossal = Object.FindObjectOfType<Room2200ColossalReel>(true);

                room.Room.DoSpin();
                Loopback(room, () => colossal.symbol[1].symbolOfSize.Any(o => o.activeSelf));
                Assert.Equal(new[] { (int)block }, Enumerable.Range(0, 6).Where(i => colossal.symbol[1].symbolOfSize[i].activeSelf).ToArray());
                Assert.DoesNotContain(colossal.symbol.Where((s, i) => i != 1).SelectMany(s => s.symbolOfSize), o => o.activeSelf);
            }
        }

        static void Loopback(ClassicSlotScene room, System.Func<bool> condition) =>
            TestKit.Pump(() => room.NoFault() && condition(), 20000);
    }
}
