/*
 * Three tests drive the slot controller through its free spins in a built SlotMachineScene. Each
 * test presses buttons by invoking their onClick, then pumps engine frames with TestKit.Pump until
 * a condition holds or its limit runs out. The first two tests start a Loopback host on a seed
 * from SlotMachineScene.SeedWhere, so the first real spin answers with CurrentMode 1. The third
 * test turns on the network handler's result simulator for Spin and FreeSpin and scripts both
 * answers. Every test fails on any exception the scene logged, and stops the host in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Program.Tests.GameServer;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Xunit;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 3 from the controller's start, on the game-server stand-in's own free spins: a normal spin that starts 10 free spins → the starter pop-out → the free-spin play bar → its start button runs each free spin, with the free type held → the final pop-out with their total → the normal layout.</summary>
    [Collection("Engine")]
    public class FreeSpinJobTests
    {
        [Fact]
        public void ASpinStartingTenFreeSpinsRunsExactlyTheServersFreeSpinsOnTheFreeSpinBarAndShowsTheirTotalWin()
        {
            // SeedWhere tries seeds from 0 upward, each on a fresh SlotService. For each it logs
            // in on slot 700009, spins 25 lines, and returns the first seed whose spin has
            // CurrentMode 1.
            var host = Loopback.Start(seed: SlotMachineScene.SeedWhere("700009", 25, spin => (int)spin["CurrentMode"] == 1)); // the first spin draws three scatters
            var posted = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[SlotFreeSpinConnector] POST")) posted.Add(text); };
            try
            {
                var scene = new SlotMachineScene();
                // The handler is static and process-wide, so finally removes it; otherwise later
                // tests would keep adding to this list.
                Application.logMessageReceived += log;
                scene.Host(host, "P742");
                // Set after Host, so the login that Host waits for has already run; the flag then
                // stays on for the free-spin posts that posted collects.
                DrataVik.StarterPack.Net.BaseConnector.AllowConnectionLog = true; // OneSlotConnectionManager turns the connectors' log off for the process
                var layout = scene.Controller.GetMainLayoutHandler;
                PopOutBase starter = scene.PopOut(PopOutController.PopOutType.FreeSpinStarter), final = scene.PopOut(PopOutController.PopOutType.FreeSpinFinal);
                var bar = layout.FreeSpinPlayBar;
                var left = TestKit.Get<Text>(bar, "freeSpinLeftText");

                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                // Waits for the button to become interactable, not just for the panel to show, so
                // the click below is not lost.
                TestKit.Pump(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "continueButton").interactable, 30000);
                Assert.Equal("10", TestKit.Get<Text>(starter, "freeSpinCounText").text);
                TestKit.Get<Button>(starter, "continueButton").onClick.Invoke();
                // Waits for both the starter to hide and the layout to switch, so the bar checks
                // below do not run between the two.
                TestKit.Pump(() => !starter.gameObject.activeSelf && layout.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin, 30000);
                Assert.True(bar.gameObject.activeSelf && !layout.NormalPlayBar.gameObject.activeSelf, "the free-spin play bar in place of the normal one");
                var shownLeft = new List<string> { left.text };
                scene.Events.Clear();
                bar.StartFreeSpinButton.onClick.Invoke();
                TestKit.Pump(() =>
                {
                    // Runs once per pumped frame and records a text only when it differs from the
                    // last one recorded, so a count that holds over many frames appears once.
                    if (shownLeft.LastOrDefault() != left.text) shownLeft.Add(left.text);
                    return final.gameObject.activeSelf && TestKit.Get<Button>(final, "collectButton").interactable;
                }, 60000);
                // Range(0, 11) is 0..10; reversed it gives "10", "9" … "0". That is 11 entries:
                // the starting count plus one drop per free spin.
                Assert.Equal(Enumerable.Range(0, 11).Reverse().Select(n => n.ToString()), shownLeft);
                Assert.Equal(10, scene.Events.Count(e => e == SlotMachineEvent.Spin_SpinRequested));
                // The free type is read from the data handler's clone after the run; each POST
                // body must carry it as "FreeType":value, with no space after the colon.
                int freeType = scene.Controller.SlotDataHandler.GetFreeSpinDataClone.freeType;
                Assert.Equal(10, posted.Count);
                Assert.All(posted, request => Assert.Contains("\"FreeType\":" + freeType, request)); // each free spin asks with the free type held
                var rounds = host.Accounts.Login("P742").Rounds; // the spin, then the ten free spins the server played
                // 11 rounds: the normal spin that drew the scatters, then ten free spins.
                Assert.Equal(11, rounds.Count);
                // Skip(1) drops the triggering spin, and round[1] of each free spin is summed. The
                // format groups thousands and keeps a final digit, so 12345 gives "12,345" and 0
                // gives "0".
                Assert.Equal(rounds.Skip(1).Sum(round => round[1]).ToString("###,###,###,##0"), TestKit.Get<Text>(final, "winAmountText").text);

                TestKit.Get<Button>(final, "collectButton").onClick.Invoke();
                TestKit.Pump(() => !final.gameObject.activeSelf, 30000);
                // Collecting the final pop-out must take the layout back to Normal, with the bars
                // swapped back below.
                Assert.Equal(SlotMachineController.MainLayoutHandler.Layout.Normal, layout.CurrentLayout);
                Assert.True(layout.NormalPlayBar.gameObject.activeSelf && !bar.gameObject.activeSelf, "the normal play bar back");
                Assert.Contains(SlotMachineEvent.Generic_FreeSpinEnded, scene.Events);
                // The controller's balance must match the server's account after the free spins,
                // as a long.
                Assert.Equal((long)host.Accounts.Login("P742").Balance, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }

        [Fact]
        public void TheScattersRaisedByTheirTriggerAnimationGoBackUnderWhenTheFreeSpinsStart()
        {
            // The same seed search as the first test, so this first spin also starts free spins.
            var host = Loopback.Start(seed: SlotMachineScene.SeedWhere("700009", 25, spin => (int)spin["CurrentMode"] == 1)); // the first spin draws three scatters
            try
            {
                var scene = new SlotMachineScene();
                // the scatter's prefab: its art on a canvas of its own, which its trigger animation raises above the reels
                var spec = TestKit.Get<DefaultSpec>(scene.Controller, "defaultSpec");
                // Symbol 2 is set as the spec's freeSpinId, and its reel symbol is replaced below.
                TestKit.Set(spec.SymbolData, "freeSpinId", 2);
                var symbols = TestKit.Get<DefaultSpec.Symbol.SymbolProperties[]>(spec.SymbolData, "symbolPropertieses");
                var prefab = new GameObject("Symbol2");
                // The prefab sits under the same parent as the symbol it replaces.
                prefab.transform.SetParent(symbols[2].reelObjectSymbol.transform.parent);
                var art = new GameObject("Art");
                art.transform.SetParent(prefab.transform);
                var canvas = art.AddComponent<Canvas>();
                canvas.sortingOrder = 1;
                var animation = prefab.AddComponent<UIImageAnimation>();
                // Fill with its default flags only creates serializable classes, arrays, lists and
                // strings; no components or objects.
                SlotMachineScene.Fill(animation, prefab.transform);
                TestKit.Set(animation, "imageComponent", art.AddComponent<Image>());
                var symbol = prefab.AddComponent<CommonSymbol>();
                SlotMachineScene.Fill(symbol, prefab.transform);
                var frame = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                TestKit.Set(symbol, "activateAnimation", new SpriteSwappingAnimation.AnimationProperties { key = "Trigger", frameRate = 10f, looping = true, sprites = new[] { frame, frame } });
                var helper = prefab.AddComponent<UIAnimationHookSortingOrderChangeHelper>();
                TestKit.Set(helper, "animationComponent", animation);
                TestKit.Set(helper, "canvasComponent", canvas);
                TestKit.Set(helper, "propertieses", new[] { new UIAnimationHookSortingOrderChangeHelper.Properties { key = "Trigger", destinatedLayerOrder = 10 } });
                // Swapped in before Host starts the scene.
                symbols[2].reelObjectSymbol = symbol;
                scene.Host(host, "P745");
                var layout = scene.Controller.GetMainLayoutHandler;
                PopOutBase starter = scene.PopOut(PopOutController.PopOutType.FreeSpinStarter);

                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "continueButton").interactable, 30000);
                // Gathers every sorting helper in the scene whose canvas overrides sorting at
                // order 10. There are at least three, one per scatter drawn.
                var raised = scene.Root.GetComponentsInChildren<UIAnimationHookSortingOrderChangeHelper>().Select(h => TestKit.Get<Canvas>(h, "canvasComponent")).Where(c => c.overrideSorting && c.sortingOrder == 10).ToList();
                Assert.True(raised.Count >= 3, "the scatters raised as they trigger");
                TestKit.Get<Button>(starter, "continueButton").onClick.Invoke();
                TestKit.Pump(() => layout.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin && layout.FreeSpinPlayBar.StartFreeSpinButton.interactable, 30000);
                // Cleared so the wait below matches the free spin's reel start, not one from the
                // triggering spin.
                scene.Events.Clear();
                layout.FreeSpinPlayBar.StartFreeSpinButton.onClick.Invoke();
                TestKit.Pump(() => scene.Events.Contains(SlotMachineEvent.Spin_Reel_StartedSpin), 30000);
                // One more frame after the reels start, before the sorting is checked.
                EngineLoop.Run(1);
                Assert.All(raised, c => Assert.True(!c.overrideSorting && c.sortingOrder == 1, "back to its own order as the next spin starts"));
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void AFreeSpinWinPastTheIntRangeAddsWholeToTheFreeSpinTotal()
        {
            // No seed is needed, since the simulator answers both the spin and the free spin.
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var simulator = SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin, NetworkRequestHandler.RequestType.FreeSpin);
                // Every reel shows symbols 4, 5, 6; only the winning lines matter here.
                var reels = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray();
                // Each line wins 1,500,000,000, so two lines make 3,000,000,000, above int's
                // maximum of 2,147,483,647.
                Simulator.ResultProperties.WinningLine Line(int line) => new Simulator.ResultProperties.WinningLine { coinsWin = 1500000000, line = line, numberOfSymbol = 5, direction = 1 };
                // The spin's answer grants one free spin. The free spin's currentFreeSpins of 2 is
                // more than totalFreeSpins of 1, which meets the scene's FreeSpinFinish condition,
                // so it is the last.
                simulator.simulatedResult = new[]
                {
                    new Simulator.ResultProperties { totalCoins = 9975, coinsWin = 0, currentMode = 1, totalFreeSpins = 1, currentFreeSpins = 1, reelResults = reels, winningLines = new Simulator.ResultProperties.WinningLine[0], winningScatters = new Simulator.ResultProperties.WinningScatter[0] },
                    new Simulator.ResultProperties { totalCoins = 3000009975L, coinsWin = 3000000000L, currentMode = 1, totalFreeSpins = 1, currentFreeSpins = 2, reelResults = reels, winningLines = new[] { Line(1), Line(2) }, winningScatters = new Simulator.ResultProperties.WinningScatter[0] }
                };
                scene.Host(host, "P743");
                var layout = scene.Controller.GetMainLayoutHandler;
                PopOutBase starter = scene.PopOut(PopOutController.PopOutType.FreeSpinStarter), final = scene.PopOut(PopOutController.PopOutType.FreeSpinFinal);

                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "continueButton").interactable, 30000);
                TestKit.Get<Button>(starter, "continueButton").onClick.Invoke();
                TestKit.Pump(() => !starter.gameObject.activeSelf && layout.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin, 30000);
                // The scene put a UITextNumberSlider on this text, so its value counts up over
                // frames.
                var total = TestKit.Get<Text>(layout.FreeSpinPlayBar, "totalWinAmountText");
                layout.FreeSpinPlayBar.StartFreeSpinButton.onClick.Invoke();
                TestKit.Pump(() => final.gameObject.activeSelf && !total.GetComponent<UITextNumberSlider>().Sliding, 60000); // the free spin's total counted up

                // Commas are removed so only the digits are compared; 3000000000 means the win was
                // added whole, not cut to an int.
                Assert.Equal("3000000000", total.text.Replace(",", ""));
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
