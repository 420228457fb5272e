/*
 * Drives the Lucky Angler room through a seeded spin and checks its help pay table, built by hand
 * under a HelpPayTable object. The first Room5400DynamicPayManager holds one DynamicPaySymbolV2
 * paid by line (symbol 7) and one paid by ways (symbol 8). A second manager holds a symbol-8 entry
 * that lights one to five of a kind. The test reads the multiplier texts at two bets, then spins
 * and checks that only the indicator matching the winning line's symbol count lights.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Program.Tests.SlotCore;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.PayTable;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class PayTableTests
    {
        [Fact]
        public void ThePayTableShowsEachSymbolsPayForTheBetAndLightsTheWinningLinesCount()
        {
            Type room201 = typeof(SlotRoom201LuckyAngler);
            // The seed is searched for a base-mode spin with no jackpot and exactly one winning
            // line, of symbol 8, so the ways entries are the only ones that can light.
            int seed = ClassicSpinTests.Seed(room201, spin => (int)spin["CurrentMode"] == 0 && spin["Jackpot"] == null
                && spin["WinningLines"] is JArray won && won.Count == 1 && (int)won[0]["Symbol"] == 8); // one line of symbol 8
            using var room = new RoomScene(room201, seed);
            GameObject help = RoomScene.Child(room.Root.transform, "HelpPayTable"); // the help's pay table: a symbol paid by line, one by ways
            DynamicPaySymbolV2 Symbol(string name, bool isWay, int kinds, params int[] multiplier)
            {
                var symbol = RoomScene.Child(help.transform, name).AddComponent<DynamicPaySymbolV2>();
                symbol.isWay = isWay;
                symbol.multiplier = multiplier;
                symbol.txtCount = RoomScene.Child(symbol.transform, "Count").AddComponent<EasyFontTextMesh>();
                symbol.txtMultiplier = RoomScene.Child(symbol.transform, "Multiplier").AddComponent<EasyFontTextMesh>();
                // For kinds 3 the range is 3..5, giving Indicator3 to Indicator5; for kinds 5 it
                // is 1..5. Index 0 is therefore the smallest count, which the checks at the end
                // rely on.
                symbol.winIndicator = Enumerable.Range(6 - kinds, kinds).Select(n => RoomScene.Child(symbol.transform, "Indicator" + n)).ToArray(); // up to 5 of a kind
                return symbol;
            }
            // Multipliers run from five of a kind down to three, in the order the texts show them.
            DynamicPaySymbolV2 lines = Symbol("Symbol7", false, 3, 500, 100, 25), ways = Symbol("Symbol8", true, 3, 200, 50, 10);
            var payTable = help.AddComponent<Room5400DynamicPayManager>();
            payTable.paySymbolArray = new DynamicPaySymbol[] { lines, ways };
            // Codes pair with paySymbolArray by index: 7 with the line entry, 8 with the ways
            // entry.
            payTable.symbolCodeSequences = new[] { 7, 8 };
            DynamicPaySymbolV2 fiveKinds = Symbol("Symbol8OneToFive", true, 5, 200, 50, 10); // a pay table lighting 1 to 5 of a kind
            var payTable5 = RoomScene.Child(help.transform, "PayTable5").AddComponent<Room5400DynamicPayManager>();
            payTable5.paySymbolArray = new DynamicPaySymbol[] { fiveKinds };
            payTable5.symbolCodeSequences = new[] { 8 };
            room.Open();

            Assert.Equal(25, room.Spin.slotdata.totalBet); // the login's bet
            // A total bet of 25 over 25 lines is a line bet of 1, so the multipliers 500, 100 and
            // 25 show unchanged.
            Assert.Equal("500\n100\n25", lines.txtMultiplier.Text); // per line: bet / 25 lines

            SM_BetManager.Instance.slotMachineAddBetButton.GetComponent<tk2dUIItem>().SimulateClick(); // the player raises the line bet
            Assert.Equal(50, room.Spin.slotdata.totalBet);
            Assert.Equal("1,000\n200\n50", lines.txtMultiplier.Text);
            // 50 / 100 is 0.5, so 200, 50 and 10 become 100, 25 and 5.
            Assert.Equal("100\n25\n5", ways.txtMultiplier.Text); // ways: bet / 100
            Assert.Equal("5\n4\n3", lines.txtCount.Text);

            room.Play.slotMachineStartButton.GetComponent<tk2dUIItem>().SimulateClick(); // the spin's one line of symbol 8 shows
            TestKit.Pump(() => room.NoFault() && ways.winIndicator.Any(i => i.activeSelf), 20000);
            int count = room.Replies[0]["WinningLines"][0]["NumberOfSymbol"].AsInt;
            // The indicators map to counts 3, 4 and 5, and only the one equal to the server's
            // NumberOfSymbol is on.
            Assert.Equal(Enumerable.Range(3, 3).Select(n => n == count), ways.winIndicator.Select(i => i.activeSelf));
            Assert.DoesNotContain(lines.winIndicator, i => i.activeSelf);
            // The five-kind entry maps its indicators to 1..5 and still lights only the matching
            // count.
            Assert.Equal(Enumerable.Range(1, 5).Select(n => n == count), fiveKinds.winIndicator.Select(i => i.activeSelf));
        }
    }
}
