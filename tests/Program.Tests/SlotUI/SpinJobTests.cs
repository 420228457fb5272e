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
        /// <summary>
        /// The loop stops at the first winning spin. Up to 30 spins are tried, because a win
        /// depends on what the server deals.
        /// </summary>
        [Fact]
        public void TheStartButtonSpinsTheReelsOntoTheServersResultAndPaysItsWin()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                string reply = null;
                // The callback is set before the host hands over the ticket, so every spin's reply
                // is caught from the first round on.
                scene.Controller.GetNetworkRequestHandler.requestRespondedCallback = (type, raw) => { if (type == NetworkRequestHandler.RequestType.Spin) reply = raw; }; // as the scene's data sender listens
                scene.Host(host, "P720");
                var account = host.Accounts.Login("P720");
                var flow = TestKit.Get<ReelFlowHandler>(scene.Controller, "reelFlowHandler");
                Assert.Equal(10000L, scene.Controller.SlotDataHandler.CoinBalance);

                bool won = false;
                for (int round = 0; round < 30 && !won; round++)
                {
                    // Cleared each round, so the parse below reads only this spin's reply.
                    reply = null;
                    // Cleared each round, so the win-line check below reflects only this spin.
                    scene.Events.Clear();
                    scene.Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.onClick.Invoke();
                    EngineLoop.Run(1);
                    TestKit.Pump(() => scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured));

                    JSONNode served = JSON.Parse(reply);
                    for (int reel = 0; reel < ReelScene.Reels; reel++)
                        Assert.Equal(served["SpinResult"][reel]["Symbols"].AsArray.Select(s => s.Value.AsInt).Reverse(), flow.GetSymbolIds(0)[reel]);
                    long win = (long)served["TotalCoinsWin"].AsDouble;
                    Assert.Equal(win, scene.Controller.SlotDataHandler.GetWinDataClone.TotalCoinsWin);
                    // After each spin the client balance must equal the server account's balance.
                    Assert.Equal((long)account.Balance, scene.Controller.SlotDataHandler.CoinBalance);
                    won = win > 0;
                    Assert.Equal(won, scene.Events.Contains(SlotMachineEvent.BetInfoPanel_SingleWinLineShown)); // the lines shown one by one
                }
                Assert.True(won, "no winning spin in 30");
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
