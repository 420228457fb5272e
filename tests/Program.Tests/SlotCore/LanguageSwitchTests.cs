using System.Reflection;
using UnityEngine;
using ValbeTia.Utils;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotCore
{
    [Collection("Engine")]
    public class LanguageSwitchTests
    {

        [Fact]
        public void SettingTheLocaleAndApplyingReachesEveryRegisteredView()
        {
            EngineLoop.Reset();
            LanguageManager.Locale = LocaleCode.EN;
            var english = new GameObject("English");
            var chinese = new GameObject("Chinese");
            var label = new GameObject("Label");
            var text = label.AddComponent<tk2dTextMesh>();
            var lose = new GameObject("Lose");
            var loseText = lose.AddComponent<tk2dTextMesh>();

            var view = new GameObject("View");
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
            EngineLoop.Run(1);
            Assert.Equal("Total Bet", text.text);

            LanguageManager.Locale = LocaleCode.CN;
            LanguageManager.Instance.ApplyChanges();

            Assert.True(chinese.activeSelf);
            Assert.False(english.activeSelf);
            Assert.Equal("总押注", text.text);
            Assert.Equal("金币不足。", loseText.text);
            Assert.Equal(LocaleCode.CN, LanguageManager.CurrentLocaleData().localeCode);
            Assert.Equal("Way 243", LanguageManager.CurrentLocaleData().way243); // a key CN lacks falls back to EN

            LanguageManager.Locale = LocaleCode.EN;
            LanguageManager.Instance.ApplyChanges();
            Assert.True(english.activeSelf);
            Assert.Equal("Total Bet", text.text);
        }
    }
}
