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
        private static T Node<T>(GameObject panel, string name, out GameObject go) where T : SettingPanelNode
        {
            go = new GameObject(name);
            go.transform.SetParent(panel.transform);
            return go.AddComponent<T>();
        }

        [Fact]
        public void PanelTogglesSetTheVolumesAndTheDropDownTheLanguage()
        {
            var scene = new SlotMachineScene(withController: false);
            // what AdaptiveGameManager.Init hands the game (its pop-up prefab is art that is not here)
            LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN);
            typeof(Integrate.AdaptiveGameManager).GetProperty("mLocalizationManagerHandler").SetValue(null, LocalizationManager.Instance);
            var panelObject = new GameObject("SettingCanvas");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<SettingPanelControl>();
            SlotMachineScene.Fill(panel, panelObject.transform);
            SlotMachineScene.Set(panel, "exitMask", new GameObject("ExitMask").AddComponent<Button>());

            var bgm = Node<ToggleNode>(panelObject, "BGM", out var bgmObject);
            var bgmToggle = bgmObject.AddComponent<Toggle>();
            bgmToggle.isOn = false;
            SlotMachineScene.Set(bgm, "toggleComponent", bgmToggle);
            var sfx = Node<ToggleNode>(panelObject, "SFX", out var sfxObject);
            var sfxToggle = sfxObject.AddComponent<Toggle>();
            sfxToggle.isOn = false;
            SlotMachineScene.Set(sfx, "toggleComponent", sfxToggle);
            var language = Node<StringDropDownNode>(panelObject, "Language", out var languageObject);
            var dropDown = languageObject.AddComponent<Dropdown>();
            SlotMachineScene.Set(language, "dropDown", dropDown);
            SlotMachineScene.Set(language, "stringReferences", new List<StringDropDownNode.StringReference>
            {
                new StringDropDownNode.StringReference { id = 0, stringKey = "English" },
                new StringDropDownNode.StringReference { id = 1, stringKey = "Chinese" }
            });
            var nodeHandler = SlotMachineScene.Get<SettingPanelControl.NodeHandler>(panel, "nodeHandler");
            SlotMachineScene.Set(nodeHandler, "referencePropertieses", new[]
            {
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.ToggleBGM, nodeControl = bgm },
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.ToggleSFX, nodeControl = sfx },
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.SelectLanguage, nodeControl = language }
            });
            panelObject.SetActive(true);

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
