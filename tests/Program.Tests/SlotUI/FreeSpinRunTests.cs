using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;
using Program.Tests.GameServer;
using DrataVik.StarterPack.Net;
using ValbeTia.Net;
using Executor = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class FreeSpinRunTests
    {
        static Simulator.ResultProperties FreeSpinReply(int current, long win)
        {
            var reels = new List<Simulator.ResultProperties.SpinResult>();
            for (int reel = 0; reel < 5; reel++) reels.Add(new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } });
            return new Simulator.ResultProperties
            {
                totalCoins = 1000 + win, coinsWin = win, currentMode = 1, freeType = 2, totalFreeSpins = 3, currentFreeSpins = current,
                reelResults = reels.ToArray(), winningScatters = new Simulator.ResultProperties.WinningScatter[0],
                winningLines = new[] { new Simulator.ResultProperties.WinningLine { coinsWin = win, line = 1, numberOfSymbol = 3, direction = 1 } }
            };
        }

        [Fact]
        public void FreeSpinPlayBarRequestsEachFreeSpinWithTheChosenTypeCountsDownAndTheFinalPanelShowsTheTotal()
        {
            var scene = new SlotMachineScene(withController: false);
            var network = scene.Root.AddComponent<NetworkRequestHandler>();
            SlotMachineScene.Fill(network, scene.Root.transform);
            var simulator = SlotMachineScene.Simulate(network, NetworkRequestHandler.RequestType.FreeSpin);
            simulator.simulatedResult = new[] { FreeSpinReply(2, 40), FreeSpinReply(3, 0), FreeSpinReply(4, 60) };

            var barObject = new GameObject("FreeSpinPlayBar");
            barObject.SetActive(false);
            var bar = barObject.AddComponent<FreeSpinPlayBarInterface>();
            SlotMachineScene.Fill(bar, barObject.transform);
            foreach (string button in new[] { "startSpinButton", "stopSpinButton", "startFreeSpinButton" })
                TestKit.Set(bar, button, new GameObject(button).AddComponent<Button>());
            var freeSpinText = new GameObject("FreeSpinLeft").AddComponent<Text>();
            var totalWinText = new GameObject("TotalWin").AddComponent<Text>();
            totalWinText.gameObject.AddComponent<UITextNumberSlider>();
            var betInfoObject = new GameObject("BetInfo"); // the free-spin bar's win line panel, left hidden here
            betInfoObject.SetActive(false);
            var betInfo = betInfoObject.AddComponent<BetInfoPanel>();
            TestKit.Set(bar, "freeSpinLeftText", freeSpinText);
            TestKit.Set(bar, "totalWinAmountText", totalWinText);
            TestKit.Set(bar, "betInfoPanel", betInfo);
            var barEvents = barObject.AddComponent<FreeSpinPlayBarEventExecutor>();
            SlotMachineScene.Fill(barEvents, barObject.transform);

            var finalObject = new GameObject("FreeSpinFinal");
            finalObject.SetActive(false);
            var final = finalObject.AddComponent<FreeSpinFinalPopOutPanel>();
            SlotMachineScene.Fill(final, finalObject.transform);
            var finalWinText = new GameObject("WinAmount").AddComponent<Text>();
            TestKit.Set(final, "winAmountText", finalWinText);
            TestKit.Set(final, "collectButton", new GameObject("Collect").AddComponent<Button>());
            scene.Start();
            barObject.SetActive(true);
            barEvents.Setup(bar);

            var data = new SlotDataController();
            SlotMachineScene.Fill(data, scene.Root.transform);
            data.AuthorizeEventDispatcher((id, parameters) => { }, null);
            data.Setup(false, (checker, value) => { }, network);
            data.TotalLines = 25;
            var freeSpins = data.GetFreeSpinDataClone;
            freeSpins.freeSpinTotalCount = 3;
            freeSpins.freeSpinExecutedCount = 1;
            freeSpins.freeType = 2; // the pre-free-spin choice (SetFreeType/2)
            data.ApplyFreeSpinData(freeSpins, network);

            var popOuts = new PopOutController();
            TestKit.Set(popOuts, "popOutPropertieses", new[]
            {
                new PopOutController.PopOutProperties { popOutType = PopOutController.PopOutType.FreeSpinFinal, popOutBase = final }
            });
            popOuts.AuthorizeEventDispatcher((id, parameters) => { }, null);
            popOuts.Setup(network, (type, blank) => { }, () => { });

            // As the controller joins them: the play bar's start button starts an auto spin of FreeSpin (3) with the free type,
            // each request goes to the network handler, each reply is applied and the next spin follows; the last one ends in the final panel.
            var autoSpin = new SlotMachineController.AutoSpinHandler();
            autoSpin.Setup(network);
            var sent = new List<object>();
            var shownLeft = new List<string>();
            autoSpin.requestSpinAction += (type, parameter) => { sent.Add(parameter); network.SendRequest((NetworkRequestHandler.RequestType)type, parameter); };
            autoSpin.spinCountChangedCallback += count => barEvents.ExecuteEvent(ValbeTia.SlotMachine.UnityUI.PlayBar.EventType.AutoSpinCountUpdated, count);
            autoSpin.autoSpinFinishedCallback += () => popOuts.TriggerPopOut(PopOutController.PopOutType.FreeSpinFinal, bar.GetTotalWin());
            bar.SetCallbacks(() => autoSpin.ExecuteAutoSpin(data.remainingFreeSpinCount, (int)NetworkRequestHandler.RequestType.FreeSpin, data.GetFreeSpinDataClone.freeType), null, null, null);
            network.Setup(new List<NetworkRequestHandler.ConstructProperties>
            {
                new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.FreeSpin, false, true, (type, reply) =>
                {
                    var lines = (Executor.WinLineSetformat[])reply[2];
                    data.ApplyWinData(((Executor.WinFormat)reply[11]).totalCoinsWin, lines, (Executor.WinScatterSetFormat[])reply[6], (SlotDataController.BonusData)reply[10], network);
                    data.ApplyFreeSpinData((SlotDataController.FreeSpinData)reply[3], network);
                    bar.SetTotalWinAmountText(data.TotalLinesWin);
                    shownLeft.Add(freeSpinText.text);
                    autoSpin.AutoSpinNextInterationHandler(0.2f);
                }, "")
            }, code => Assert.Fail("unexpected status " + code), () => Assert.Fail("free spin request expired"));

            barEvents.ExecuteEvent(ValbeTia.SlotMachine.UnityUI.PlayBar.EventType.SpecialSpinSpinSetup, data);
            string leftAtStart = freeSpinText.text;
            bar.StartFreeSpinButton.onClick.Invoke();
            EngineLoop.RunUntil(() => finalObject.activeSelf, 600);
            EngineLoop.Run(5);

            Assert.Equal("3", leftAtStart);
            Assert.Equal(new object[] { 2, 2, 2 }, sent);
            Assert.Equal(new[] { "2", "1", "0" }, shownLeft);
            Assert.Equal(0, data.remainingFreeSpinCount);
            Assert.Equal(100L, bar.GetTotalWin());
            Assert.Equal("100", finalWinText.text);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
            [Fact]
        public void PreFreeSpinChoiceSetsTheFreeTypeAndGoesOutInThePreFreeSpinRequestWhoseReplyIsResolved()
        {
            var host = Loopback.Start();
            var scene = new SlotMachineScene(); // the controller with its handlers as loaded, not started
            string posted = null;
            Application.LogCallback postLog = (text, trace, type) => { if (text.StartsWith("[SlotPreFreeSpinConnector] POST")) posted = text; };
            Application.logMessageReceived += postLog;
            try
            {
                const string serviceUrl = "http://127.0.0.1/SlotService/";
                scene.GameManager.LoginGameUrl = serviceUrl;
                BaseConnector.GameServiceUrl = serviceUrl;
                var login = new SlotLoginConnector();
                login.SetParam(new SlotLoginConnector.LoginRequest { ProtocolVersion = "1.0", SlotId = "700009", Client = 2, SessionId = host.IssueTicket("P611", "slot") });
                SlotLoginConnector.Response session = login.Resolve(new Answers().Run(scene.GameManager, login).ToString());

                var network = new GameObject("Network").AddComponent<NetworkRequestHandler>();
                SlotMachineScene.Fill(network, network.transform);
                TestKit.Set(scene.Controller, "networkRequestHandler", network);
                var data = TestKit.Get<SlotDataController>(scene.Controller, "slotDataHandler");
                data.AuthorizeEventDispatcher((id, parameters) => { }, null);
                data.Setup(false, (checker, value) => { }, scene.Controller);
                object[] reply = null;
                network.Setup(new List<NetworkRequestHandler.ConstructProperties>
                {
                    new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.PreFreeSpin, false, true, (type, parameters) => reply = parameters, "")
                }, code => Assert.Fail("unexpected status " + code), () => Assert.Fail("pre-free-spin request expired"));
                network.SetConnectionRequiredProperties(Shell.Data.GameClientPlatform.Android, 700009, session.SessionId, "1.0");

                var panelObject = new GameObject("PreFreeSpin");
                panelObject.SetActive(false);
                var panel = panelObject.AddComponent<PreFreeSpinPopOut>();
                SlotMachineScene.Fill(panel, panelObject.transform);
                var popOuts = new PopOutController();
                TestKit.Set(popOuts, "popOutPropertieses", new[]
                {
                    new PopOutController.PopOutProperties { popOutType = PopOutController.PopOutType.MiniGame_PreFreeSpin, popOutBase = panel }
                });
                popOuts.AuthorizeEventDispatcher((id, parameters) => { }, null);
                popOuts.Setup(network, (type, blank) => { }, () => { });
                // as SlotMachineController.SetupPopOut registers it: the panel's messages go to the controller
                var onMessage = (System.Action<object[]>)System.Delegate.CreateDelegate(typeof(System.Action<object[]>), scene.Controller,
                    typeof(SlotMachineController).GetMethod("OnPreFreeSpinCustomMessageReceived", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic));
                popOuts.RegisterCallback(PopOutController.PopOutType.MiniGame_PreFreeSpin, onMessage, null);
                popOuts.TriggerPopOut(PopOutController.PopOutType.MiniGame_PreFreeSpin, data);
                EngineLoop.Run(5);

                BaseConnector.AllowConnectionLog = true; // OneSlotConnectionManager turns the connectors' log off for the process; the check reads it
                panel.FireCustomStringFunction("SetFreeType/3");
                panel.SendRequest(3);
                TestKit.Pump(() => reply != null);

                Assert.Equal(3, data.GetFreeSpinDataClone.freeType);
                Assert.NotNull(posted);
                Assert.Contains("\"FreeType\":3", posted);
                Assert.Contains("\"SessionId\":\"" + session.SessionId + "\"", posted);
                Assert.IsType<SlotDataController.FreeSpinData>(reply[0]);
                Assert.IsType<SlotDataController.PreFreeSpinData>(reply[1]);
                Assert.Equal((long)session.TotalCoins, reply[2]);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally
            {
                Application.logMessageReceived -= postLog;
                host.Stop();
            }
        }
    }
}
