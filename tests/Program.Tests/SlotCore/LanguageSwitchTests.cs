/*
 * Checks that the lobby's language buttons relabel a language view built beside them. A
 * LanguageController on an object that starts inactive is given English and Chinese objects and
 * two text meshes keyed by text keys, and the lobby's selection manager gets EN and CN buttons.
 * After one engine step the label reads English. Invoking the CN button's click swaps the objects,
 * texts and current locale, and the EN button swaps them back. Any exception the lobby recorded
 * fails the test.
 */
using Program.Tests.GameServer;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotCore
{
    [Collection("Engine")]
    public class LanguageSwitchTests
    {

        [Fact]
        public void TheLanguageButtonsReachEveryRegisteredView()
        {
            // Starts from a fresh engine loop in English, so the first assertion sees the default
            // texts.
            EngineLoop.Reset();
            LanguageManager.Locale = LocaleCode.EN;
            var english = new GameObject("English");
            var chinese = new GameObject("Chinese");
            var label = new GameObject("Label");
            var text = label.AddComponent<tk2dTextMesh>();
            var lose = new GameObject("Lose");
            var loseText = lose.AddComponent<tk2dTextMesh>();

            var view = new GameObject("View");
            // AddComponent on an inactive object defers the controller's Awake and OnEnable until
            // activation, so they run only after its fields are filled below.
            view.SetActive(false);
            var controller = view.AddComponent<LanguageController>();
            Set(controller, "englishObject", new[] { english });
            Set(controller, "chineseObject", new[] { chinese });
            Set(controller, "textFieldObject", new[]
            {
                new LanguageController.TextFieldObject { key = "titleTotalBet", targetObject = label },
                new LanguageController.TextFieldObject { key = "error703_InsufficientCoin", targetObject = lose },
            });
            view.SetActive(true);
            var lobby = new LobbyScene("Lobby"); // the lobby's language buttons (EN, CN), their art and the lobby's audio
            lobby.Add<NewLobbyAudioManager>("LobbyAudio");
            Button[] flags = { Flag("EN", lobby), Flag("CN", lobby) };
            lobby.Add<LanguageSelectionManagerV2>("LanguageSelection", selection =>
            {
                Set(selection, "languageOption", flags);
                selection.buttonImage = new Sprite[4];
            });
            lobby.Start();
            // One step lets the lobby and the view run their start-up before the first text check.
            EngineLoop.Run(1);
            Assert.Equal("Total Bet", text.text);

            flags[1].onClick.Invoke();
            Assert.True(chinese.activeSelf);
            Assert.False(english.activeSelf);
            Assert.Equal("总押注", text.text);
            Assert.Equal("金币不足。", loseText.text);
            Assert.Equal(LocaleCode.CN, LanguageManager.CurrentLocaleData().localeCode);
            Assert.Equal("Way 243", LanguageManager.CurrentLocaleData().way243); // a key CN lacks falls back to EN

            flags[0].onClick.Invoke();
            Assert.True(english.activeSelf);
            Assert.Equal("Total Bet", text.text);
            Assert.True(lobby.exceptions.Count == 0, string.Join("\n", lobby.exceptions));
        }

        /// <summary>
        /// A lobby button under the lobby's root, with an Image beside it for the button to show.
        /// </summary>
        static Button Flag(string name, LobbyScene lobby)
        {
            var flag = new GameObject(name);
            flag.transform.SetParent(lobby.root.transform);
            flag.AddComponent<Image>();
            return flag.AddComponent<Button>();
        }
    }
}
