/*
 * Feeds SimpleJSON-parsed spin replies to SlotSpinStartData.Init and checks the fields it fills
 * from a status, the player's name and credit, then the round or -1.
 */
using Fenrivia.Slot;
using SimpleJSON;
using Xunit;

namespace Program.Tests.Plugins
{
    public class SlotSpinStartDataTests
    {
        [Fact]
        public void ReadsTheFirstRoundOfASpinReply()
        {
            // As the asserts map it: the round header gives roundId 1, freeSpinMultiplier 2,
            // lineNum 25, betValue 4, curTotalWin 300.5 and restoreData1 7. Next come symbols per
            // reel with reel positions, then win entries of line, symbol, count and win, closed by
            // [0].
            const string reply = "[0, [\"Alice\", 1500.5]," +
                " [[1, 0, 2, -1, 25, 4, 300.5, 100, 0, 1, [7]]," +
                "  [[[\"A\", \"B\", \"C\"], [\"D\", \"E\", \"F\"]], [3, 12]]," +
                "  [[5, \"A\", 3, 40.5], [9, \"D\", 4, 60], [0]]]]";
            var data = new SlotSpinStartData();

            data.Init(JSON.Parse(reply));

            Assert.Equal("Alice", data.playerData.playerName);
            Assert.Equal(1500.5, data.playerData.playerCredit);
            Assert.Equal(1, data.roundId);
            Assert.Equal(4, data.betValue);
            Assert.Equal(25, data.lineNum);
            Assert.Equal(2, data.freeSpinMultiplier);
            Assert.Equal(300.5, data.curTotalWin);
            Assert.Equal(7, data.restoreData1);
            Assert.Equal(new[] { "A", "B", "C" }, data.symbolsList[0]);
            Assert.Equal(new[] { "D", "E", "F" }, data.symbolsList[1]);
            Assert.Equal(new[] { 3, 12 }, data.reelPosList);
            Assert.Equal(new[] { 5, 9 }, data.tempWinLineList);
            Assert.Equal(new[] { "A", "D" }, data.tempSymbolWinList);
            // 100.5 is 40.5 plus 60 from the two win entries; the closing [0] adds no line.
            Assert.Equal(100.5, data.totalWin);
        }

        [Fact]
        public void AReplyWithoutARoundLeavesTheSpinEmpty()
        {
            var data = new SlotSpinStartData();

            // With -1 in place of the round array, roundId is -1, the symbol list stays empty and
            // totalWin stays 0.
            data.Init(JSON.Parse("[0, [\"Bob\", 20], -1]"));

            Assert.Equal(-1, data.roundId);
            Assert.Equal("Bob", data.playerData.playerName);
            Assert.Empty(data.symbolsList);
            Assert.Equal(0.0, data.totalWin);
        }
    }
}
