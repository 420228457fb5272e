using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Lobby;
using ValbeTia.Net.LobbyService;
using ValbeTia.Net.MobileService;
using Xunit;
using Lobby = ValbeTia.SlotMachine.DataManager;

namespace Program.Tests.GameServer
{
    /// <summary>The lobby's jobs against the stand-in, through the lobby connectors.</summary>
    [Collection("Engine")]
    public class LobbyJobTests
    {
        readonly Answers answers = new Answers();

        /// <summary>The lobby as the app starts it: the version service hands out the lobby service's address and calls; then the player logs in.</summary>
        Lobby LogIn(string playerId)
        {
            var lobby = new GameObject("DataManager").AddComponent<Lobby>();
            lobby.serviceManager = new Lobby.GameServicesManager();
            answers.Run(lobby, new VersionConnector { RequestLobbyInfo = true });
            Assert.EndsWith("/LobbyService/MobileLobbyWS.svc/", lobby.serviceManager.lobbyServiceUrl);

            var login = new LoginConnector();
            login.SetParam(new LoginConnector.PlayerLoginRequest { playerLoginId = playerId, playerPassword = "pw", appKey = "calmebex" });
            JSONNode session = answers.Run(lobby, login);
            Assert.Equal(200, session["details"]["status"].AsInt);
            lobby.lobbyToken = session["details"]["token"];
            lobby.operatorId = session["player"]["operatorId"];
            return lobby;
        }

        [Fact]
        public void ALoggedInPlayerLaunchesAGameWhoseTicketOpensTheGameSocketWithTheLobbyBalance()
        {
            var host = Loopback.Start();
            try
            {
                Lobby lobby = LogIn("P200");
                JSONNode info = answers.Run(lobby, new PlayerInfoConnector());
                Assert.Equal("P200", (string)info["player"]["playerId"]);

                var body = new JSONObject();
                body.Add("clientType", 2);
                body.Add("gameId", "700001");
                body.Add("opId", lobby.operatorId);
                body.Add("token", lobby.lobbyToken);
                var request = new UnityWebRequest(lobby.serviceManager.lobbyServiceUrl + lobby.serviceManager.lobbyServiceApiDict[Lobby.GameServicesManager.LobbyServiceAPI.gamelogin], "POST");
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
                request.downloadHandler = new DownloadHandlerBuffer();
                UnityWebRequestAsyncOperation sent = request.SendWebRequest();
                Loopback.Pump(() => sent.isDone);
                JSONNode gameLogin = JSON.Parse(request.downloadHandler.text)["gameLogin"];

                SocketDataManager game = SocketDataManager.Connect(gameLogin["gameToken"]);
                Assert.Equal(info["player"]["coinsBalance"].AsDouble, game.Next(0, 1)["eventData"]["credit"].AsDouble);
                Assert.Equal("127.0.0.1:" + host.Socket.Port, (string)gameLogin["url"]);
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ThePlayersRoundsShowInBalanceAndStatementUntilCashOutAndLogoutEndTheSession()
        {
            var host = Loopback.Start();
            try
            {
                Lobby lobby = LogIn("P300");
                global::GameServer.Account account = host.Accounts.Login("P300");
                Assert.True(account.Bet(50));
                account.Settle(50, 20);

                Assert.Equal(9970, answers.Run(lobby, new PlayerBalanceConnector())["player"]["coinsBalance"].AsDouble);
                JSONNode statement = answers.Run(lobby, new PlayerStatementConnector())["statement"][0];
                Assert.Equal("50", (string)statement["TotalBetsAmount"]);
                Assert.Equal("-30", (string)statement["WinLose"]);
                Assert.Equal(1, statement["TotalGames"].AsInt);

                var cashOut = new CashOutConnector();
                cashOut.SetParam(new CashOutConnector.Request { token = lobby.lobbyToken, opId = lobby.operatorId, clientType = "2" });
                Assert.Equal(9970, answers.Run(lobby, cashOut)["player"]["balance"].AsDouble);
                Assert.Equal(0, answers.Run(lobby, new PlayerBalanceConnector())["player"]["coinsBalance"].AsDouble);

                Assert.Equal(200, answers.Run(lobby, new PlayerLogoutConnector())["details"]["status"].AsInt);
                Assert.Equal(401, answers.Run(lobby, new PlayerBalanceConnector())["details"]["status"].AsInt);
            }
            finally { host.Stop(); }
        }
    }
}
