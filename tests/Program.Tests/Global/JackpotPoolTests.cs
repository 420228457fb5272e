using System;
using System.Linq;
using UnityEngine;
using ValbeTia.Net;
using ValbeTia.SlotMachine;
using Xunit;

namespace Program.Tests.Global
{
    [Collection("Engine")]
    public class JackpotPoolTests
    {
        [Fact]
        public void TheTopBarShowsTheServersJackpotPoolAndRefreshesItEachInterval()
        {
            using var scene = new ClassicSlotScene("2400").Room<ReelSpinManager, SlotMachineP025>();
            var pool = scene.Add<SM_JackpotUIManager>("JackpotManagerV4");
            GameObject[] Five(string name) => Enumerable.Range(0, 5).Select(i => ClassicSlotScene.Child(name + i, pool.gameObject, true)).ToArray();
            pool.winnerBox = Five("WinnerBox"); pool.winnerThumbnail = Five("Thumbnail"); pool.textWinnerName = Five("Name");
            pool.textWinnerAmount = Five("Amount"); pool.textWinnerDate = Five("Date"); pool.textWinnerTime = Five("Time");
            pool.previousPageButton = Five("Previous").Take(4).ToArray();
            pool.nextPageButton = Five("Next").Take(4).ToArray();
            pool.previousUiButton = pool.previousPageButton.Select(b => b.GetComponent<tk2dUIItem>()).ToArray();
            pool.nextUiButton = pool.nextPageButton.Select(b => b.GetComponent<tk2dUIItem>()).ToArray();
            var topBar = UnityEngine.Object.FindObjectOfType<SM_TopUIBarManager>(true);
            EasyFontTextMesh total = topBar.textTotalJackpot.GetComponent<EasyFontTextMesh>();
            scene.Start();

            TestKit.Pump(() => pool.grand > 0); // the first status a second after the start
            Assert.Equal(new long[] { 50000, 5000, 500, 50 }, new[] { pool.grand, pool.major, pool.minor, pool.mini });
            EngineLoop.Run(60 * 2);
            Assert.Equal("55,550", total.Text);
            Assert.True(topBar.topJackpotButton.activeSelf);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.False(pool.loadingBar.activeSelf);

            // another player's bets grow the pool: the next status, an interval later, shows it
            var spin = new SlotSpinConnector();
            string session = scene.Server.Accounts.OpenSession(scene.Server.Accounts.Login("other"));
            var login = new SlotLoginConnector();
            login.SetParam(new SlotLoginConnector.LoginRequest { ProtocolVersion = "1.0", SlotId = "2400", Client = 2, SessionId = session });
            var answers = new GameServer.Answers();
            string slotSession = answers.Run(pool, login)["SessionId"];
            spin.SetParam(new SlotSpinConnector.SpinRequest { ProtocolVersion = "1.0", SessionId = slotSession, Client = 2, SlotId = 2400, BetValue = 10, LineBet = 10, TotalLines = 25 });
            answers.Run(pool, spin); // 2500 bet: 25 into the pool
            EngineLoop.Run((int)(60 * pool.jackpotUpdateIntervalSeconds));
            TestKit.Pump(() => pool.grand > 50000);
            Assert.Equal(50025, pool.grand);
            EngineLoop.Run(60 * 20);
            Assert.Equal("55,577", total.Text);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
