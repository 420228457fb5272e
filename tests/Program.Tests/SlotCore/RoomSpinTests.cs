using System.Linq;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine;
using Xunit;
using Recorded = Program.Tests.SlotCore.ClassicSpinTests.RecordedSlotService;

using static Program.Tests.SlotCore.ClassicSlotScene;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotCore
{
    /// <summary>Rooms played through their own spin, reel and line managers on a spin result in the service's format.</summary>
    [Collection("Engine")]
    public class RoomSpinTests
    {
        /// <summary>Room 303 (SlotMachineEgghead, 3 rows, 25 lines) on ReelSpinManager, its big win CustomBigWinRoom303 showing the multipliers.</summary>
        static readonly ClassicSlotScene.Parts Room303 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom303PhantomCash), BigWin = typeof(CustomBigWinRoom303),
        };

        [Theory]
        [InlineData(3, false)] // 450 is 6 × the bet of 25 before the multiplier: the multiplier shows, then the win is whole again
        [InlineData(2, true)]  // 225 before the multiplier is over 8 × the bet: the big win
        public void AFreeSpinsMultiplierIsTakenOutOfTheWinBeforeTheBigWinRule(int multiplier, bool bigWin)
        {
            using (var service = new Recorded())
            {
                service.Login(1, 0, 10); // the player left free spins open
                int[][] reels = { new[] { 5, 4, 6 }, new[] { 7, 4, 9 }, new[] { 10, 4, 11 }, new[] { 6, 4, 6 }, new[] { 7, 4, 9 } };
                service.Write("FreeSpin", Recorded.Spin(reels, new[] { new[] { 0, 5, 450, 4 } }, 10450, 1, 1, 10, 0, multiplier));
                var room = new ClassicSlotScene(service.Url, "ticket", Room303);
                room.Open();
                Loopback(room, () => room.Spin.enterFreeSpinMode);
                EngineLoop.Run(120);
                Press(PopUpManagerV1.GetInstance().popUpFreeSpinButton);
                var bar = SM_FreeSpinControllerManager.Instance;
                Loopback(room, () => bar.transform.position.y == 0f);
                Press(bar.freeSpinPressButton);
                Loopback(room, () => room.Spin.coResultPresentation != null && !room.Spin.inSpinning);
                var bigWinRoom = (CustomBigWinRoom303)room.BigWin;
                Loopback(room, () => room.Spin.inBigWin || TestKit.Get<GameObject>(bigWinRoom, "multiplierContent").activeSelf);
                Assert.Equal(bigWin, room.Spin.inBigWin);
                if (bigWin) return;
                Assert.Equal(150, TestKit.Get<long>(room.Spin, "totalCoinsWin")); // the win before the multiplier, while it shows
                Loopback(room, () => !room.Spin.inChecking);
                Assert.Equal(450, room.Spin.slotdata.totalWin);
            }
        }

        /// <summary>Room 3900 (SlotMachineP040) on Room3900SpinManager (ReelSpinManagerV3), its free-spin selection on the pop-ups.</summary>
        static readonly ClassicSlotScene.Parts Room3900 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom3900FiveMonkey), Spin = typeof(Room3900SpinManager), Reel = typeof(Room3900ReelManager), Lines = typeof(Room3900LineManager),
            Play = typeof(ValbeTia.SlotMachine.Controller.Room3900PlayController), FreeSpin = typeof(ValbeTia.SlotMachine.Controller.Room3900FreeSpinController),
            BigWin = typeof(ValbeTia.SlotMachine.CustomBigWin.CustomBigWinRoom3900), Audio = typeof(ValbeTia.SlotMachine.Sound.Room3900AudioManager),
            PopUps = typeof(PopUpManagerV2), Extra = new[] { typeof(Room3900FreeSpinSelection) },
            Setup = scene =>
            {
                object toast = Get<object>(Get<object>(scene.Room, "toast"), "toastAttribute"); // the room's toast lines
                var lines = new GameObject[5];
                for (int i = 0; i < lines.Length; i++) (lines[i] = ClassicSlotScene.Child(scene.Root.transform, "toast" + i)).AddComponent<UnityEngine.UI.Text>();
                TestKit.Set(toast, "toastObj", lines);
                var selection = Object.FindObjectOfType<Room3900FreeSpinSelection>(true); // seven picks, the counts' and multipliers' art
                selection.buttonEN = Objects(scene, "pickEN", 7, typeof(UnityEngine.UI.Button)).Select(o => o.GetComponent<UnityEngine.UI.Button>()).ToArray();
                selection.buttonCN = Objects(scene, "pickCN", 7, typeof(UnityEngine.UI.Button)).Select(o => o.GetComponent<UnityEngine.UI.Button>()).ToArray();
                selection.animateSymbolObj = Objects(scene, "symbol", 7);
                selection.freeSpinNumObj = Objects(scene, "count", 2, typeof(UnityEngine.UI.Image));
                selection.multiplyNumObj = Objects(scene, "multiply", 2, typeof(UnityEngine.UI.Image));
                selection.freeSpinNum = Enumerable.Range(0, 6).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
                selection.multiplyNum = Enumerable.Range(0, 5).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
            },
        };

        [Fact]
        public void TheMysteryFreeSpinPickShowsTheCountAndMultiplierTheServerDrew()
        {
            using (var service = new Recorded())
            {
                service.Write("PreFreeSpin", Recorded.Reply(10000, 1, 0, 15) + ",\"FreeType\":7,\"SubType\":2}");
                var room = new ClassicSlotScene(service.Url, "ticket", Room3900);
                room.Open();
                var selection = Object.FindObjectOfType<Room3900FreeSpinSelection>(true); // the selection as the pop-ups show it
                Loopback(room, () => room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
                selection.buttonEN[6].onClick.Invoke(); // the mystery pick
                Loopback(room, () => selection.resultObj.activeSelf);
                Assert.Equal(15, room.Spin.slotdata.freeSpinTotalCount);
                Assert.Same(selection.freeSpinNum[2], selection.freeSpinNumObj[0].GetComponent<UnityEngine.UI.Image>().sprite);  // 15 free spins
                Assert.Same(selection.multiplyNum[1], selection.multiplyNumObj[0].GetComponent<UnityEngine.UI.Image>().sprite);  // × the second multiplier
            }
        }

        static void Press(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        static void Loopback(ClassicSlotScene room, System.Func<bool> condition) =>
            TestKit.Pump(() => room.NoFault() && condition(), 20000);
    }
}
