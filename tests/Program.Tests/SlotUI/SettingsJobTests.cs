/*
 * Runs the settings job against a loopback game host. The game manager is given music on, sound
 * effects off and Chinese, and the audio handler gets one looping ambience clip, all before the
 * scene logs in. After a frame, the test checks that the panel's toggles and drop-down show those
 * values and that the ambience plays muted. It then flips the sound toggle and the language
 * drop-down and checks that the volumes and locale follow. The host is stopped and the locale
 * reset whatever the outcome.
 */
using System.Linq;
using BriveMex.Language;
using Program.Tests.GameServer;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using Xunit;
using static ValbeTia.SlotMachine.UnityUI.Audio.SlotMachineAudioController.AudioEntityHandler;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 5 from the controller's start: the host's volumes and language shown on the settings panel, its toggles and drop-down applied.</summary>
    [Collection("Engine")]
    public class SettingsJobTests
    {
        [Fact]
        public void TheHostsSettingsShowOnThePanelWhoseSoundToggleAndLanguageDropDownApplyThem()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                scene.GameManager.SetMusicVolume(1); // the player's settings the host keeps: music on, sound effects off, Chinese
                scene.GameManager.SetSfxVolume(0);
                LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.CN);
                // the slot's ambience, a sound effect that loops from the end of loading
                var audio = scene.Controller.GetAudioHandler.AudioController;
                // The private entity handler is fetched by field name so that its tables are
                // replaced before Host starts the controller.
                var sounds = TestKit.Get<SlotMachineAudioController.AudioEntityHandler>(audio, "entityHandler");
                sounds.entityPropertieses = new[] { new EntityProperties { entity = AudioEntity.Ambience, loop = true } };
                // A one-second mono clip: 44100 samples at 44100 Hz.
                sounds.clipReferences = new[] { new EntityClipReference { entity = AudioEntity.Ambience, clipReferences = new[] { new EntityClipReference.ClipReference("Normal", AudioClip.Create("Ambience", 44100, 1, 44100, false)) } } };
                scene.Host(host, "P723");
                // One frame after loading completes, before the panel and audio source are read.
                EngineLoop.Run(1);

                Assert.True(scene.Music.isOn);
                Assert.False(scene.Sound.isOn);
                Assert.Equal(new[] { "English", "Chinese" }, scene.Language.options.Select(o => o.text));
                Assert.Equal("Chinese", scene.Language.options[scene.Language.value].text);
                var ambience = audio.GetComponent<AudioSource>();
                Assert.True(ambience.isPlaying);
                Assert.Equal(0f, ambience.volume); // the sound effects off

                scene.Sound.isOn = true;
                // A frame passes before the new volume is read from the audio source.
                EngineLoop.Run(1);
                Assert.Equal(1f, ambience.volume);
                Assert.Equal(1f, scene.GameManager.GetSfxVolume());
                Assert.True(scene.GameManager.Sound.HasSfx);
                Assert.Equal(1f, scene.GameManager.GetMusicVolume());

                // No frame is run here, so the locale must change as soon as the value changes.
                scene.Language.value = 0;
                Assert.Equal(LocaleType.EN, LocalizationManager.Instance.CurrentLocale);
                Assert.Equal((int)LocaleType.EN, scene.GameManager.GetLanguageCode());
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally
            {
                host.Stop();
                LocalizationManager.Instance.UpdateLocaleWithLocaleType(LocaleType.EN); // the engine is shared by the tests
            }
        }
    }
}
