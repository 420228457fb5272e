using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine;
using Xunit;
using Recorded = Program.Tests.SlotCore.ClassicSpinTests.RecordedSlotService;

namespace Program.Tests.SlotCore
{
    /// <summary>Rooms played through their own spin, reel and line managers on a spin result in the service's format.</summary>
    [Collection("Engine")]
    public class RoomSpinTests
    {
        /// <summary>Room 1400 (SlotMachineP015, 4 rows, 50 lines) on Room1400SpinManager (ReelSpinManagerV2), Room1400ReelManager and Room1400LineManager.</summary>
        static readonly ClassicSlotScene.Parts Room1400 = new ClassicSlotScene.Parts
        {
            Room = typeof(SlotRoom1400Safari), Spin = typeof(Room1400SpinManager), Reel = typeof(Room1400ReelManager), Lines = typeof(Room1400LineManager),
            Play = typeof(ValbeTia.SlotMachine.Controller.Room1400PlayController), FreeSpin = typeof(Room1400FreeSpinController), BigWin = typeof(ValbeTia.SlotMachine.CustomBigWin.CustomBigWinRoom1400), Rows = 4,
        };

        [Fact]
        public void ARoomsOwnManagersStopItsReelsOnTheResultAndPresentItsLines()
        {
            using (var service = new Recorded())
            {
                int[][] reels = { new[] { 5, 6, 7, 8 }, new[] { 9, 6, 10, 11 }, new[] { 4, 6, 7, 9 }, new[] { 8, 9, 10, 11 }, new[] { 4, 5, 7, 8 } };
                service.Write("Spin", Recorded.Spin(reels, new[] { new[] { 0, 3, 20, 6 } }, 9995));
                var room = new ClassicSlotScene(service.Url, "ticket", Room1400);
                room.Open();
                Loopback(room, () => room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);

                room.Room.DoSpin();
                Loopback(room, () => room.Spin.coResultPresentation != null && !room.Spin.inSpinning);
                EngineLoop.Run(300);
                Assert.True(room.NoFault());
                for (int c = 0; c < 5; c++)
                    for (int r = 0; r < 4; r++)
                        Assert.Equal(reels[c][r], room.Reels[c].GetSlotIconManagerOnRow(3 - r).Icon); // these reels hold their rows from the bottom
                for (int c = 0; c < 3; c++) Assert.True(room.Reels[c].GetSlotIconManagerOnRow(2).isWinningSymbol); // line 0: the second row from the top
                Assert.False(room.Reels[3].GetSlotIconManagerOnRow(2).isWinningSymbol);
                var payout = ((LineManagerV3)room.Lines).payout.payoutReel[2].textPayout[1]; // the room's coins-won text on the line's middle reel
                Assert.Equal("20", payout.GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal(20, room.Spin.slotdata.totalWin);
                Assert.Equal(9995, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }

        static void Loopback(ClassicSlotScene room, System.Func<bool> condition) =>
            GameServer.Loopback.Pump(() => room.NoFault() && condition(), 20000);
    }
}
