using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using Xunit;

namespace Program.Tests.SlotGames
{
    /// <summary>The jackpot games' board (JackpotHandler): the picks make the server's jackpot, on the last pick needed, and no other.</summary>
    [Collection("Engine")]
    public class JackpotDealTests
    {
        [Theory]
        [InlineData(0, 12, 1)] // pick one: the first pick is the jackpot
        [InlineData(3, 12, 1)]
        [InlineData(1, 9, 3)]  // flip three: the third of its kind wins
        [InlineData(2, 12, 3)]
        public void ThePicksReachTheServersJackpotOnTheLastPickNeeded(int jackpot, int size, int clicks)
        {
            // Fifty fixed seeds vary the deal while keeping each run repeatable.
            for (int seed = 0; seed < 50; seed++)
            {
                Random.InitState(seed);
                var handler = new JackpotHandler();
                handler.GenerateGame(jackpot, size, clicks);
                // Picks needed can never be fewer than clicks or more than the board size.
                Assert.InRange(handler.totalClickNeeded, clicks, size);
                var counts = new Dictionary<int, int>();
                for (int pick = 1; pick <= handler.totalClickNeeded; pick++)
                {
                    // The game must not be won before the last needed pick.
                    Assert.False(handler.isWin());
                    int type = handler.PickOneFromTheGame();
                    counts[type] = counts.GetValueOrDefault(type) + 1;
                }
                Assert.True(handler.isWin());
                Assert.Equal(clicks, counts[jackpot]);
                foreach (var other in counts)
                    if (other.Key != jackpot) Assert.True(other.Value < clicks, "type " + other.Key + " also made the jackpot");
                // Picking past the needed count uncovers the rest of the board.
                for (int rest = handler.totalClickNeeded; rest < size; rest++)
                    Assert.NotEqual(jackpot, handler.PickOneFromTheGame()); // the places left unpicked show the other types
            }
        }
    }
}
