using Program.Tests.Global;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class FreeSpinControllerTests
    {
        static string Text(UnityEngine.GameObject text) => text.GetComponent<EasyFontTextMesh>().Text;

        /// <summary>The free-spin panel: the spins left when the room enters free spins, then each spin's win and their total.</summary>
        [Fact]
        public void TheFreeSpinPanelCountsTheSpinsLeftAndAddsUpTheirWins()
        {
            using var scene = new ClassicSlotScene("2400").Room<ReelSpinManager, SlotMachineP025>();
            var panel = scene.Add<SM_FreeSpinControllerManager>("FreeSpinController");
            scene.Start();
            var data = scene.Spin.slotdata;
            data.freeSpinTotalCount = 10;
            data.freeSpinCurrentCount = 1;

            // as the spin manager enters free spins (EnterFreeSpinMode) and presents each free spin's result
            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.FREE);
            Assert.Equal("10", Text(panel.textFreeSpinLeft));
            Assert.Equal("0", Text(panel.textFreeSpinTotalWin));
            Assert.Equal(data.totalBet.ToString("###,###,###,##0"), Text(panel.textFreeSpinTotalBet));

            foreach (long win in new long[] { 1200, 30 }) // two free spins
            {
                SlotMachineEvent.DoFreeSpinCountChanged(data.FreeSpinRemains - 1);
                data.freeSpinCurrentCount++;
                data.totalWin = win;
                SlotMachineEvent.DoUpdateFreeSpinDisplay(data);
            }
            Assert.Equal("8", Text(panel.textFreeSpinLeft));
            Assert.Equal("30", Text(panel.textFreeSpinWin));
            Assert.Equal("1,230", Text(panel.textFreeSpinTotalWin));
            Assert.Equal(1230, data.freeSpinsTotalCoinsWin);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
