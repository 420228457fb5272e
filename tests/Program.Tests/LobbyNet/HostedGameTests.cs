using System.Collections.Generic;
using BriveMex;
using BriveMex.Language;
using Fenrivia.Arcade;
using Integrate;
using Program.Tests.GameServer;
using Program.Tests.TableArcade;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.LobbyNet
{
    /// <summary>
    /// A game hosted by the lobby's AdaptiveGameManager (the GameMetadata object kept across scenes): the funky monkey
    /// arcade's scene starts, its FunckyMonkeyArcadeImpl hands itself to the host, the host initializes it with the
    /// game login's ticket, its volumes and language; the game joins the table of the game-server stand-in with the ticket.
    /// </summary>
    [Collection("Engine")]
    public class HostedGameTests
    {
        /// <summary>The shell's Resources/Prefabs/PopupParent as the project holds it: the PopupManager with its panels and buttons.</summary>
        internal static void PutPopupParentInResources()
        {
            // The holder stays inactive, so the prefab's PopupManager doesn't wake while it only
            // serves as a template in Resources.
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            var prefab = new GameObject("PopupParent");
            prefab.transform.SetParent(assets.transform);
            var popup = prefab.AddComponent<PopupManager>();
            GameObject Child(string name, GameObject parent) { var go = new GameObject(name); go.transform.SetParent(parent.transform); return go; }
            GameObject panel = Child("PopupDefault", prefab);
            // The names given to TestKit.Set are PopupManager's field names. A renamed field shows
            // up only when the test runs.
            TestKit.Set(popup, "popupParent", Child("Popup", prefab).transform);
            TestKit.Set(popup, "loadingPanel", Child("Loading", prefab).transform);
            TestKit.Set(popup, "dimBg", Child("DimBg", prefab).AddComponent<Image>());
            TestKit.Set(popup, "popupDefaultPanel", panel.transform);
            foreach (string button in new[] { "btnDefaultOne", "btnDefaultTwo" })
            {
                GameObject go = Child(button, prefab); // beside the panel, which the pop-up hides while it sets the buttons' text
                Child("Text", go).AddComponent<Text>();
                TestKit.Set(popup, button, go.AddComponent<Button>());
            }
            TestKit.Set(popup, "parentNormal", Child("LoadingNormal", prefab).AddComponent<CanvasGroup>());
            TestKit.Set(popup, "panelBlocker", Child("IphoneXBlocker", prefab).transform);
            TestKit.Set(popup, "excludeGameRoom", new List<string>());
            // Registered under the path the shell loads from. Each test unregisters it in its
            // finally, so no later test finds a stale prefab.
            Resources.Register("Prefabs/PopupParent", prefab);
        }

        /// <summary>The lobby's host after a game login (lobby session and ticket kept, sound effects off, Chinese chosen), then the game's scene loaded.</summary>
        static FunkyMonkeyScene.Scene Launch(global::GameServer.GameHost host, string player, out AdaptiveGameManager lobby)
        {
            PutPopupParentInResources();
            lobby = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            // The host has to survive the game scene's load, as the lobby's does, or the game
            // would find no host to hand itself to.
            Object.DontDestroyOnLoad(lobby.gameObject);
            lobby.CurrentRunningGameData = new GameData { gameId = "700003" };
            // The ticket comes from the game login, while this session belongs to the lobby login.
            // Both are for the same player.
            lobby.LobbyServiceToken = host.Accounts.OpenSession(host.Accounts.Login(player));
            lobby.LoginGameToken = host.IssueTicket(player, "arcade");
            // Music on and sound effects off are set to different values, so the asserts can tell
            // which volume reached which field.
            lobby.SetMusicVolume(1);
            lobby.SetSfxVolume(0);
            // The locale is set before the scene is built, because the game takes its language
            // code when the host initializes it.
            LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.CN);
            // The scene is built last, after the host holds the ticket, volumes and language the
            // game is initialized with.
            return FunkyMonkeyScene.Build();
        }

        [Fact]
        public void TheHostInitializesTheGameWithItsTicketVolumesAndLanguageAndPassesOnTheirChanges()
        {
            var host = Loopback.Start();
            var sound = new List<(bool, bool)>();
            // The delegate is kept in a variable so that the finally can remove the same instance.
            SoundSystem.SoundSettingChanged follow = (music, sfx) => sound.Add((music, sfx));
            try
            {
                FunkyMonkeyScene.Scene s = Launch(host, "P510", out AdaptiveGameManager lobby);
                var game = Object.FindObjectOfType<FunckyMonkeyArcadeImpl>();
                Assert.Equal(1f, game.musicVolume);
                Assert.Equal(0f, game.sfxVolume);
                Assert.Equal((int)LocaleType.CN, game.languageCode);
                TestKit.Pump(() => s.credit.text == "10,000");          // the ticket logged the player in at the table

                // the player's changes at the host reach the game: the sound setting its audio follows, the locale its texts read
                SoundSystem.OnSoundSettingChanged += follow;
                lobby.SetSfxVolume(1);
                lobby.ChangeLanguageWithLocaleID("en-us");
                Assert.Equal(new[] { (true, true) }, sound);
                Assert.Equal((int)LocaleType.EN, lobby.GetLanguageCode());
                Assert.Equal(ValbeTia.Utils.LocaleCode.EN, ValbeTia.Utils.LanguageManager.Locale);
            }
            finally
            {
                SoundSystem.OnSoundSettingChanged -= follow;
                // Restores English for the later tests in the "Engine" collection, which share
                // this state.
                LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
                Resources.Unregister("Prefabs/PopupParent");
                host.Stop();
            }
        }

        [Fact]
        public void AGameWhoseSessionTimesOutGetsANewTicketThroughItsHostAndPlaysOn()
        {
            var host = Loopback.Start();
            try
            {
                // Only the first session gets the one-second limit. The setting goes back to 0
                // once the credit shows, before the bet that meets the timeout.
                host.Socket.SessionSeconds = 1;
                FunkyMonkeyScene.Scene s = Launch(host, "P512", out AdaptiveGameManager lobby);
                TestKit.Pump(() => s.credit.text == "10,000");
                host.Socket.SessionSeconds = 0;
                // Kept to show that the host's game login issued a different ticket for the
                // rejoin.
                string first = lobby.LoginGameToken;

                // the server times the session out (netty::-4); the game asks its host, whose game login gets the ticket it rejoins with
                host.Accounts.Login("P512").Bet(500);
                // 10,000 less the 500 bet. The longer wait covers the timeout, the new ticket and
                // the rejoin.
                TestKit.Pump(() => s.credit.text == "9,500", 10000);
                Assert.NotEqual(first, lobby.LoginGameToken);
            }
            finally
            {
                LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
                Resources.Unregister("Prefabs/PopupParent");
                host.Stop();
            }
        }

        [Fact]
        public void ReloadingTheGameCleansUpTheRunningGameAndForgetsItsTicket()
        {
            var host = Loopback.Start();
            try
            {
                FunkyMonkeyScene.Scene s = Launch(host, "P511", out AdaptiveGameManager lobby);
                TestKit.Pump(() => s.credit.text == "10,000");
                var game = Object.FindObjectOfType<FunckyMonkeyArcadeImpl>();

                lobby.ReloadScene();
                // Unity destroys objects at the end of a frame. Its overloaded == then reports the
                // destroyed game as null.
                EngineLoop.Run(2);
                Assert.True(game == null);         // kept across scenes since its initialization, until its cleanup
                Assert.True(s.data == null);
                Assert.Equal("", lobby.LoginGameToken);
            }
            finally
            {
                LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
                Resources.Unregister("Prefabs/PopupParent");
                host.Stop();
            }
        }
    }
}
