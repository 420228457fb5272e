using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine;
using Xunit;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.SlotCore
{
    /// <summary>Rooms played through their own spin, reel and line managers on the game-server stand-in's results.</summary>
    [Collection("Engine")]
    public class RoomSpinTests
    {
        /// <summary>Room 303 (SlotMachineEgghead, 3 rows, 25 lines), its big win CustomBigWinRoom303 showing the multipliers; the stand-in's free spins win twice.</summary>
        [Theory]
        [InlineData(false)] // 8 × the bet of 25 and more, but under it before the multiplier: no big win
        [InlineData(true)]  // 8 × the bet before the multiplier: the big win
        public void AFreeSpinsMultiplierIsTakenOutOfTheWinBeforeTheBigWinRule(bool bigWin)
        {
            long bet = 0;
            // The first lambda picks the paid spin, which must have a positive bet and add free
            // spins, and stores its bet; the second lambda reads that bet, so the first has to run
            // first.
            int seed = Scene.SeedWhere("303", 25, spin => (bet = (long)spin["TotalBet"]) > 0 && (int)spin["AddFreeSpins"] > 0, call =>
            {
                long win = (long)call("FreeSpin")["TotalCoinsWin"]; // the first free spin, × 2
                // With a bet of 25, a big win needs a win of at least 400, since 400 / 2 = 200 = 8
                // × 25. Without one, the win lies from 200 to 399.
                return win >= 8 * bet && win / 2 >= 8 * bet == bigWin;
            });
            using (var room = new RoomScene(typeof(SlotRoom303PhantomCash), seed))
            {
                room.Open();
                Press(room.Play.slotMachineStartButton);
                Loopback(room, () => room.Spin.enterFreeSpinMode);
                EngineLoop.Run(120);
                Press(PopUpManagerV1.GetInstance().popUpFreeSpinButton);
                var bar = SM_FreeSpinControllerManager.Instance;
                Loopback(room, () => bar.transform.position.y == 0f);
                Press(bar.freeSpinPressButton);
                // Reply 0 is the paid spin, so reply 1 is the first free spin.
                Loopback(room, () => room.Replies.Count == 2);
                Assert.Equal(2, room.Replies[1]["Multiplier"].AsInt);
                // Either a third reply or the big win ends the wait, so the case without a big win
                // does not hang.
                Loopback(room, () => room.Spin.inBigWin || room.Replies.Count == 3); // the big win, else the next free spin
                Assert.Equal(bigWin, room.Spin.inBigWin);
            }
        }

        static void Press(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        static void Loopback(RoomScene room, System.Func<bool> condition) =>
            TestKit.Pump(() => room.NoFault() && condition(), 20000);
    }
}
