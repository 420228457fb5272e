using System.Collections.Generic;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using Xunit;

namespace Program.Tests.Global
{
    /// <summary>The classic play bar: the line bet buttons (SM_BetManager) and the settings panel (SM_SettingManager).</summary>
    [Collection("Engine")]
    public class PlayBarTests
    {
        static ClassicSlotScene Room(out SM_BetManager bet)
        {
            PlayerPrefs.DeleteAll(); // music and sound on, as a first start
            var scene = new ClassicSlotScene("2400").Room<ReelSpinManager, SlotMachineP025>();
            bet = scene.Add<SM_BetManager>("BetPanel");
            scene.Start();
            return scene;
        }

        static void Click(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        [Fact]
        public void TheBetButtonsStepTheLineBetThroughTheRoomsBetsAndTheTotalBetFollows()
        {
            using var scene = Room(out SM_BetManager bet);
            var totals = new List<double>();
            SlotMachineEvent.OnTotalBetChange += totals.Add;
            try
            {
                SlotData data = scene.Spin.slotdata;
                Assert.Equal(1, data.lineBet); // the login's line bet, the first of the player's

                Click(bet.slotMachineAddBetButton);
                Assert.Equal(2, data.lineBet);
                Assert.Equal("2", bet.textBet.GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal(new double[] { 2 * data.totalLines * data.betValue }, totals);

                Click(bet.slotMachineRemoveBetButton);
                Click(bet.slotMachineRemoveBetButton); // below the first: the room's top bet
                Assert.Equal(10, data.lineBet); // the top of the player's line bets (the login's PLB)
                Click(bet.slotMachineAddBetButton); // above the top: the first again
                Assert.Equal(1, data.lineBet);

                scene.Spin.inSpinning = true; // no change while the reels spin
                Click(bet.slotMachineAddBetButton);
                Assert.Equal(1, data.lineBet);
                Assert.Equal(4, totals.Count);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { SlotMachineEvent.OnTotalBetChange -= totals.Add; }
        }

        [Fact]
        public void TheMusicAndSoundTogglesMuteAndUnmuteTheRoomsAudio()
        {
            using var scene = Room(out _);
            var setting = Object.FindObjectOfType<SM_SettingManager>();
            var audio = Object.FindObjectOfType<GameAudioManager>();
            Assert.False(audio.baseAudio.asBGM.mute);

            Click(setting.toggleMusicObject);
            Assert.True(audio.baseAudio.asBGM.mute);
            Assert.False(audio.baseAudio.asSfx.mute);
            Assert.False(Shell.Stucture.Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic);

            Click(setting.toggleSoundEffectObject);
            Assert.True(audio.baseAudio.asSfx.mute);
            audio.baseAudio.mixerGroupSfx_Win.audioMixer.GetFloat("sfxSendWinLevel", out float win);
            Assert.Equal(-80, win);

            Click(setting.toggleMusicObject);
            Click(setting.toggleSoundEffectObject);
            Assert.False(audio.baseAudio.asBGM.mute);
            Assert.False(audio.baseAudio.asSfx.mute);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
