using System.Collections.Generic;
using Integrate;
using Program.Tests.GameServer;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;
using Xunit;

namespace Program.Tests.SlotCore
{
    /// <summary>A classic slot room played against the game-server stand-in on loopback.</summary>
    [Collection("Engine")]
    public class ClassicSpinTests
    {
        /// <summary>The game login's address as the lobby hands it on: a far host, which the setting points at the stand-in.</summary>
        const string GameServiceUrl = "http://203.0.113.20/SlotService/";

        readonly List<JSONNode> replies = new List<JSONNode>();

        ClassicSlotScene OpenRoom(global::GameServer.GameHost host, string player)
        {
            var room = new ClassicSlotScene(GameServiceUrl, host.IssueTicket(player, "slot"));
            Application.logMessageReceived += (text, trace, type) =>
            {
                foreach (string id in new[] { "[SlotSpinConnector] {", "[SlotFreeSpinConnector] {" })
                    if (text.StartsWith(id)) replies.Add(JSON.Parse(text.Substring(id.Length - 1)));
            };
            room.Open();
            Loopback.Pump(() => room.NoFault() && room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
            return room;
        }

        /// <summary>Presses spin and plays the frames until the result is presented and the room waits again.</summary>
        JSONNode SpinOnce(ClassicSlotScene room)
        {
            int before = replies.Count;
            room.Room.DoSpin();
            Loopback.Pump(() => room.NoFault() && replies.Count > before && room.Spin.coResultPresentation != null && !room.Spin.inSpinning && !room.Spin.inChecking, 20000);
            return replies[replies.Count - 1];
        }

        [Fact]
        public void ASpinStopsTheReelsOnTheServersSymbolsPresentsItsLinesAndMovesTheBalance()
        {
            var host = Loopback.Start();
            try
            {
                ClassicSlotScene room = OpenRoom(host, "P401");
                Assert.Equal(10000, AdaptiveGameManager.Instance.loginData.coinBalance);
                Assert.Equal(25, room.Spin.slotdata.totalBet);

                JSONNode reply = SpinOnce(room);
                while (reply["WinningLines"].Count == 0) { room.Spin.coResultPresentation = null; reply = SpinOnce(room); }
                Assert.Empty(room.Exceptions);

                for (int c = 0; c < 5; c++)
                    for (int r = 0; r < 3; r++)
                        Assert.Equal(reply["SpinResult"][c]["Symbols"][r].AsInt, room.Reels[c].GetSlotIconManagerOnRow(r).Icon);
                foreach (JSONNode line in reply["WinningLines"].AsArray)
                {
                    int[] rows = room.Room.LineDefinition()[line["Line"].AsInt];
                    for (int c = 0; c < line["NumberOfSymbol"].AsInt; c++)
                    {
                        SlotIconManager icon = room.Reels[c].GetSlotIconManagerOnRow(rows[c]);
                        Assert.True(icon.isWinningSymbol);
                        Assert.Contains(icon.Icon, new[] { line["Symbol"].AsInt, 1 });
                    }
                }
                Assert.Equal(reply["TotalCoinsWin"].AsLong, room.Spin.slotdata.totalWin);
                Assert.Equal(reply["TotalCoins"].AsDouble, AdaptiveGameManager.Instance.loginData.coinBalance);
                Assert.Equal(host.Accounts.Login("P401").Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
            finally { host.Stop(); }
        }
        static void Press(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        [Fact]
        public void MaxBetTakesTheTopPersonalLineBetAndAnAutoSpinRunsOnByItselfUntilStopped()
        {
            var host = Loopback.Start();
            try
            {
                ClassicSlotScene room = OpenRoom(host, "P402");
                Assert.Equal(new[] { 1, 2, 3, 5, 10 }, room.Room.LineBetValues()); // the player's limit from the login

                Press(room.Play.slotMachineMaxButton);
                Assert.Equal(250, room.Spin.slotdata.totalBet);
                Assert.Equal("250", room.Play.controlPanel.textTotalBet.GetComponent<EasyFontTextMesh>().Text);

                Press(room.Play.slotMachineAutoStartButton);
                Assert.True(room.Play.autoSpinOptions[0].activeSelf);
                Press(room.Play.autoSpinOptions[0]); // 10 spins
                Loopback.Pump(() => room.NoFault() && replies.Count == 3, 20000);
                Assert.Equal(7, room.Spin.AutoSpinCount);
                Assert.True(room.Play.slotMachineAutoStopButton.activeSelf);

                Press(room.Play.slotMachineAutoStopButton);
                Assert.Equal(0, room.Spin.AutoSpinCount);
                Loopback.Pump(() => room.NoFault() && !room.Spin.inSpinning && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeSelf, 20000);
                EngineLoop.Run(600);

                Assert.Equal(3, replies.Count);
                Assert.All(host.Accounts.Login("P402").Rounds, round => Assert.Equal(250, round[0]));
                Assert.Equal(3, host.Accounts.Login("P402").Rounds.Count);
                Assert.Equal(host.Accounts.Login("P402").Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
            finally { host.Stop(); }
        }
    }
}
