using System.Collections.Generic;
using System.Linq;
using Program.Tests.GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 4 from the controller's start: a spin winning the jackpot → its starter pop-out → the mini game → the final panel counting the jackpot, shown on the play bar; a spin winning a bonus → its starter → the pick game, whose end reports the bonus game to the server.</summary>
    [Collection("Engine")]
    public class JackpotBonusJobTests
    {
        [Fact]
        public void AJackpotSpinShowsItsPopOutsToTheFinalAmountAndABonusSpinPlaysThePickGameReportingIt()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                var sent = new List<string>(); // the requests the connectors send and their answers, as they log them
                Application.logMessageReceived += (text, trace, type) => { if (text.StartsWith("[")) sent.Add(text); };
                var simulator = SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin); // the spins' results from the simulator, as set in the scene
                simulator.simulatedResult = new[]
                {
                    new Simulator.ResultProperties
                    {
                        totalCoins = 10000 - 25 + 5000, coinsWin = 0, jackPot = new Simulator.ResultProperties.Jackpot { type = 1, amount = 5000 },
                        reelResults = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray(),
                        winningLines = new Simulator.ResultProperties.WinningLine[0], winningScatters = new Simulator.ResultProperties.WinningScatter[0]
                    }
                };
                // the bonus spin as the server sends it (the simulator's custom data has no bonus amount)
                simulator.simulatedResultStrings = new[] { "{\"SessionId\":\"-1\",\"Status\":200,\"TotalCoins\":10025,\"TotalCoinsWin\":50,\"BonusAmount\":50,\"SpinResult\":[" +
                    string.Join(",", Enumerable.Range(0, ReelScene.Reels).Select(reel => "{\"Reel\":" + reel + ",\"Symbols\":[4,5,6]}")) + "],\"WinningLines\":[],\"WinningScatter\":[]}" };
                scene.Host(host, "P743");
                var layout = scene.Controller.GetMainLayoutHandler;
                var popOuts = TestKit.Get<PopOutController.PopOutProperties[]>(scene.Controller.GetPopOutHandler, "popOutPropertieses");
                var shown = new List<PopOutController.PopOutType>();
                void Run(System.Func<bool> until) => TestKit.Pump(() =>
                {
                    foreach (var p in popOuts) if (p.popOutBase.gameObject.activeSelf && shown.LastOrDefault() != p.popOutType) shown.Add(p.popOutType);
                    return until();
                }, 30000);
                var betInfoWin = TestKit.Get<Text>(TestKit.Get<BetInfoPanel>(layout.NormalPlayBar, "betInfoPanel"), "winAmountText");

                // the jackpot: the starter's button → the mini game's second → the final panel counting 5,000, collected
                var starter = scene.PopOut(PopOutController.PopOutType.JackpotStarter);
                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                Run(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "buttonReference").interactable);
                Assert.Contains(SlotMachineEvent.Generic_CrucialEventTriggered, scene.Events);
                TestKit.Get<Button>(starter, "buttonReference").onClick.Invoke();
                var final = (JackpotFinalPopOutPanelV2)scene.PopOut(PopOutController.PopOutType.JackpotFinal);
                var collect = TestKit.Get<Button[]>(final, "collectButtons")[0];
                Run(() => final.gameObject.activeSelf && collect.interactable);
                collect.onClick.Invoke();
                Run(() => !final.gameObject.activeSelf && scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured));
                Assert.Equal(new[] { PopOutController.PopOutType.JackpotStarter, PopOutController.PopOutType.MiniGame_Jackpot, PopOutController.PopOutType.JackpotFinal }, shown);
                Assert.Equal("5,000", TestKit.Get<Text>(TestKit.Get<UITextNumberSlider>(final, "winAmountSlider"), "textComponent").text);
                Run(() => betInfoWin.text == "5000"); // the jackpot on the play bar
                Assert.Equal(14975L, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(layout.NormalPlayBar.gameObject.activeSelf && layout.NormalPlayBar.StartSpinButton.interactable, "back to idle");

                // the bonus: the starter's button → three picks → the game's end reports it to the server
                simulator.dataSimulateMethod = Simulator.DataSimulateMethod.RawString;
                shown.Clear();
                scene.Events.Clear();
                var bonusStarter = scene.PopOut(PopOutController.PopOutType.BonusGameStarter);
                var bonusGame = scene.PopOut(PopOutController.PopOutType.BonusGame);
                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                Run(() => bonusStarter.gameObject.activeSelf && TestKit.Get<Button>(bonusStarter, "buttonReference").interactable);
                TestKit.Get<Button>(bonusStarter, "buttonReference").onClick.Invoke();
                Run(() => bonusGame.gameObject.activeSelf);
                Assert.Equal("50", bonusGame.GetComponentsInChildren<Text>(true).First(t => t.name == "WinAmountText").text);
                DrataVik.StarterPack.Net.BaseConnector.AllowConnectionLog = true; // OneSlotConnectionManager turns it off for the process
                sent.Clear();
                foreach (var item in TestKit.Get<SelectableEventReactor[]>(bonusGame, "items"))
                    item.OnPointerUp(new PointerEventData(EventSystem.current));
                Run(() => !bonusGame.gameObject.activeSelf && scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured) && sent.Count >= 2);
                Assert.Equal(new[] { PopOutController.PopOutType.BonusGameStarter, PopOutController.PopOutType.BonusGame }, shown);
                var request = sent.First(line => line.Contains(" POST ")); // the bonus game's report and the server's answer
                Assert.Contains("/SlotService/Bonus", request);
                Assert.Contains("\"Status\":200", sent.Last(line => line.StartsWith(request.Substring(0, request.IndexOf(']') + 1))));
                Assert.Equal(10025L, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
