using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby;
using ValbeTia.Utils;
using Xunit;
using DataManager = ValbeTia.SlotMachine.DataManager;

namespace Program.Tests.GameServer
{
    /// <summary>The lobby login against the stand-in: AppStartManager's version and status, LogonManager, the secondary-ID prompt.</summary>
    [Collection("Engine")]
    public class LogonJobTests
    {
        static void Click(Button button) => button.onClick.Invoke();

        [Fact]
        public void APlayerLogsInKeepsTheDetailsAndNamesASecondaryIdOnlyOnce()
        {
            var host = Loopback.Start();
            try
            {
                LobbyScene.AppStart();
                LogonManager logon = LobbyScene.Logon(out SecondaryIdRegistrationHandler prompt, out LobbyScene scene);
                Button login = logon.loginButton.GetComponent<Button>();

                // no password: LogonManager sends nothing
                logon.playerIdInput.text = "P800";
                Click(login);
                EngineLoop.Run(30);
                Assert.Equal("", DataManager.Instance.lobbyToken);
                Assert.True(logon.playerIdInput.gameObject.activeSelf);

                logon.playerPasswordInput.text = "pw";
                Click(login);
                var canvas = prompt.GetComponent<CanvasGroup>();
                TestKit.Pump(() => canvas.alpha == 1f);
                Assert.Equal("P800", host.Accounts.BySession(DataManager.Instance.lobbyToken).LoginId);
                Assert.Equal("P800", DataManager.Instance.playerId);
                Assert.Equal("op1", DataManager.Instance.operatorId);
                Assert.Equal(10000, DataManager.Instance.currencyBalance);

                // the prompt sends what the field holds; the service refuses an empty name, the prompt shows why and lets the player retry
                var field = (InputField)TestKit.Get<object>(prompt, "txtPlayerId");
                var status = (Text)TestKit.Get<object>(prompt, "txtStatus");
                var register = (Button)TestKit.Get<object>(prompt, "btnRegister");
                Click(register);
                Assert.True(((GameObject)TestKit.Get<object>(prompt, "confirmationWin")).activeSelf);
                Click((Button)TestKit.Get<object>(prompt, "btnConfirmOk"));
                TestKit.Pump(() => status.text != "");
                Assert.Equal("Invalid secondary login id", status.text);
                Assert.True(register.gameObject.activeSelf && field.enabled);

                field.text = "Ace7";
                Click(register);
                Click((Button)TestKit.Get<object>(prompt, "btnConfirmOk"));
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppLobby", 10000);
                Assert.Equal("Ace7", host.Accounts.Login("P800").SecondaryLoginId);
                Assert.Empty(scene.exceptions);

                // the next login goes straight on to the app (a prompt would hold it in the logon scene)
                logon = LobbyScene.Logon(out prompt, out scene);
                logon.playerIdInput.text = "P800";
                logon.playerPasswordInput.text = "pw";
                Click(logon.loginButton.GetComponent<Button>());
                TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
            }
            finally { host.Stop(); }
        }
    }
}
