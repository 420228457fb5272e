using System.Collections.Generic;
using BriveMex.Language;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Setting;
using Xunit;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class SettingHandlerTests
    {
        [Fact]
        public void PanelTogglesSetTheVolumesAndTheDropDownTheLanguage()
        {
            var scene = new SlotMachineScene(withController: false);
            // what AdaptiveGameManager.Init hands the game (its pop-up prefab is art that is not here)
            LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
            typeof(Integrate.AdaptiveGameManager).GetProperty("mLocalizationManagerHandler").SetValue(null, LocalizationManager.Instance);
            var panel = SlotMachineScene.SettingPanel(out Toggle bgmToggle, out Toggle sfxToggle, out Dropdown dropDown);

            var settings = new SlotMachineController.SettingHandler();
            settings.AuthorizeEventDispatcher((id, parameters) => { }, null);
            var music = new List<float>();
            var soundEffects = new List<float>();
            settings.SetCallbacks(music.Add, soundEffects.Add, on => { });
            settings.Setup(panel, new[] { LocaleType.EN, LocaleType.CN }, 1, 1, false, 0);

            bgmToggle.isOn = false;
            sfxToggle.isOn = false;
            sfxToggle.isOn = true;
            dropDown.value = 1;

            Assert.Equal(new[] { 0f }, music);
            Assert.Equal(new[] { 0f, 1f }, soundEffects);
            Assert.Equal(0f, scene.GameManager.GetMusicVolume());
            Assert.Equal(1f, scene.GameManager.GetSfxVolume());
            Assert.Equal(LocaleType.CN, LocalizationManager.Instance.CurrentLocale);
            LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
