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
            TestKit.Pump(() => room.NoFault() && room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
            return room;
        }

        /// <summary>Presses spin and plays the frames until the result is presented and the room waits again.</summary>
        JSONNode SpinOnce(ClassicSlotScene room)
        {
            int before = replies.Count;
            room.Spin.coResultPresentation = null;
            room.Room.DoSpin();
            TestKit.Pump(() => room.NoFault() && replies.Count > before && room.Spin.coResultPresentation != null && !room.Spin.inSpinning && !room.Spin.inChecking, 20000);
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
                while (reply["WinningLines"].Count == 0) reply = SpinOnce(room);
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
                TestKit.Pump(() => room.NoFault() && replies.Count == 3, 20000);
                Assert.Equal(7, room.Spin.AutoSpinCount);
                Assert.True(room.Play.slotMachineAutoStopButton.activeSelf);

                Press(room.Play.slotMachineAutoStopButton);
                Assert.Equal(0, room.Spin.AutoSpinCount);
                TestKit.Pump(() => room.NoFault() && !room.Spin.inSpinning && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeSelf, 20000);
                EngineLoop.Run(600);

                Assert.Equal(3, replies.Count);
                Assert.All(host.Accounts.Login("P402").Rounds, round => Assert.Equal(250, round[0]));
                Assert.Equal(3, host.Accounts.Login("P402").Rounds.Count);
                Assert.Equal(host.Accounts.Login("P402").Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
            finally { host.Stop(); }
        }
        /// <summary>
        /// The slot service's replies written in its format, served to the connectors from files (file:// URLs), for the
        /// outcomes that the stand-in draws at random and cannot be made to give (its free spins retrigger without end).
        /// </summary>
        internal sealed class RecordedSlotService : System.IDisposable
        {
            public readonly string Url;
            readonly string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "slotcore-" + System.Guid.NewGuid().ToString("N"));
            readonly string serverUrl = DrataVik.StarterPack.Net.BaseConnector.ServerUrl;

            public RecordedSlotService()
            {
                System.IO.Directory.CreateDirectory(dir);
                Url = new System.Uri(dir + "/").AbsoluteUri;
                DrataVik.StarterPack.Net.BaseConnector.ServerUrl = null; // the files' URLs as they are
                Login(0, 0, 0);
            }

            /// <summary>The login's reply: the balance, bet limits and the mode the player left (free spins done of their total).</summary>
            public void Login(int mode, int freeSpins, int totalFreeSpins)
            {
                Write("Login", Reply(10000, mode, freeSpins, totalFreeSpins) + ",\"ProtocolVersion\":\"1.0\",\"Username\":\"P\",\"BetValue\":1,\"LineBet\":1,\"TotalLines\":25,\"Currency\":\"MYR\",\"ExchangeRate\":1,\"PLB\":\"1,2,3,5,10\",\"PBV\":\"1,2,5,10\",\"SLBMax\":10,\"SBVMax\":10}");
            }

            public static string Reply(double coins, int mode, int freeSpins, int totalFreeSpins) =>
                "{\"Status\":200,\"SessionId\":\"S1\",\"TotalCoins\":" + coins + ",\"CurrentMode\":" + mode + ",\"CurrentFreeSpins\":" + freeSpins +
                ",\"TotalFreeSpins\":" + totalFreeSpins + ",\"BonusAmount\":0,\"ReSpin\":0,\"Multiplier\":1";

            /// <summary>A spin's reply: the symbols reel by reel, the winning lines [line, count, coins, symbol], the balance and mode.</summary>
            public static string Spin(int[][] reels, int[][] lines, double coins, int mode = 0, int freeSpins = 0, int totalFreeSpins = 0, int addFreeSpins = 0, int multiplier = 1)
            {
                var text = new System.Text.StringBuilder(Reply(coins, mode, freeSpins, totalFreeSpins).Replace("\"Multiplier\":1", "\"Multiplier\":" + multiplier)).Append(",\"AddFreeSpins\":").Append(addFreeSpins).Append(",\"SpinResult\":[");
                for (int c = 0; c < reels.Length; c++) text.Append(c > 0 ? "," : "").Append("{\"Reel\":").Append(c).Append(",\"Symbols\":[").Append(string.Join(",", reels[c])).Append("]}");
                text.Append("],\"WinningLines\":[");
                int win = 0;
                for (int l = 0; l < lines.Length; l++)
                {
                    win += lines[l][2];
                    text.Append(l > 0 ? "," : "").Append("{\"Line\":").Append(lines[l][0]).Append(",\"NumberOfSymbol\":").Append(lines[l][1]).Append(",\"CoinsWin\":").Append(lines[l][2]).Append(",\"Direction\":1,\"Symbol\":").Append(lines[l][3]).Append("}");
                }
                return text.Append("],\"TotalCoinsWin\":").Append(win).Append("}").ToString();
            }

            public void Write(string call, string reply) => System.IO.File.WriteAllText(System.IO.Path.Combine(dir, call), reply);

            public void Dispose()
            {
                DrataVik.StarterPack.Net.BaseConnector.ServerUrl = serverUrl;
                System.IO.Directory.Delete(dir, true);
            }
        }

        static readonly int[][] NoLines = new int[0][];
        static readonly int[][] NoWin = { new[] { 4, 5, 6 }, new[] { 7, 8, 9 }, new[] { 10, 11, 4 }, new[] { 4, 5, 6 }, new[] { 7, 8, 9 } };
        static readonly int[][] ThreeScatters = { new[] { 2, 5, 6 }, new[] { 7, 8, 9 }, new[] { 2, 10, 11 }, new[] { 4, 5, 6 }, new[] { 2, 8, 9 } };

        [Fact]
        public void ThreeScattersGiveTenFreeSpinsThatPlayToTheEndAndTheRoomReturnsToNormal()
        {
            using (var service = new RecordedSlotService())
            {
                int freeSpins = 0;
                Application.LogCallback nextReply = (text, trace, type) =>
                {
                    if (!text.StartsWith("[SlotFreeSpinConnector] {")) return;
                    freeSpins++; // the next free spin's reply; the tenth ends them
                    service.Write("FreeSpin", RecordedSlotService.Spin(NoWin, NoLines, 9975 + 10 * (freeSpins + 1), freeSpins + 1 < 10 ? 1 : 0, freeSpins + 1, 10));
                };
                Application.logMessageReceived += nextReply;
                try
                {
                    service.Write("Spin", RecordedSlotService.Spin(ThreeScatters, NoLines, 9975, 1, 0, 10, 10));
                    service.Write("FreeSpin", RecordedSlotService.Spin(new[] { new[] { 4, 5, 6 }, new[] { 4, 8, 9 }, new[] { 4, 11, 7 }, new[] { 5, 5, 6 }, new[] { 7, 8, 9 } }, new[] { new[] { 1, 3, 10, 4 } }, 9985, 1, 1, 10));
                    ClassicSlotScene room = OpenRecordedRoom(service);

                    room.Room.DoSpin();
                    TestKit.Pump(() => room.NoFault() && room.Spin.enterFreeSpinMode, 20000);
                    Assert.Equal(1, room.Spin.currentMode);
                    Assert.Equal(10, room.Spin.slotdata.freeSpinTotalCount);
                    var popUps = PopUpManagerV1.GetInstance();
                    EngineLoop.Run(120);

                    Press(popUps.popUpFreeSpinButton);              // the pop-up: into the free spins
                    var bar = SM_FreeSpinControllerManager.Instance;
                    TestKit.Pump(() => room.NoFault() && bar.transform.position.y == 0f, 20000);
                    Press(bar.freeSpinPressButton);                 // the free-spin bar's spin: the rest run by themselves
                    TestKit.Pump(() => room.NoFault() && room.Spin.exitFreeSpinMode, 60000);
                    Assert.Equal(10, freeSpins);
                    Assert.Equal(10075, AdaptiveGameManager.Instance.loginData.coinBalance);

                    Press(popUps.popUpFreeSpinButton);              // the pop-up: back to the normal game
                    TestKit.Pump(() => room.NoFault() && room.Spin.slotdata.freeSpinTotalCount == 0, 20000);
                    Assert.Equal(0, room.Spin.currentMode);
                    Assert.Equal(-3f, bar.transform.position.y);    // the free-spin bar hidden again
                    Assert.True(room.Play.slotMachineStartButton.activeSelf);
                }
                finally { Application.logMessageReceived -= nextReply; }
            }
        }
        /// <summary>Opens the room on the recorded service and waits until it is logged in.</summary>
        static ClassicSlotScene OpenRecordedRoom(RecordedSlotService service)
        {
            var room = new ClassicSlotScene(service.Url, "ticket");
            room.Open();
            TestKit.Pump(() => room.NoFault() && room.Spin.slotdata.totalLines > 0 && !room.Spin.inChecking);
            return room;
        }

        static readonly int[][] FiveFours = { new[] { 5, 4, 6 }, new[] { 7, 4, 9 }, new[] { 10, 4, 11 }, new[] { 6, 4, 6 }, new[] { 7, 4, 9 } };

        [Theory]
        [InlineData(199, false)] // just under 8 × the total bet of 25
        [InlineData(200, true)]  // 8 × the total bet: the big win shows the coins won
        public void AWinOfEightTimesTheTotalBetShowsTheBigWin(int win, bool bigWin)
        {
            using (var service = new RecordedSlotService())
            {
                service.Write("Spin", RecordedSlotService.Spin(FiveFours, new[] { new[] { 0, 5, win, 4 } }, 9975 + win));
                ClassicSlotScene room = OpenRecordedRoom(service);
                GameObject content = TestKit.Get<GameObject>(room.BigWin, "bigWinContent");
                GameObject amount = TestKit.Get<GameObject>(room.BigWin, "textBigWinAmount");

                room.Room.DoSpin();
                TestKit.Pump(() => room.NoFault() && room.Spin.coResultPresentation != null && !room.Spin.inSpinning, 20000);
                EngineLoop.Run(600);
                Assert.True(room.NoFault());
                Assert.Equal(bigWin, room.Spin.inBigWin);
                Assert.Equal(bigWin, content.activeSelf);
                if (!bigWin) return;
                TestKit.Pump(() => room.NoFault() && amount.GetComponent<tk2dTextMesh>().text == win.ToString(), 20000); // the coins won counted up

                Press(TestKit.Get<GameObject>(room.BigWin, "bigWinContinueBtn")); // collect
                TestKit.Pump(() => room.NoFault() && !room.Spin.inBigWin, 20000);
                Assert.False(content.activeSelf);
                Assert.Equal(9975 + win, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }
        [Fact]
        public void TheSettingPanelsMusicAndSoundTogglesReachTheAudioManagersMixer()
        {
            using (var service = new RecordedSlotService())
            {
                AdaptiveGameManager.Instance.Sound.HasMusic = true;
                AdaptiveGameManager.Instance.Sound.HasSfx = true;
                ClassicSlotScene room = OpenRecordedRoom(service);
                var setting = SM_SettingManager.Instance;
                try
                {
                    Assert.True(room.Mixer.GetFloat("volumeBGM", out float bgm) && bgm == 0);
                    Press(setting.toggleMusicObject);
                    Assert.True(room.Mixer.GetFloat("volumeBGM", out bgm) && bgm == -80);
                    Assert.True(room.Mixer.GetFloat("volumeSfx", out float sfx) && sfx == 0);
                    Press(setting.toggleSoundEffectObject);
                    Assert.True(room.Mixer.GetFloat("volumeSfx", out sfx) && sfx == -80);
                    Press(setting.toggleMusicObject);
                    Assert.True(room.Mixer.GetFloat("volumeBGM", out bgm) && bgm == 0);
                    Assert.True(room.NoFault());
                }
                finally { AdaptiveGameManager.Instance.Sound.HasSfx = true; }
            }
        }
    }
}
