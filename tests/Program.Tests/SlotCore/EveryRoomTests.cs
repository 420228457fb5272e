using System;
using System.Collections.Generic;
using System.Linq;
using Integrate;
using SimpleJSON;
using ValbeTia.SlotMachine;
using Xunit;

namespace Program.Tests.SlotCore
{
    /// <summary>Every classic room, started from its root and spun from its play bar against the game-server stand-in.</summary>
    [Collection("Engine")]
    public class EveryRoomTests
    {
        /// <summary>Every concrete room root (a SlotMachineCore that no other derives from).</summary>
        public static IEnumerable<object[]> Rooms()
        {
            Type[] roots = typeof(SlotMachineCore).Assembly.GetTypes().Where(t => typeof(SlotMachineCore).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            // Only leaves count: a type that another candidate derives from directly is a base
            // shared by rooms, not a room. The names are sorted, so the cases come out in a fixed
            // order.
            return roots.Where(t => !roots.Any(u => u.BaseType == t)).OrderBy(t => t.Name).Select(t => new object[] { t.Name });
        }

        [Theory]
        [MemberData(nameof(Rooms))]
        public void TheRoomStartsAndSpinsThreeTimesOnTheServersResults(string root)
        {
            // Single throws if two types share the name, so room class names must be unique in the
            // assembly.
            Type type = typeof(SlotMachineCore).Assembly.GetTypes().Single(t => t.Name == root);
            using (var room = new RoomScene(type))
            {
                room.Open();
                SM_BetManager.Instance.slotMachineAddBetButton.GetComponent<tk2dUIItem>().SimulateClick(); // the bet panel's +: the player's next line bet
                // One click on + moves the line bet from the first value to the second.
                Assert.Equal(room.Room.LineBetValues()[1], room.Spin.slotdata.lineBet);
                int won = 0;
                for (int spin = 0; spin < 3; spin++)
                {
                    int before = room.Replies.Count;
                    // Read before the spin, so the wait below can tell an animation this spin
                    // starts from the one before.
                    object shown = TestKit.Get<object>(room.Lines, "coWinLinesAnimation");
                    TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
                    room.Play.slotMachineStartButton.GetComponent<tk2dUIItem>().SimulateClick();
                    // A spin is done once a new reply is logged, spinning and checking are over
                    // and the start button is back. On a timeout NoFault runs first, so a script
                    // exception is reported rather than the timeout; then the state and the last
                    // 40 log lines go into the failure.
                    try { TestKit.Pump(() => room.NoFault() && room.Replies.Count > before && !room.Spin.inSpinning && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeInHierarchy, 20000); }
                    catch (Xunit.Sdk.XunitException) { room.NoFault(); Assert.Fail($"spin {spin}: replies {room.Replies.Count - before} spinning {room.Spin.inSpinning} checking {room.Spin.inChecking} start {room.Play.slotMachineStartButton.activeSelf} mode {room.Spin.currentMode}\n" + string.Join("\n", room.Log.Skip(room.Log.Count - 40))); }
                    // The newest reply is this spin's.
                    JSONNode reply = room.Replies[room.Replies.Count - 1];
                    Assert.Equal(room.Spin.slotdata.totalBet, reply["TotalBet"].AsLong); // played at the panel's bet
                    Assert.Equal(reply["TotalCoinsWin"].AsLong, room.Spin.slotdata.totalWin);
                    Assert.Equal(reply["TotalCoins"].AsDouble, AdaptiveGameManager.Instance.loginData.coinBalance);
                    // The wild is added because a cell marked winning may hold the wild standing
                    // in for a paid symbol.
                    int[] paid = new[] { reply["WinningLines"], reply["WinningSymbols"] }.SelectMany(wins => Enumerable.Range(0, wins.Count).Select(w => wins[w]["Symbol"].AsInt)).Append(global::GameServer.RoomShape.Of(int.Parse(room.GameId)).Wild).ToArray(); // the paid symbols, and the room's wild
                    foreach (SlotIconManager cell in room.Reels.SelectMany(reel => reel.slotReels).Select(icon => icon.GetComponent<SlotIconManager>()).Where(icon => icon.isWinningSymbol))
                        Assert.True(paid.Contains(cell.Icon), $"spin {spin}: the cell {cell.name} of {cell.transform.parent.name} marked winning holds {cell.Icon}, paid {string.Join(", ", paid)}");
                    won += reply["TotalCoinsWin"].AsLong > 0 ? 1 : 0;
                    float end = UnityEngine.Time.time + 4; // its line-by-line win animation, once the spin manager starts it (within 4 s), shows each winning line once: its pass ends on hasPlayFeaturedIcon, the spin manager then checks its next move
                    // Same coroutine as before means no animation started, so it waits the 4 s
                    // out. A new one is waited on until its pass ends and the check is over, so
                    // the next click does not land inside it.
                    if (reply["WinningLines"].Count > 0)
                        TestKit.Pump(() => room.NoFault() && (TestKit.Get<object>(room.Lines, "coWinLinesAnimation") == shown ? UnityEngine.Time.time > end : TestKit.Get<bool>(room.Lines, "hasPlayFeaturedIcon") && !room.Spin.inChecking), 20000);
                }
                // PlainSeed only picks a seed with a winning spin among the spins it plays.
                Assert.True(won > 0); // the seed's spins win
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }
    }
}
