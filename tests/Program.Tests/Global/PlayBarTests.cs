/*
 * Drives the classic play bar's bet and setting buttons in room 2400 through simulated 2D Toolkit
 * clicks and checks what each click changes. The bet test follows SlotData's line bet through its
 * steps, its stops at both ends and a click made while the reels spin, and it counts the total-bet
 * events. The settings test checks that each toggle moves the mixer's music or effects volume
 * between 0 and -80, and that a second click moves it back.
 */
using System.Collections.Generic;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using Program.Tests.SlotCore;
using Xunit;

namespace Program.Tests.Global
{
    /// <summary>The classic play bar: the line bet buttons (SM_BetManager) and the settings panel (SM_SettingManager).</summary>
    [Collection("Engine")]
    public class PlayBarTests
    {
        /// <summary>Room 2400 (SlotRoom2400Leopard on SlotMachineP025) opened on the stand-in, music and sound on as at a first start.</summary>
        static RoomScene Room(out SM_BetManager bet)
        {
            // Saved preferences persist between tests, so clearing them makes the room open with
            // music and sound on; the settings test's starting mixer values of 0 rely on this.
            PlayerPrefs.DeleteAll();
            var room = new RoomScene(typeof(SlotRoom2400Leopard));
            room.Open();
            bet = SM_BetManager.Instance;
            return room;
        }

        static void Click(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        [Fact]
        public void TheBetButtonsStepTheLineBetThroughTheRoomsBetsAndTheTotalBetFollows()
        {
            using var room = Room(out SM_BetManager bet);
            var totals = new List<double>();
            // OnTotalBetChange is static, so the handler is removed in finally; otherwise the list
            // would keep collecting events during later tests.
            SlotMachineEvent.OnTotalBetChange += totals.Add;
            try
            {
                SlotData data = room.Spin.slotdata;
                Assert.Equal(1, data.lineBet); // the login's line bet, the first of the player's

                Click(bet.slotMachineAddBetButton);
                Assert.Equal(2, data.lineBet);
                Assert.Equal("2", bet.textBet.GetComponent<EasyFontTextMesh>().Text);
                // Each change fires one event carrying line bet × lines × bet value, here 2 ×
                // totalLines × betValue.
                Assert.Equal(new double[] { 2 * data.totalLines * data.betValue }, totals);

                Click(bet.slotMachineRemoveBetButton);
                Click(bet.slotMachineRemoveBetButton); // the room's SM_BetManagerV2 stops at the first
                Assert.Equal(1, data.lineBet);
                // Five adds from 1 end at 10, the top, however many of the five clicks the steps
                // actually use.
                for (int step = 0; step < 5; step++) Click(bet.slotMachineAddBetButton); // and at the top
                Assert.Equal(10, data.lineBet); // the top of the player's line bets (the login's PLB)
                Click(bet.slotMachineRemoveBetButton);
                // One step down from the top lands on 5, the line bet just below 10.
                Assert.Equal(5, data.lineBet);

                TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy);
                Click(room.Play.slotMachineStartButton); // no change while the reels spin
                TestKit.Pump(() => room.NoFault() && room.Spin.inSpinning);
                Click(bet.slotMachineAddBetButton);
                Assert.Equal(5, data.lineBet);
                // The total number of bet events is fixed at seven, so any extra event from the
                // spin or from the click during it fails the test.
                Assert.Equal(7, totals.Count);
                Assert.True(room.NoFault());
            }
            finally { SlotMachineEvent.OnTotalBetChange -= totals.Add; }
        }

        [Fact]
        public void TheSettingPanelsMusicAndSoundTogglesReachTheAudioManagersMixer()
        {
            using var room = Room(out _);
            var setting = SM_SettingManager.Instance;
            // These are exposed mixer parameters: 0 is full volume and -80 is muted. GetFloat
            // returns false for a missing parameter, which also fails the check.
            Assert.True(room.Mixer.GetFloat("volumeBGM", out float bgm) && bgm == 0);
            Click(setting.toggleMusicObject);
            Assert.True(room.Mixer.GetFloat("volumeBGM", out bgm) && bgm == -80);
            // The music toggle reaches the game manager's sound settings as well as the mixer.
            Assert.False(Shell.Stucture.Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic);
            Assert.True(room.Mixer.GetFloat("volumeSfx", out float sfx) && sfx == 0);

            Click(setting.toggleSoundEffectObject);
            Assert.True(room.Mixer.GetFloat("volumeSfx", out sfx) && sfx == -80);
            Click(setting.toggleMusicObject);
            Click(setting.toggleSoundEffectObject);
            Assert.True(room.Mixer.GetFloat("volumeBGM", out bgm) && bgm == 0);
            Assert.True(room.Mixer.GetFloat("volumeSfx", out sfx) && sfx == 0);
            Assert.True(room.NoFault());
        }
    }
}
