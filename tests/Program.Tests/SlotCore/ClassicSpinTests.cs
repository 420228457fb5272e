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
    }
}
