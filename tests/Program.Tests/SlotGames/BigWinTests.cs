using System;
using Integrate;
using Program.Tests.SlotCore;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.CustomBigWin;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class BigWinTests
    {
        static void Press(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        /// <summary>The room's big win (room 2400's CustomBigWinRoom2400 on its bigWinContent, room 3500's under its root) after a spin whose win is that many times the total bet or more (its seed).</summary>
        [Theory]
        [InlineData(typeof(SlotRoom2400Leopard), 0, 0f)]     // under 8 × the total bet: no big win
        [InlineData(typeof(SlotRoom2400Leopard), 8, 12.2f)]  // 8 × to 20 ×: the big win counts for 12 s and closes by itself
        [InlineData(typeof(SlotRoom2400Leopard), 20, 24.2f)] // over 20 ×: a mega win, 24 s; collect shows the whole win at once
        [InlineData(typeof(SlotRoom3500Mulan), 8, 12.2f)]    // room 3500's CustomBigWinRoom3500, which its root finds in its children
        public void TheBigWinCountsUpToTheWinAndCloses(Type roomType, int times, float countSeconds)
        {
            using var room = new RoomScene(roomType, ClassicSpinTests.Seed(roomType, spin =>
            {
                long won = (long)spin["TotalCoinsWin"], bet = (long)spin["TotalBet"];
                // The win is sorted into a band of 20, 8 or 0 that must equal times. With a bet of
                // 100, a win of 1500 gives 8 and 2001 gives 20. Base mode and no jackpot leave
                // only the big win rule at work.
                return (int)spin["CurrentMode"] == 0 && spin["Jackpot"] == null && won > 0 && (won > 20 * bet ? 20 : won >= 8 * bet ? 8 : 0) == times;
            }));
            room.Open();
            var bigWin = (MonoBehaviour)room.Root.GetComponentInChildren<ICustomBigWin>(true); // the room's big win (room 2400's, on its bigWinContent)
            GameObject content = TestKit.Get<GameObject>(bigWin, "bigWinContent");
            tk2dTextMesh amount = TestKit.Get<GameObject>(bigWin, "textBigWinAmount").GetComponent<tk2dTextMesh>();

            TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
            Press(room.Play.slotMachineStartButton);
            // This also ends when the slot is idle again without the big win showing, so the times
            // == 0 case returns instead of timing out.
            TestKit.Pump(() => room.NoFault() && room.Replies.Count == 1 && (content.activeSelf || !room.Spin.inSpinning && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeInHierarchy), 20000);
            long win = room.Replies[0]["TotalCoinsWin"].AsLong;
            Assert.Equal(times > 0, room.Spin.inBigWin);
            if (times == 0)
            {
                EngineLoop.Run(300);
                Assert.False(content.activeSelf);
                return;
            }

            // At 60 frames a second this runs half the count: 12.2 s gives 366 frames, so the
            // amount shown must be between a quarter and three quarters of the win.
            EngineLoop.Run((int)(60 * countSeconds / 2));
            // The thousands separators are removed before parsing.
            Assert.InRange(long.Parse(amount.text.Replace(",", "")), win / 4, win * 3 / 4);
            Assert.True(room.Spin.inChecking); // the slot waits
            if (times == 20) Press(TestKit.Get<GameObject>(bigWin, "bigWinContinueBtn"));
            else EngineLoop.Run((int)(60 * countSeconds / 2) + 6);
            Assert.Equal(win.ToString("###,###,###,##0"), amount.text);

            TestKit.Pump(() => room.NoFault() && !content.activeSelf && !room.Spin.inBigWin, 20000);
            TestKit.Pump(() => room.NoFault() && !room.Spin.inChecking, 20000);
            // Once everything closes, the client's balance must equal the server account's
            // balance.
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
        }
    }
}
