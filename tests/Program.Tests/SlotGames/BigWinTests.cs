using Program.Tests.Global;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.CustomBigWin;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class BigWinTests
    {
        /// <summary>The room shows its big win (the machine's ShowBigWin, as the spin manager calls it): room 2800's content.</summary>
        [Theory]
        [InlineData(5000, 13.7f)]   // a big win counts for 13.5 s
        [InlineData(50000, 28.7f)]  // over 20 × the bet: a mega win, 28.5 s
        public void TheBigWinCountsUpToTheWinAndCloses(long win, float countSeconds)
        {
            using var scene = new ClassicSlotScene("2800").Room<ReelSpinManager, SlotMachineP025>();
            var bigWin = scene.Add<CustomBigWinRoom2800>("BigWin", scene.Machine.gameObject);
            scene.Start();
            scene.Spin.slotdata.totalWin = win * scene.Spin.slotdata.totalBet / 1000; // the win for a bet of 1000
            win = scene.Spin.slotdata.totalWin;
            scene.Spin.inBigWin = true;
            tk2dTextMesh amount = TestKit.Get<GameObject>(bigWin, "textBigWinAmount").GetComponent<tk2dTextMesh>();
            GameObject content = TestKit.Get<GameObject>(bigWin, "bigWinContent");
            content.AddComponent<Animator>(); // plays the mega win

            scene.Machine.ShowBigWin();
            EngineLoop.Run((int)(60 * countSeconds / 2));
            long shown = long.Parse(amount.text.Replace(",", ""));
            Assert.InRange(shown, win / 4, win * 3 / 4);
            Assert.True(scene.Spin.inChecking); // the slot waits

            EngineLoop.Run((int)(60 * countSeconds / 2) + 6);
            Assert.Equal(win.ToString("###,###,###,##0"), amount.text);
            Assert.True(content.activeSelf);

            EngineLoop.Run(60 * 2);
            Assert.False(content.activeSelf);
            Assert.False(scene.Spin.inBigWin);
            Assert.False(scene.Spin.inChecking);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
