using System.Collections.Generic;
using System.Linq;
using Program.Tests.GameServer;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 3 from the controller's start: a normal spin that starts 3 free spins → the starter pop-out → the free-spin play bar → its start button runs each free spin → the final pop-out with their total → the normal layout.</summary>
    [Collection("Engine")]
    public class FreeSpinJobTests
    {
        static Simulator.ResultProperties Result(long totalCoins, long win, int current)
        {
            return new Simulator.ResultProperties
            {
                totalCoins = totalCoins, coinsWin = win, currentMode = 1, freeType = 2, totalFreeSpins = 3, currentFreeSpins = current,
                reelResults = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray(),
                winningScatters = new Simulator.ResultProperties.WinningScatter[0],
                winningLines = win == 0 ? new Simulator.ResultProperties.WinningLine[0] : new[] { new Simulator.ResultProperties.WinningLine { coinsWin = win, line = 1, numberOfSymbol = 5, direction = 1 } }
            };
        }

        [Fact]
        public void ASpinStartingThreeFreeSpinsRunsThemOnTheFreeSpinBarAndShowsTheirTotalWin()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var network = scene.Controller.GetNetworkRequestHandler;
                var simulator = SlotMachineScene.Simulate(network, NetworkRequestHandler.RequestType.Spin, NetworkRequestHandler.RequestType.FreeSpin); // the spins' results from the simulator, as set in the scene
                simulator.simulatedResult = new[] { Result(9975, 0, 1), Result(9985, 10, 2), Result(9985, 0, 3), Result(10000, 15, 4) };
                scene.Host(host, "P742");
                var layout = scene.Controller.GetMainLayoutHandler;
                PopOutBase starter = scene.PopOut(PopOutController.PopOutType.FreeSpinStarter), final = scene.PopOut(PopOutController.PopOutType.FreeSpinFinal);
                var bar = layout.FreeSpinPlayBar;
                var left = TestKit.Get<Text>(bar, "freeSpinLeftText");

                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "continueButton").interactable, 30000);
                Assert.Equal("3", TestKit.Get<Text>(starter, "freeSpinCounText").text);
                TestKit.Get<Button>(starter, "continueButton").onClick.Invoke();
                TestKit.Pump(() => !starter.gameObject.activeSelf && layout.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin, 30000);
                Assert.True(bar.gameObject.activeSelf && !layout.NormalPlayBar.gameObject.activeSelf, "the free-spin play bar in place of the normal one");
                var shownLeft = new List<string> { left.text };
                scene.Events.Clear();
                bar.StartFreeSpinButton.onClick.Invoke();
                TestKit.Pump(() =>
                {
                    if (shownLeft.LastOrDefault() != left.text) shownLeft.Add(left.text);
                    return final.gameObject.activeSelf && TestKit.Get<Button>(final, "collectButton").interactable;
                }, 60000);
                Assert.Equal(new[] { "3", "2", "1", "0" }, shownLeft);
                Assert.Equal(3, scene.Events.Count(e => e == SlotMachineEvent.Spin_SpinRequested));
                Assert.Equal("25", TestKit.Get<Text>(final, "winAmountText").text);

                TestKit.Get<Button>(final, "collectButton").onClick.Invoke();
                TestKit.Pump(() => !final.gameObject.activeSelf, 30000);
                Assert.Equal(SlotMachineController.MainLayoutHandler.Layout.Normal, layout.CurrentLayout);
                Assert.True(layout.NormalPlayBar.gameObject.activeSelf && !bar.gameObject.activeSelf, "the normal play bar back");
                Assert.Contains(SlotMachineEvent.Generic_FreeSpinEnded, scene.Events);
                Assert.Equal(10000L, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
