using System.Linq;
using Program.Tests.Global;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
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
            using var scene = new ClassicSlotScene("5400").Room<ReelSpinManager, SlotMachineP025>(); // 50 lines
            GameObject help = ClassicSlotScene.Child("HelpPayTable", scene.Root);
            DynamicPaySymbolV2 Symbol(string name, bool isWay, params int[] multiplier)
            {
                var symbol = scene.Add<DynamicPaySymbolV2>(name, help);
                symbol.isWay = isWay;
                symbol.multiplier = multiplier;
                symbol.winIndicator = symbol.count.Select(n => ClassicSlotScene.Child("Indicator" + n, symbol.gameObject)).ToArray();
                return symbol;
            }
            DynamicPaySymbolV2 lines = Symbol("Symbol7", false, 500, 100, 25), ways = Symbol("Symbol8", true, 200, 50, 10);
            var payTable = help.AddComponent<Room5400DynamicPayManager>();
            payTable.paySymbolArray = new DynamicPaySymbol[] { lines, ways };
            payTable.symbolCodeSequences = new[] { 7, 8 };
            scene.Start();

            int bet = scene.Spin.slotdata.totalBet; // the login's bet
            Assert.Equal(string.Join("\n", new[] { 500, 100, 25 }.Select(m => (bet / 50.0 * m).ToString("###,###,##0"))), lines.txtMultiplier.Text);

            SlotMachineEvent.DoUpdateTotalBet(1000); // the player changes the bet
            Assert.Equal("10,000\n2,000\n500", lines.txtMultiplier.Text); // per line: bet / 50 lines
            Assert.Equal("2,000\n500\n100", ways.txtMultiplier.Text); // ways: bet / 100
            Assert.Equal("5\n4\n3", lines.txtCount.Text);

            SlotMachineEvent.DoUpdateWinLinePayTableIndicator(new WinningLine(3, 4, 40, 8), 8); // four of symbol 8 on a line
            Assert.Equal(new[] { false, true, false }, ways.winIndicator.Select(i => i.activeSelf));
            Assert.DoesNotContain(lines.winIndicator, i => i.activeSelf);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
