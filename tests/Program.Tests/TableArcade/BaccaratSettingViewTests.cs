/*
 * Builds a small baccarat settings scene for each of three setting views and wires the view's
 * fields by name. It then taps the Chinese toggle as a pointer click and checks three results: the
 * two language toggles, the game's language code and the static localization language.
 */
using System;
using CybeTra;
using CybeTra.Game;
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.TableArcade
{
    [Collection("Engine")]
    public class BaccaratSettingViewTests
    {
        // the lobby's, the landscape table's and the portrait table's settings: English on (the game's language 0), the player taps Chinese
        [Theory]
        [InlineData(typeof(Baccarat_LobbySettingView))]
        [InlineData(typeof(Landscape_SettingView))]
        [InlineData(typeof(Portrait_SettingView))]
        public void ChoosingChineseWhileEnglishIsOnLeavesChineseOnAndEnglishOff(Type viewType)
        {
            // Kept so the finally block can restore it, because the tap writes this static value.
            string language = WelleNia.Localization.Localization.language;
            try
            {
                EngineLoop.Reset();
                var kit = new SceneKit("BaccaratSettings");
                GameImpl game = kit.Add<GameImpl>("Game");
                kit.Fill(kit.Add<Baccarat_SfxController>("Sfx"), game.gameObject);
                kit.Fill(kit.Add<Baccarat_MusicController>("Music"), game.gameObject);
                var view = (Component)kit.Child("Setting").AddComponent(viewType);
                TestKit.Set(view, "bg", kit.Thing("Bg"));
                // Each toggle is made under the view and stored in the view field with the same
                // name, so the names passed in must match those fields.
                Toggle Add(string name)
                {
                    var toggle = kit.Add<Toggle>(name, view.gameObject);
                    TestKit.Set(view, name, toggle);
                    return toggle;
                }
                Add("musicToggle");
                Add("sfxToggle");
                Toggle english = Add("englishToggle"), chinese = Add("chineseToggle");
                kit.Start();
                // One frame after Start lets the view set up its toggles before the starting state
                // is checked.
                EngineLoop.Run(1);
                Assert.True(english.isOn);

                // Sent through the event system's click handler, so the Toggle's own click
                // handling runs; the frame after lets the view react.
                ExecuteEvents.Execute(chinese.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                EngineLoop.Run(1);

                Assert.True(chinese.isOn);
                Assert.False(english.isOn);
                Assert.Equal(1, game.languageCode);
                Assert.Equal("Cn", WelleNia.Localization.Localization.language);
            }
            finally
            {
                WelleNia.Localization.Localization.language = language;
            }
        }
    }
}
