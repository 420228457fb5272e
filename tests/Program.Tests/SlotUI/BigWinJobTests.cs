/*
 * Two engine tests each run one simulated spin in a SlotMachineScene against a loopback host and
 * check what the UI shows once its result presentation has matured. Each starts the host, builds
 * the scene, sets the spin request's simulated result, hosts a player, clicks the play bar's spin
 * button, then pumps until Spin_ResultPresentMatured is recorded, and always stops the host in
 * finally. The first checks the big win pop-out's tier, its count-up and the balance; the second
 * checks that a win past int's range reaches the play bar's win text in full.
 */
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
    /// <summary>Job 4 from the controller's start: a spin that wins 25 times its total bet raises the big win pop-out at its tier (MegaWin of 5/10/20/50), which counts the win up, then the presentation completes.</summary>
    [Collection("Engine")]
    public class BigWinJobTests
    {
        [Fact]
        public void ASpinWinning25TimesTheBetShowsTheMegaWinPopOutCountingToTheWin()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var network = scene.Controller.GetNetworkRequestHandler;
                var simulator = SlotMachineScene.Simulate(network, NetworkRequestHandler.RequestType.Spin); // the spin's result from the simulator, as set in the scene
                // Every reel gets the same three symbols, 4, 5 and 6; the win itself is set by the
                // winning lines below.
                var reels = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray();
                simulator.simulatedResult = new[]
                {
                    new Simulator.ResultProperties
                    {
                        // Balance 10000, less the 25 bet, plus the 625 win gives 10600, which the
                        // last balance check expects; 625 / 25 = 25 times the bet.
                        totalCoins = 10000 - 25 + 625, coinsWin = 625, reelResults = reels, winningScatters = new Simulator.ResultProperties.WinningScatter[0],
                        winningLines = new[] { new Simulator.ResultProperties.WinningLine { coinsWin = 625, line = 1, numberOfSymbol = 5, direction = 1 } }
                    }
                };
                scene.Host(host, "P741");
                var popOut = (BigWinPopOutPanel)scene.PopOut(PopOutController.PopOutType.BigWin);
                var winText = TestKit.Get<Text>(popOut, "winAmountText");
                // The 25-times ratio above holds only with this total bet, so it is checked before
                // spinning.
                Assert.Equal(25L, scene.Controller.SlotDataHandler.TotalBet); // the logged-in line bet 1 on 25 lines

                // Cleared so the event checks below see only what this spin raises.
                scene.Events.Clear();
                scene.Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.onClick.Invoke();
                var counted = new List<string>();
                TestKit.Pump(() =>
                {
                    // Records a text only while the pop-out is active and only when it differs
                    // from the last one recorded, so the list is the sequence of shown values
                    // without consecutive repeats.
                    if (popOut.gameObject.activeSelf && counted.LastOrDefault() != winText.text) counted.Add(winText.text);
                    return scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured);
                }, 30000);

                // Exactly one active child named after a BigWinType, and it is MegaWin.
                Assert.Equal(new[] { "MegaWin" }, popOut.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && System.Enum.TryParse<BigWinType>(t.name, out _)).Select(t => t.name));
                Assert.Contains(SlotMachineEvent.Generic_CrucialEventTriggered, scene.Events);
                Assert.Contains(SlotMachineEvent.Generic_PopOutPanelShowed, scene.Events);
                Assert.Equal("0", counted.First());
                Assert.Equal("625", counted.Last());
                // More than the first and last value means the win was counted up rather than
                // shown at once.
                Assert.True(counted.Count > 2, "the win is counted up: " + string.Join(" ", counted));
                // By the time the presentation matures, the pop-out has closed.
                Assert.False(popOut.gameObject.activeSelf);
                Assert.Equal(10600L, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ATotalWinPastTheIntRangeIsShownWholeOnThePlayBar()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var simulator = SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin);
                var reels = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray();
                simulator.simulatedResult = new[]
                {
                    new Simulator.ResultProperties
                    {
                        // 10000 - 25 + 3000000000 = 3000009975, past int.MaxValue (2147483647);
                        // each line's 1.5 billion fits in an int, but their sum does not.
                        totalCoins = 10000 - 25 + 3000000000L, coinsWin = 3000000000L, reelResults = reels, winningScatters = new Simulator.ResultProperties.WinningScatter[0],
                        winningLines = new[] // two lines of 1.5 billion each
                        {
                            new Simulator.ResultProperties.WinningLine { coinsWin = 1500000000, line = 1, numberOfSymbol = 5, direction = 1 },
                            new Simulator.ResultProperties.WinningLine { coinsWin = 1500000000, line = 2, numberOfSymbol = 5, direction = 1 }
                        }
                    }
                };
                scene.Host(host, "P742");
                var bar = scene.Controller.GetMainLayoutHandler.NormalPlayBar;

                bar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured), 30000);

                // The full ten digits are expected, with no group separators.
                Assert.Equal("3000000000", TestKit.Get<Text>(TestKit.Get<BetInfoPanel>(bar, "betInfoPanel"), "winAmountText").text);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
