using System;
using System.Linq;
using Integrate;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;
using Xunit;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.SlotCore
{
    /// <summary>A classic slot room played from its play bar against the game-server stand-in on loopback.</summary>
    [Collection("Engine")]
    public class ClassicSpinTests
    {
        /// <summary>
        /// The click goes through the tk2d item, so the button's own handlers run as they do for a
        /// player.
        /// </summary>
        static void Press(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        static string Text(GameObject text) => text.GetComponent<EasyFontTextMesh>().Text;

        /// <summary>The seed on which the room's first spin (the login's bet, every line of the room) gives that reply.</summary>
        internal static int Seed(Type room, Func<JObject, bool> firstSpin) =>
            Scene.SeedWhere(RoomScene.IdOf(room), global::GameServer.RoomShape.Of(int.Parse(RoomScene.IdOf(room))).Lines.Length, firstSpin);

        /// <summary>
        /// Normal mode and no jackpot, so no pop-up comes between the spin and its result.
        /// </summary>
        static bool Plain(JObject spin) => (int)spin["CurrentMode"] == 0 && spin["Jackpot"] == null;

        /// <summary>Presses the play bar's spin and plays the frames until the result is presented and the room waits again.</summary>
        static JSONNode SpinOnce(RoomScene room)
        {
            // The reply count is taken before the press, so the wait below knows a new reply has
            // arrived.
            int before = room.Replies.Count;
            // The room takes a spin only while its start button is shown.
            TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
            Press(room.Play.slotMachineStartButton);
            // A new reply alone is not enough: the room must also have left both spinning and
            // checking, so the result has been presented.
            TestKit.Pump(() => room.NoFault() && room.Replies.Count > before && !room.Spin.inSpinning && !room.Spin.inChecking, 20000);
            return room.Replies[room.Replies.Count - 1];
        }

        [Fact]
        public void ASpinStopsTheReelsOnTheServersSymbolsPresentsItsLinesAndMovesTheBalance()
        {
            Type room201 = typeof(SlotRoom201LuckyAngler);
            using (var room = new RoomScene(room201, Seed(room201, spin => Plain(spin) && ((JArray)spin["WinningLines"]).Count > 0)))
            {
                room.Open();
                Assert.Equal(10000, AdaptiveGameManager.Instance.loginData.coinBalance);
                Assert.Equal(25, room.Spin.slotdata.totalBet);

                JSONNode reply = SpinOnce(room);
                // Every cell of the 5 reels by 3 rows must show the server's symbol.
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
                        // Each cell on a winning line holds either the line's symbol or symbol 1.
                        Assert.Contains(icon.Icon, new[] { line["Symbol"].AsInt, 1 });
                    }
                }
                Assert.Equal(reply["TotalCoinsWin"].AsLong, room.Spin.slotdata.totalWin);
                Assert.Equal(reply["TotalCoins"].AsDouble, AdaptiveGameManager.Instance.loginData.coinBalance);
                // Checks the balance against the server's own account, not just against the reply.
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }

        [Fact]
        public void ThreeBonusSymbolsInARoomThatHoldsNoBonusGameKeepTheNormalGameAndBringBackItsSpin()
        {
            Type room400 = typeof(SlotRoom400YetiXmas); // its own classes hold no bonus game: its pop-up's bonus button has none to enter
            // At least three of symbol 3, with no free spins and no jackpot, so only the bonus
            // symbols are in play.
            using (var room = new RoomScene(room400, Seed(room400, spin => spin["SpinResult"].SelectMany(reel => reel["Symbols"]).Count(s => (int)s == 3) >= 3 && (int)spin["AddFreeSpins"] == 0 && spin["Jackpot"] == null)))
            {
                room.Open();
                JSONNode reply = SpinOnce(room);
                // The start button returns only once the room is past that spin, pop-up included.
                TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
                Assert.Equal(0, reply["CurrentMode"].AsInt);
                Assert.Equal(0, room.Spin.currentMode);
                Assert.False(room.Spin.enterBonusMode);
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }

        [Fact]
        public void TheLobbyAskedForWhileTheSpinIsCheckedAndCancelledIsReachedByALaterPressOfTheLobbyButton()
        {
            Type room201 = typeof(SlotRoom201LuckyAngler);
            using (var room = new RoomScene(room201, Seed(room201, spin => Plain(spin) && ((JArray)spin["WinningLines"]).Count > 0)))
            {
                room.Open();
                var lobby = SM_TopUIBarManager.Instance.slotMachineLobbyButton.GetComponent<tk2dUIItem>();
                TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
                Press(room.Play.slotMachineStartButton);
                // The lobby is pressed while the spin is still spinning or checking.
                TestKit.Pump(() => room.NoFault() && lobby.isActiveAndEnabled && (room.Spin.inSpinning || room.Spin.inChecking), 20000);
                Press(lobby.gameObject);                             // the spin is not done: the room asks first
                Assert.True(ErrorMessageManager.Instance.button2.activeInHierarchy);
                Press(ErrorMessageManager.Instance.button2);         // cancel: the player stays
                SpinOnce(room);
                TestKit.Pump(() => room.NoFault() && lobby.isActiveAndEnabled, 20000);
                Press(lobby.gameObject);                             // the room waits now: back to the lobby
                TestKit.Pump(() => room.NoFault() && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "AppLobby", 2000);
            }
        }

        /// <summary>A room whose play bar holds no max bet button: the bet the player sets on the bet panel shows on the play bar.</summary>
        [Fact]
        public void APlayBarWithoutAMaxBetButtonShowsTheBetSet()
        {
            using (var room = new RoomScene(typeof(SlotRoom201LuckyAngler)))
            {
                // Cleared before Open, so the room starts up without that button, as its scene
                // does.
                room.Play.slotMachineMaxButton = null; // none in this room's scene
                room.Open();
                Press(SM_BetManager.Instance.slotMachineAddBetButton);
                // One + press raises the line bet from 1 to 2, so the total is 2 × lines.
                Assert.Equal(2 * room.Spin.slotdata.totalLines, room.Spin.slotdata.totalBet);
                // The format groups thousands with commas and still shows 0 for zero.
                Assert.Equal(room.Spin.slotdata.totalBet.ToString("###,###,###,##0"), room.Play.controlPanel.textTotalBet.GetComponent<EasyFontTextMesh>().Text);
            }
        }

        [Theory]
        [InlineData(typeof(SlotRoom201LuckyAngler))] // the play bar and SM_BetManager
        [InlineData(typeof(SlotRoom3500Mulan))]      // PlayControllerManagerV3's and SM_BetManagerV2
        public void MaxBetTakesTheTopPersonalLineBetFromWhichMinusStepsDownAndAnAutoSpinRunsOnByItselfUntilStopped(Type roomType)
        {
            using (var room = new RoomScene(roomType))
            {
                room.Open();
                Assert.Equal(new[] { 1, 2, 3, 5, 10 }, room.Room.LineBetValues()); // the player's limit from the login
                var bet = SM_BetManager.Instance;
                long lines = room.Spin.slotdata.totalLines;

                Press(room.Play.slotMachineMaxButton);
                // Max bet takes the top line bet, 10, times every line.
                Assert.Equal(10 * lines, room.Spin.slotdata.totalBet);
                Assert.Equal((10 * lines).ToString("###,###,###,##0"), room.Play.controlPanel.textTotalBet.GetComponent<EasyFontTextMesh>().Text);
                Press(bet.slotMachineRemoveBetButton); // − from the top bet: the one below it
                Assert.Equal(5, room.Spin.slotdata.lineBet);
                Assert.Equal("5", bet.textBet.GetComponent<EasyFontTextMesh>().Text);
                Assert.Equal(5 * lines, room.Spin.slotdata.totalBet);

                Press(room.Play.slotMachineAutoStartButton);
                Assert.True(room.Play.autoSpinOptions[0].activeSelf);
                Press(room.Play.autoSpinOptions[0]); // 10 spins
                // After 3 of the 10 auto spins, 10 − 3 = 7 are left.
                TestKit.Pump(() => room.NoFault() && room.Replies.Count == 3, 20000);
                Assert.Equal(7, room.Spin.AutoSpinCount);
                Assert.True(room.Play.slotMachineAutoStopButton.activeSelf);

                Press(room.Play.slotMachineAutoStopButton);
                // The stop clears the count at once. The spin already under way still finishes.
                Assert.Equal(0, room.Spin.AutoSpinCount);
                TestKit.Pump(() => room.NoFault() && !room.Spin.inSpinning && !room.Spin.inChecking && room.Play.slotMachineStartButton.activeSelf, 20000);
                // 600 more frames with no new reply show that the auto spin really stopped.
                EngineLoop.Run(600);

                Assert.Equal(3, room.Replies.Count);
                // The server's record of each round holds its bet first: every round was 5 ×
                // lines.
                Assert.All(room.Server.Accounts.Login(room.Player).Rounds, round => Assert.Equal(5 * lines, round[0]));
                Assert.Equal(3, room.Server.Accounts.Login(room.Player).Rounds.Count);
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            }
        }

        [Theory]
        [InlineData(typeof(SlotRoom201LuckyAngler), 10)] // PopUpManagerV1's free-spin button, SM_FreeSpinControllerManager: the server's ten
        [InlineData(typeof(SlotRoom3500Mulan), 5)]       // PopUpManagerV2's selection (Room3500ChooseFreeSpin: its third choice, five), Room3500FreeSpinController
        public void ThreeScattersGiveFreeSpinsThatPlayToTheEndAndTheRoomReturnsToNormal(Type roomType, int spins)
        {
            // The server gives 10 free spins. Room 3500's third choice turns these into 5.
            using (var room = new RoomScene(roomType, Seed(roomType, spin => (int)spin["AddFreeSpins"] == 10)))
            {
                room.Open();
                JSONNode first = SpinOnce(room);
                SpinManager spin = room.Spin;
                TestKit.Pump(() => room.NoFault() && spin.enterFreeSpinMode, 20000);
                Assert.Equal(1, first["CurrentMode"].AsInt);
                Assert.Equal(1, spin.currentMode);
                PopUpManager popUps = PopUpManager.GetInstance();
                // Time for the free-spin pop-up to appear before it is pressed.
                EngineLoop.Run(120);

                if (popUps is PopUpManagerV1 v1)
                {
                    Assert.Equal(10, spin.slotdata.freeSpinTotalCount);
                    Press(v1.popUpFreeSpinButton);              // the pop-up: into the free spins
                }
                else // the pop-up's selection: the choice, a button under the pop-up, which moves it on into the free spins
                    ((PopUpManagerV2)popUps).fs_selectionPopup.GetComponent<Room3500ChooseFreeSpin>().option[2].GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
                var bar = SM_FreeSpinControllerManager.Instance;
                // The free-spin bar is shown at y 0 and hidden at y -3.
                TestKit.Pump(() => room.NoFault() && bar.transform.position.y == 0f, 20000);
                TestKit.Pump(() => room.NoFault() && Text(bar.textFreeSpinLeft) == spins.ToString(), 5000); // the free-spin panel: the spins left, their total win, the bet
                Assert.Equal("0", Text(bar.textFreeSpinTotalWin));
                Assert.Equal(spin.slotdata.totalBet.ToString("###,###,###,##0"), Text(bar.textFreeSpinTotalBet));
                var left = new System.Collections.Generic.List<string> { Text(bar.textFreeSpinLeft) }; // the count the bar shows, as it changes
                // Records each change in the shown count, so a skipped or repeated value shows up
                // in the list.
                bool Counting() { if (Text(bar.textFreeSpinLeft) != left[left.Count - 1]) left.Add(Text(bar.textFreeSpinLeft)); return room.NoFault(); }
                Press(bar.freeSpinPressButton);                 // the free-spin bar's spin: the rest run by themselves
                // Replies[0] is the spin that gave the free spins, so Replies[2] is the second
                // free spin.
                TestKit.Pump(() => Counting() && room.Replies.Count == 3 && !spin.inSpinning && Text(bar.textFreeSpinWin) == room.Replies[2]["TotalCoinsWin"].AsLong.ToString("###,###,###,##0"), 20000); // the second's win shown (rolled up on 3500's bar)
                Assert.Equal((spins - 2).ToString(), Text(bar.textFreeSpinLeft));
                TestKit.Pump(() => Counting() && spin.exitFreeSpinMode, 60000);
                EngineLoop.Run(60);
                Counting();
                // For example, with 5 spins the list is 5, 4, 3, 2, 1, 0.
                Assert.Equal(Enumerable.Range(0, spins + 1).Reverse().Select(n => n.ToString()), left); // down to the last, never below
                // The spin that gave the free spins plus one reply for each free spin.
                Assert.Equal(spins + 1, room.Replies.Count);
                Assert.Equal(0, room.Replies[spins]["CurrentMode"].AsInt);
                long won = 0;
                // Replies 1 through spins are the free spins; reply 0 is not counted.
                for (int r = 1; r <= spins; r++) won += room.Replies[r]["TotalCoinsWin"].AsLong;
                Assert.Equal(won, spin.slotdata.freeSpinsTotalCoinsWin); // the free spins' wins added up
                Assert.Equal(won.ToString("###,###,###,##0"), Text(bar.textFreeSpinTotalWin));
                Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);

                Press(popUps is PopUpManagerV1 back ? back.popUpFreeSpinButton : popUps.gameObject); // the pop-up: back to the normal game
                TestKit.Pump(() => room.NoFault() && bar.transform.position.y == -3f, 20000); // the free-spin bar hidden again
                Assert.Equal(0, spin.currentMode);
                Assert.Equal(0, spin.slotdata.freeSpinTotalCount);
                TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeSelf, 20000);
            }
        }
    }
}
