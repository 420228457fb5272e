using System.Collections.Generic;
using System.Linq;
using DrataVik.Net;
using DrataVik.Slot;
using DrataVik.StarterPack.Net;
using Integrate;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using Xunit;
using Resolver = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RespondResolver.ResolverType;
using Executor = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class LoopbackSpinTests
    {
        /// <summary>What SlotMachineGame hands the controller when its login answers.</summary>
        class LoginAnswer : OneSlotConnectionManager.ISubsriber
        {
            public string response;
            public double balance;
            public void OnLoginSuccess(string username, double balance, string response) { this.balance = balance; this.response = response; }
            public void OnJackpotStatusReceived(ValbeTia.Lobby.Model.JackpotData jackpotData, List<JackpotWinnerData> grand, List<JackpotWinnerData> major, List<JackpotWinnerData> minor, List<JackpotWinnerData> mini) { }
            public void OnFailed(int code, string message, string connectorId) { Assert.Fail(connectorId + " failed " + code); }
        }

        /// <summary>
        /// The UnityUI slot's login and spin over loopback, the result simulator off: SlotMachineGame's connection
        /// manager logs in with the ticket, the login is resolved as the controller's LoginSuccessReponseHandler does,
        /// and the spin goes through the executor's SlotSpinConnector to the stand-in; the reels, win lines, win and
        /// balance that the controller's ProcessSpinResult applies follow the server's reply and its account.
        /// </summary>
        [Fact]
        public void SpinThroughTheConnectorShowsTheServersReelsWinAndBalance()
        {
            var server = GameServer.Loopback.Start();
            var scene = new SlotMachineScene(withController: false);
            var account = server.Accounts.Login("player");
            string ticket = server.Accounts.OpenSession(account);
            AdaptiveGameManager.Instance.LoginGameUrl = BaseConnector.ServerUrl + "/SlotService/";
            var authority = scene.Root.AddComponent<EventDispatcher>();
            var network = scene.Root.AddComponent<NetworkRequestHandler>();
            SlotMachineScene.Fill(network, scene.Root.transform);
            SlotMachineScene.Get<NetworkRequestHandler.ResultSimulator>(network, "resultSimulator").enabled = false;
            scene.Start();

            // SlotMachineController.OnInitialize → SlotMachineGame.Login
            var login = new LoginAnswer();
            var connection = new OneSlotConnectionManager(authority, AdaptiveGameManager.Instance.GetGameServiceUrl(), "1.0", ticket, "101");
            connection.SetSubscriber(login);
            connection.DoLogin();
            object[] spin = null;
            string reply = null;
            network.requestRespondedCallback = (type, raw) => reply = raw;
            network.Setup(new List<NetworkRequestHandler.ConstructProperties>
            {
                new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.Spin, false, true, (type, parameters) => spin = parameters, AdaptiveGameManager.Instance.GetGameServiceUrl() + "Spin")
            }, code => Assert.Fail("unexpected status " + code), () => Assert.Fail("spin request expired"));
            network.SetConnectionRequiredProperties(Shell.Data.Configuration.Instance.ClientPlatform, 101, ticket, "1.0");
            GameServer.Loopback.Pump(() => login.response != null);

            // LoginSuccessHandler
            JSONNode loginNode = JSON.Parse(login.response);
            var resolver = network.GetResolver();
            var data = new SlotDataController();
            data.AuthorizeEventDispatcher((id, parameters) => { }, null);
            data.Setup(false, (checker, value) => { }, authority);
            data.NetworkReceivedSetup((SlotDataController.BetData)resolver.ResolveResponse(Resolver.BetData, loginNode),
                (SlotDataController.MData)resolver.ResolveResponse(Resolver.MData, loginNode),
                (SlotDataController.PreFreeSpinData)resolver.ResolveResponse(Resolver.PreFreeSpin, loginNode),
                (SlotDataController.FreeSpinData)resolver.ResolveResponse(Resolver.FreeSpinData, loginNode),
                (SlotDataController.SubFeatureData)resolver.ResolveResponse(Resolver.SubFeatureData, loginNode),
                (SlotDataController.MultiplierData)resolver.ResolveResponse(Resolver.MultiplierData, loginNode),
                (SlotDataController.BonusData)resolver.ResolveResponse(Resolver.BonusGameData, loginNode),
                (SlotDataController.GameData)resolver.ResolveResponse(Resolver.GameData, loginNode), authority);
            network.SessionId = (string)loginNode["SessionId"];
            var shownAtLogin = ((ReelResultData)resolver.ResolveResponse(Resolver.ReelResultData, loginNode, "LastSpinResult")).GetReelData();
            data.SetCoin((long)login.balance, authority);
            network.SetLinesProperties(data.LineBet, data.TotalLines, data.BetValue);
            Assert.Equal(5, shownAtLogin.symbolIds.Length);
            Assert.Equal((long)account.Balance, data.CoinBalance);

            bool won = false;
            for (int round = 0; round < 30 && !won; round++)
            {
                long before = data.CoinBalance;
                spin = null;
                network.SendRequest(NetworkRequestHandler.RequestType.Spin, data.LineBet); // the controller's RequestSpin
                GameServer.Loopback.Pump(() => spin != null);
                // ProcessSpinResult
                data.SetCoin((long)spin[0], authority);
                var lines = (Executor.WinLineSetformat[])spin[2];
                data.ApplyWinData(((Executor.WinFormat)spin[11]).totalCoinsWin, lines, (Executor.WinScatterSetFormat[])spin[6], (SlotDataController.BonusData)spin[10], authority);

                JSONNode served = JSON.Parse(reply);
                int[][] reels = ((ReelResultData)spin[1]).GetReelData().symbolIds;
                for (int reel = 0; reel < 5; reel++)
                    Assert.Equal(served["SpinResult"][reel]["Symbols"].AsArray.Select(s => s.Value.AsInt).Reverse(), reels[reel]);
                Assert.Equal(served["WinningLines"].AsArray.Select(l => (l.Value["Line"].AsInt, l.Value["NumberOfSymbol"].AsInt, l.Value["CoinsWin"].AsInt)),
                    lines[0].winLineFormat.Select(l => (l.lineIndex, l.symbolCount, l.coinsWin)));
                long win = (long)served["TotalCoinsWin"].AsDouble;
                Assert.Equal(win, data.GetWinDataClone.TotalCoinsWin);
                Assert.Equal(before - data.LineBet * data.TotalLines * data.BetValue + win, data.CoinBalance);
                Assert.Equal((long)account.Balance, data.CoinBalance);
                won = win > 0;
            }
            Assert.True(won, "no winning spin in 30");
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
