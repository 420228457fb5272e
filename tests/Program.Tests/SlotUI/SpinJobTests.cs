using System.Linq;
using Program.Tests.GameServer;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using Xunit;

namespace Program.Tests.SlotUI
{
    /// <summary>
    /// The UnityUI slot's jobs from its own start: SlotMachineController's Awake sets up its handlers from the scene,
    /// hands itself to the host, which initializes it with the game login's ticket; the login over loopback reaches
    /// OnLoginSuccess; then the player's buttons drive it.
    /// </summary>
    [Collection("Engine")]
    public class SpinJobTests
    {
        [Fact]
        public void TheStartButtonSpinsTheReelsOntoTheServersResultAndPaysItsWin()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                string reply = null;
                scene.Controller.GetNetworkRequestHandler.requestRespondedCallback = (type, raw) => { if (type == NetworkRequestHandler.RequestType.Spin) reply = raw; }; // as the scene's data sender listens
                scene.Host(host, "P720");
                var account = host.Accounts.Login("P720");
                var flow = TestKit.Get<ReelFlowHandler>(scene.Controller, "reelFlowHandler");
                Assert.Equal(10000L, scene.Controller.SlotDataHandler.CoinBalance);

                bool won = false;
                for (int round = 0; round < 30 && !won; round++)
                {
                    reply = null;
                    scene.Events.Clear();
                    scene.Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.onClick.Invoke();
                    EngineLoop.Run(1);
                    TestKit.Pump(() => scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured));

                    JSONNode served = JSON.Parse(reply);
                    for (int reel = 0; reel < ReelScene.Reels; reel++)
                        Assert.Equal(served["SpinResult"][reel]["Symbols"].AsArray.Select(s => s.Value.AsInt).Reverse(), flow.GetSymbolIds(0)[reel]);
                    long win = (long)served["TotalCoinsWin"].AsDouble;
                    Assert.Equal(win, scene.Controller.SlotDataHandler.GetWinDataClone.TotalCoinsWin);
                    Assert.Equal((long)account.Balance, scene.Controller.SlotDataHandler.CoinBalance);
                    won = win > 0;
                    Assert.Equal(won, scene.Events.Contains(SlotMachineEvent.BetInfoPanel_SingleWinLineShown)); // the lines shown one by one
                }
                Assert.True(won, "no winning spin in 30");
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ASpinGrantingARespinHoldsItsPresentationUntilTheRespinSpins()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var simulator = SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin); // the spin and its respin as the scene's simulator answers them
                simulator.dataSimulateMethod = NetworkRequestHandler.ResultSimulator.DataSimulateMethod.RawString;
                string reels = string.Join(",", Enumerable.Range(0, ReelScene.Reels).Select(reel => "{\"Reel\":" + reel + ",\"Symbols\":[4,5,6]}"));
                simulator.simulatedResultStrings = new[]
                {
                    "{\"Status\":200,\"TotalCoins\":10025,\"SpinResult\":[" + reels + "],\"WinningLines\":[{\"CoinsWin\":50,\"Line\":1,\"NumberOfSymbol\":3,\"Direction\":1}],\"WinningScatter\":[],\"TotalCoinsWin\":50,\"NextRespin\":1}",
                    "{\"Status\":200,\"TotalCoins\":10000,\"SpinResult\":[" + reels + "],\"WinningLines\":[],\"WinningScatter\":[],\"TotalCoinsWin\":0,\"NextRespin\":0}"
                };
                TestKit.Set(TestKit.Get<DefaultSpec>(scene.Controller, "defaultSpec").GeneralDelay, "preCrucialEventTriggerDelay", 0.5f); // the event shown a moment before it acts
                scene.Host(host, "P721");

                scene.Events.Clear();
                scene.Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => scene.Events.Contains(SlotMachineEvent.Generic_Respin_PostLastRespin) && scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured), 10000);

                // the first spin's lines are shown all at once, then its presentation waits at the respin until the respin spins
                var held = scene.Events.SkipWhile(e => e != SlotMachineEvent.Generic_CrucialEventTriggered).TakeWhile(e => e != SlotMachineEvent.Generic_ReSpin_Started).ToList();
                Assert.True(held.Count > 0 && !held.Contains(SlotMachineEvent.Spin_WinLine_LineShown), string.Join(" ", scene.Events));
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
