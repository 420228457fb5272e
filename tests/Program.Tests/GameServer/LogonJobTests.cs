/*
 * Drives the lobby login end to end against an in-process game host. Each test starts the host,
 * runs AppStart on a data folder, builds the logon scene in code, sets its inputs and invokes
 * button clicks, then pumps the engine loop until a scene change or UI state appears. Assertions
 * read both the client side (DataManager.Instance) and the host's account records, so each step's
 * effect is checked on both ends. The first test walks a whole cycle: refused attempts, the
 * secondary-ID prompt, lobby, logout and a second login. The others cover the prompt's skip and a
 * remembered login. Every test stops the host in a finally block.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby;
using ValbeTia.Utils;
using Xunit;
using DataManager = ValbeTia.SlotMachine.DataManager;

namespace Program.Tests.GameServer
{
    /// <summary>The lobby login against the stand-in: AppStartManager's checks leading on to LogonManager, the secondary-ID prompt, the
    /// way back through AppStart to the lobby, the lobby's logout, the login remembered.</summary>
    [Collection("Engine")]
    public class LogonJobTests
    {
        /// <summary>
        /// UnityEvent.Invoke runs the listeners synchronously, so each click's handlers have run
        /// before the next line.
        /// </summary>
        static void Click(Button button) => button.onClick.Invoke();

        [Fact]
        public void WithoutATokenTheStartShowsTheLogonWhoseLoginComesBackThroughTheStartToTheLobbyUntilALogoutEndsTheSession()
        {
            // Must come before AppStart so that the start's checks go to this host's ports and
            // URL.
            var host = Loopback.Start();
            try
            {
                LobbyScene.AppStart();
                // A new temp data folder holds no saved token, so the start's checks lead to the
                // logon.
                Assert.Equal("AppLogin", SceneManager.GetActiveScene().name);
                LogonManager logon = LobbyScene.Logon(out SecondaryIdRegistrationHandler prompt, out LobbyScene scene);
                Button login = logon.loginButton.GetComponent<Button>();

                // no password: LogonManager sends nothing
                logon.playerIdInput.text = "P800";
                Click(login);
                // Thirty frames give any sent request time to come back; the still-empty token
                // afterwards shows that nothing was sent.
                EngineLoop.Run(30);
                Assert.Equal("", DataManager.Instance.lobbyToken);
                Assert.True(logon.playerIdInput.gameObject.activeSelf);

                logon.playerPasswordInput.text = "pw";
                Click(login);
                var canvas = prompt.GetComponent<CanvasGroup>();
                // The prompt's canvas reaching full alpha marks a successful login, so the
                // DataManager fields are filled by the time the next lines read them.
                TestKit.Pump(() => canvas.alpha == 1f);
                // BySession maps the client's token back to the host's account, which proves that
                // the token is a live session for P800.
                Assert.Equal("P800", host.Accounts.BySession(DataManager.Instance.lobbyToken).LoginId);
                Assert.Equal("P800", DataManager.Instance.playerId);
                Assert.Equal("op1", DataManager.Instance.operatorId);
                Assert.Equal(10000, DataManager.Instance.currencyBalance);

                // the prompt sends what the field holds; the service refuses an empty name, the prompt shows why and lets the player retry
                var field = (InputField)TestKit.Get<object>(prompt, "txtPlayerId");
                var status = (Text)TestKit.Get<object>(prompt, "txtStatus");
                var register = (Button)TestKit.Get<object>(prompt, "btnRegister");
                // Register opens a confirmation window, and its OK button sends the field's text,
                // which is empty here.
                Click(register);
                Assert.True(((GameObject)TestKit.Get<object>(prompt, "confirmationWin")).activeSelf);
                Click((Button)TestKit.Get<object>(prompt, "btnConfirmOk"));
                // The status stays empty until the host answers, so the wait ends on the first
                // text shown.
                TestKit.Pump(() => status.text != "");
                Assert.Equal("Invalid secondary login id", status.text);
                Assert.True(register.gameObject.activeSelf && field.enabled);

                field.text = "Ace7";
                Click(register);
                Click((Button)TestKit.Get<object>(prompt, "btnConfirmOk"));
                // A longer wait bound than the default, because the registration goes through the
                // start before the lobby.
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppLobby", 10000);
                // The host stores the chosen name on the primary account P800.
                Assert.Equal("Ace7", host.Accounts.Login("P800").SecondaryLoginId);
                Assert.Empty(scene.exceptions);

                // the lobby's logout: the server ends the session and the start leads back to the logon
                string session = DataManager.Instance.lobbyToken;
                KioskLobbyManager lobby = LobbyScene.Kiosk(out scene);
                // Waiting for game thumbnails means the lobby has finished building from its game
                // list before the logout.
                TestKit.Pump(() => lobby.gameThumbObjectList.Count > 0);
                // The button's listener is SendLogOutRequestToServer, which is wired in
                // LobbyScene.Kiosk.
                Click(scene.root.transform.Find("LogoutButton").GetComponent<Button>());
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
                // The session captured before the logout no longer resolves on the host.
                Assert.Null(host.Accounts.BySession(session));
                Assert.Equal("AppLogin", LobbyScene.StartScene());

                // a wrong password gets the lobby's refusal; the next login goes straight on (no prompt) through the start to the lobby
                logon = LobbyScene.Logon(out prompt, out scene);
                logon.playerIdInput.text = "P800";
                logon.playerPasswordInput.text = "pass";
                Click(logon.loginButton.GetComponent<Button>());
                TestKit.Pump(() => logon.popUpManager.activeSelf);
                // The text comes from the host's refusal.
                Assert.Equal("Invalid login id or password", logon.popUpMessage.text);
                Assert.Equal("", DataManager.Instance.lobbyToken);
                logon.playerPasswordInput.text = "pw";
                Click(logon.loginButton.GetComponent<Button>());
                // P800 already has the secondary ID Ace7, so no prompt appears and the login goes
                // straight to AppStart.
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
                Assert.Equal("AppLobby", LobbyScene.StartScene());
                Assert.Empty(scene.exceptions);
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ThePromptsSkipButtonGoesOnToTheLobbyWithoutNamingASecondaryId()
        {
            var host = Loopback.Start();
            try
            {
                LobbyScene.AppStart();
                LogonManager logon = LobbyScene.Logon(out SecondaryIdRegistrationHandler prompt, out LobbyScene scene);
                logon.playerIdInput.text = "P802";
                logon.playerPasswordInput.text = "pw";
                Click(logon.loginButton.GetComponent<Button>());
                var canvas = prompt.GetComponent<CanvasGroup>();
                TestKit.Pump(() => canvas.alpha == 1f);
                Click((Button)TestKit.Get<object>(prompt, "btnSkip"));
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppLobby");
                // The skip leaves the account's secondary ID empty.
                Assert.Equal("", host.Accounts.Login("P802").SecondaryLoginId);
                Assert.Empty(scene.exceptions);
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ALoginRememberedFillsTheLogonAtTheNextStartWhichLogsInByItself()
        {
            var host = Loopback.Start();
            try
            {
                // Setting a secondary ID in advance lets the login skip the prompt.
                host.Accounts.Login("P801").SecondaryLoginId = "P801";
                // Both starts share this folder, so the second start can read what the first one
                // saved.
                string data = System.IO.Directory.CreateTempSubdirectory("program-start-").FullName;
                LobbyScene.AppStart(data);
                LogonManager logon = LobbyScene.Logon(out _, out _);
                logon.playerIdInput.text = "P801";
                // With the toggle on, LogonManager keeps the credentials in the data folder.
                logon.saveUI.GetComponent<Toggle>().isOn = true;
                logon.playerPasswordInput.text = "pw";
                Click(logon.loginButton.GetComponent<Button>());
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");

                // the program ends and starts again on the same data folder
                EngineLoop.Reset();
                LobbyScene.AppStart(data);
                logon = LobbyScene.Logon(out _, out _);
                Assert.Equal("P801", logon.playerIdInput.text);
                Assert.Equal("pw", logon.playerPasswordInput.text);
                Assert.True(logon.saveUI.GetComponent<Toggle>().isOn);
                // No click follows: the filled logon logs in by itself, which leads to AppStart.
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
                Assert.Equal("P801", host.Accounts.BySession(DataManager.Instance.lobbyToken).LoginId);
            }
            finally { host.Stop(); }
        }
    }
}
