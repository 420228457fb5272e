using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;
using DrataVik.StarterPack.Net;
using ValbeTia.Net;
using ValbeTia.Lobby;
using ValbeTia.Net.LobbyService;
using GameLoginConnector = ValbeTia.Arcade.MonkeyKing.GameLoginConnector;
using ValbeTia.Net.MobileService;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using GameServer;
using Program.Tests.TableArcade;
using Xunit;
using DataManager = ValbeTia.SlotMachine.DataManager;
using Lobby = ValbeTia.SlotMachine.DataManager;

namespace Program.Tests.GameServer
{
    /// <summary>The lobby's jobs against the stand-in: the kiosk lobby (KioskLobbyManager, CashOutController, a room launched and hosted).</summary>
    [Collection("Engine")]
    public class LobbyJobTests
    {
        /// <summary>
        /// Reads a private serialized field by name; the cast throws if that field does not hold a
        /// Text.
        /// </summary>
        static Text Shown(KioskLobbyManager lobby, string field) => (Text)TestKit.Get<object>(lobby, field);

        /// <summary>
        /// Find gives null when no room has the id, so a missing room fails as a
        /// NullReferenceException rather than as an assertion.
        /// </summary>
        static OneSGameRoom Room(KioskLobbyManager lobby, string id) => lobby.gameThumbObjectList.Find(r => r.gameData.id == id);

        [Fact]
        public void TheKioskLobbyShowsThePlayerAndTheRoomsKeepsFavouritesAndLaunchesARoomWhoseGameItGivesATicket()
        {
            var host = Loopback.Start();
            try
            {
                LobbyScene.AppStart();
                LobbyScene.LogIn(host, "P810");
                host.Accounts.Login("P810").Favourites = "700002";
                KioskLobbyManager lobby = LobbyScene.Kiosk(out LobbyScene scene);
                // The room list (one room per service game) and the balance text arrive
                // separately, so the test waits for both before reading either.
                TestKit.Pump(() => lobby.gameThumbObjectList.Count == LobbyService.Games.Length && Shown(lobby, "coinBalanceText").text != "");
                Assert.Equal("10000", Shown(lobby, "coinBalanceText").text);
                Assert.Equal("MYR 10,000.00", Shown(lobby, "currBalanceText").text);
                Assert.Equal("P810", Shown(lobby, "userNameText").text);

                // the favourites the service keeps mark their rooms; a room marked here goes to the service
                Assert.True(Room(lobby, "700002").gameData.isFavourite);
                Assert.False(Room(lobby, "700003").gameData.isFavourite);
                Room(lobby, "700003").favouriteToggle.isOn = true;
                // The toggle reaches the service asynchronously; the stored favourites are ids
                // joined by '|' in the order they were marked.
                TestKit.Pump(() => host.Accounts.Login("P810").Favourites == "700002|700003");
                lobby.FilterGames((int)KioskLobbyManager.GameFilter.Favourite);
                // The filter hides rooms rather than removing them, so only active rooms count as
                // shown.
                Assert.Equal(new[] { "700002", "700003" }, lobby.gameThumbObjectList.FindAll(r => r.gameObject.activeSelf).ConvertAll(r => r.gameData.id));

                // the balance refreshed after a bet elsewhere
                host.Accounts.Login("P810").Bet(250);
                // A bet made on the account directly is not pushed to the lobby, so the lobby has
                // to ask; 10000 − 250 = 9750.
                lobby.RefreshUserBalance();
                TestKit.Pump(() => Shown(lobby, "coinBalanceText").text == "9750");

                // a room not downloaded yet: the first tap fetches its bundle, the next one opens its scene
                OneSGameRoom monkeys = Room(lobby, "700003");
                // Caching.ClearCache in AppStart is why every room starts out needing a download.
                Assert.Equal(GameRoomState.NeedDownload, monkeys.state);
                monkeys.GetComponent<Button>().onClick.Invoke();
                TestKit.Pump(() => monkeys.state == GameRoomState.Playable);
                monkeys.GetComponent<Button>().onClick.Invoke();
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "FunkyMonkey");
                Assert.Equal("700003", DataManager.Instance.gameId);
                Assert.Equal("700003", PlayerPrefs.GetString("key_recently_played_games"));
                Assert.Empty(scene.exceptions);

                // the room's scene: its game asks the lobby's game helper, whose game login hands it the ticket it joins the table with
                FunkyMonkeyScene.Scene game = FunkyMonkeyScene.Build();
                // 9,750 is the lobby balance after the earlier bet, as the game's scene formats
                // it; it shows only once the ticket has joined the table.
                TestKit.Pump(() => game.credit.text == "9,750");
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void TheKioskShowsTheJackpotsAndTheCashStatementAndCashingOutEndsTheSession()
        {
            var host = Loopback.Start();
            try
            {
                LobbyScene.AppStart();
                LobbyScene.LogIn(host, "P820");
                Account account = host.Accounts.Login("P820");
                account.Bet(250);
                account.Settle(250, 100);
                KioskLobbyManager lobby = LobbyScene.Kiosk(out LobbyScene scene);
                var jackpot = Object.FindObjectOfType<LobbyRunningJackpot>();
                TestKit.Pump(() => (double)TestKit.Get<object>(jackpot, "jackpotAmount") > 0);
                Assert.InRange((double)TestKit.Get<object>(jackpot, "jackpotAmount"), 111100, 112000);   // the four jackpots, each in whole coins

                // the statement: seven days of the cash statement, today's turnover and win-lose from the rounds played
                lobby.ToggleStatement();
                var rows = ((GameObject)TestKit.Get<object>(TestKit.Get<object>(lobby, "statementManager"), "dataContainer")).transform;
                // One row per day, seven in all; row 0 is today's.
                TestKit.Pump(() => rows.childCount == 7);
                // From the asserted figures: turnover 250 and win-lose −150 leave the balance at
                // 10,000 − 150 = 9,850.
                Assert.Equal("-150.00", rows.GetChild(0).Find("WinLose").GetComponent<Text>().text);
                Assert.Equal("250.00", rows.GetChild(0).Find("Turnover").GetComponent<Text>().text);
                Assert.Equal("9,850.00", rows.GetChild(0).Find("Balance").GetComponent<Text>().text);

                // cash out: asked, confirmed (the panel's button), the amount shown; its confirmation logs the player out
                var cashOut = Object.FindObjectOfType<CashOutController>();
                lobby.CashOutButtonClicked();
                var confirm = (ConfirmationPanel)TestKit.Get<object>(cashOut, "confirmationPanel");
                // The panel is hidden first, so the wait below sees DoCashOut show it and not a
                // state left over from the button click.
                confirm.gameObject.SetActive(false);
                cashOut.DoCashOut();
                TestKit.Pump(() => confirm.gameObject.activeSelf);
                Assert.Equal("MYR 9850", ((Text)TestKit.Get<object>(confirm, "playerBalanceText")).text);
                // Cashing out empties the account on the server before the player confirms.
                Assert.Equal(0, account.Balance);
                confirm.ConfirmButtonClicked();
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
                // The logout clears auto-login, so the next start leads to the logon.
                Assert.False(DataManager.isReadyAutoLogin);
                Assert.Empty(scene.exceptions);
            }
            finally { host.Stop(); }
        }
    }
}
