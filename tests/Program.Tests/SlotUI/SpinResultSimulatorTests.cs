using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using Xunit;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;
using WinLineSet = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class SpinResultSimulatorTests
    {
        [Fact]
        public void SpinRequestIsAnsweredFromTheSimulatorsDataWithNoServer()
        {
            var scene = new SlotMachineScene(withController: false);
            var network = scene.Root.AddComponent<NetworkRequestHandler>();
            SlotMachineScene.Fill(network, scene.Root.transform);
            var simulator = SlotMachineScene.Simulate(network, NetworkRequestHandler.RequestType.Spin);
            simulator.dataSimulateMethod = Simulator.DataSimulateMethod.CustomData;
            var reels = new List<Simulator.ResultProperties.SpinResult>();
            for (int reel = 0; reel < 5; reel++)
                reels.Add(new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { reel * 10 + 1, reel * 10 + 2, reel * 10 + 3 } });
            simulator.simulatedResult = new[]
            {
                new Simulator.ResultProperties
                {
                    totalCoins = 900, coinsWin = 50, reelResults = reels.ToArray(),
                    winningLines = new[] { new Simulator.ResultProperties.WinningLine { coinsWin = 50, line = 4, numberOfSymbol = 3, direction = 1 } },
                    winningScatters = new Simulator.ResultProperties.WinningScatter[0]
                }
            };
            scene.Start();
            object[] spinResult = null;
            network.Setup(new List<NetworkRequestHandler.ConstructProperties>
            {
                new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.Spin, false, true, (type, parameters) => spinResult = parameters, "http://127.0.0.1:1/Spin")
            }, code => Assert.Fail("unexpected status " + code), () => Assert.Fail("spin request expired"));
            network.SetLinesProperties(10, 25, 1);

            network.SendRequest(NetworkRequestHandler.RequestType.Spin, 10L);

            Assert.NotNull(spinResult);
            Assert.Equal(900L, spinResult[0]);
            ReelResultData.ReelData reelData = ((ReelResultData)spinResult[1]).GetReelData();
            Assert.Equal(5, reelData.symbolIds.Length);
            Assert.Equal(new[] { 43, 42, 41 }, reelData.symbolIds[4]);
            var winLine = ((WinLineSet[])spinResult[2])[0].winLineFormat[0];
            Assert.Equal((50, 4, 3), (winLine.coinsWin, winLine.lineIndex, winLine.symbolCount));
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
