/*
 * Checks that the jackpot pool panel takes the server's pool values and that the top bar shows
 * their total, both at opening and after another player's spin grows the pool. The panel is built
 * by hand beside the room's root, with five children per winner field and four page buttons each
 * way. Every part then gets the toolkit components a scene part would carry. The first status
 * gives 50000, 5000, 500 and 50, counted up on the top bar to 55,550. A second login and spin,
 * then one refresh interval, must raise the grand to 50025 and the top bar to 55,577.
 */
using System;
using System.Linq;
using UnityEngine;
using Program.Tests.SlotCore;
using ValbeTia.Net;
using ValbeTia.SlotMachine;
using Xunit;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.Global
{
    [Collection("Engine")]
    public class JackpotPoolTests
    {
        [Fact]
        public void TheTopBarShowsTheServersJackpotPoolAndRefreshesItEachInterval()
        {
            using var room = new RoomScene(typeof(SlotRoom2400Leopard));
            GameObject holder = RoomScene.Child(room.Root.transform.parent, "JackpotManagerV4"); // the pool's panel: five winners a page, the pages' buttons
            holder.transform.SetSiblingIndex(0);
            var pool = holder.AddComponent<SM_JackpotUIManager>();
            GameObject[] Five(string name) => Enumerable.Range(0, 5).Select(i => RoomScene.Child(holder.transform, name + i)).ToArray();
            pool.winnerBox = Five("WinnerBox"); pool.winnerThumbnail = Five("Thumbnail"); pool.textWinnerName = Five("Name");
            pool.textWinnerAmount = Five("Amount"); pool.textWinnerDate = Five("Date"); pool.textWinnerTime = Five("Time");
            // Five always makes five children, so a fifth Previous object and a fifth Next object
            // stay under the panel unassigned; only four of each become page buttons.
            pool.previousPageButton = Five("Previous").Take(4).ToArray();
            pool.nextPageButton = Five("Next").Take(4).ToArray();
            Scene.Fill(pool, holder.transform, true, createObjects: true);
            // Every descendant except the panel itself gets any of the five component types it
            // lacks, so the two lines after the loop find a tk2dUIItem on every page button.
            foreach (Transform part in holder.GetComponentsInChildren<Transform>(true)) // its objects as the scene's are: 2D Toolkit button, sprite and texts, UI image
                foreach (Type kit in new[] { typeof(tk2dUIItem), typeof(tk2dSprite), typeof(tk2dTextMesh), typeof(EasyFontTextMesh), typeof(UnityEngine.UI.Image) })
                    if (part != holder.transform && part.GetComponent(kit) == null) part.gameObject.AddComponent(kit);
            pool.previousUiButton = pool.previousPageButton.Select(b => b.GetComponent<tk2dUIItem>()).ToArray();
            pool.nextUiButton = pool.nextPageButton.Select(b => b.GetComponent<tk2dUIItem>()).ToArray();
            var topBar = UnityEngine.Object.FindObjectOfType<SM_TopUIBarManager>(true);
            EasyFontTextMesh total = topBar.textTotalJackpot.GetComponent<EasyFontTextMesh>();
            room.Open();

            TestKit.Pump(() => pool.grand > 0); // the first status a second after the start
            Assert.Equal(new long[] { 50000, 5000, 500, 50 }, new[] { pool.grand, pool.major, pool.minor, pool.mini });
            TestKit.Pump(() => room.NoFault() && total.Text == "55,550"); // counted up on the top bar
            Assert.True(topBar.topJackpotButton.activeSelf);
            Assert.True(room.NoFault());
            Assert.False(pool.loadingBar.activeSelf);

            // another player's bets grow the pool: the next status, an interval later, shows it
            var spin = new SlotSpinConnector();
            string session = room.Server.Accounts.OpenSession(room.Server.Accounts.Login("other"));
            var login = new SlotLoginConnector();
            login.SetParam(new SlotLoginConnector.LoginRequest { ProtocolVersion = "1.0", SlotId = "2400", Client = 2, SessionId = session });
            var answers = new GameServer.Answers();
            // The login reply carries the slot's own session id, which the spin request needs in
            // place of the lobby session opened above.
            string slotSession = answers.Run(pool, login)["SessionId"];
            spin.SetParam(new SlotSpinConnector.SpinRequest { ProtocolVersion = "1.0", SessionId = slotSession, Client = 2, SlotId = 2400, BetValue = 10, LineBet = 10, TotalLines = 25 });
            // Bet value 10 × line bet 10 × 25 lines is 2500, and the grand's expected rise of 25
            // is one percent of that.
            answers.Run(pool, spin); // 2500 bet: 25 into the pool
            // Runs one refresh interval at 60 frames a second.
            EngineLoop.Run((int)(60 * pool.jackpotUpdateIntervalSeconds));
            TestKit.Pump(() => pool.grand > 50000);
            Assert.Equal(50025, pool.grand);
            // The top bar ends 27 above its first total, 25 of them the grand's rise; the longer
            // timeout leaves time for the count-up.
            TestKit.Pump(() => room.NoFault() && total.Text == "55,577", 20000);
            Assert.True(room.NoFault());
        }
    }
}
