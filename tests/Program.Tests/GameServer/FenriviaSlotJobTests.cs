/*
 * Plays the Fenrivia slot through its buttons against a host from Loopback.Start. Each test checks
 * the screen against the host's account: the spin button locks during a round, the win and credit
 * texts match the balance, and the winning lines and reel frames are drawn. A spin the credit
 * can't cover is refused. Enter builds the scene and waits for the opening credit. The log is
 * hooked only after Enter, so start-up messages are not counted. The hook is removed and the host
 * stopped in finally.
 */
using System.Collections.Generic;
using System.Linq;
using BriveMex;
using Fenrivia.Slot;
using Program.Tests.TableArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The Fenrivia socket slot against the stand-in: the spin button → BaseController.RequestSpinData → SlotDataManager → the socket, and back to the reels, lines and win shown.</summary>
    [Collection("Engine")]
    public class FenriviaSlotJobTests
    {
        /// <summary>The scene started under the lobby's host: the data manager's start hands the game to the host, which initializes it with the ticket, and the start data shows the credit.</summary>
        static FenriviaSlotScene Enter(global::GameServer.GameHost host, string player)
        {
            var scene = new FenriviaSlotScene(host, player);
            // "10,000" is the account's opening 10000 as the credit text formats it.
            TestKit.Pump(() => scene.credit.text == "10,000");
            return scene;
        }

        [Fact]
        public void ASpinStopsTheReelsOnTheServersSymbolsAndShowsItsWinningLinesAndWin()
        {
            var host = Loopback.Start();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
            try
            {
                var scene = Enter(host, "P700");
                Application.logMessageReceived += log;

                double balance = 10000;
                // For each line, the row it crosses on each reel, indexed [line − 1][reel].
                int[][] lineRows = Object.FindObjectOfType<BaseController>().LineDefinition();
                // Spins until one wins a line, at most 20 times; if none wins, the NotEmpty check
                // after the loop fails.
                for (int spin = 0; spin < 20 && scene.reels.winLineList.Count == 0; spin++)
                {
                    ExecuteEvents.Execute(scene.spin.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    // The button locks as the spin starts and unlocks only when the result has
                    // been shown.
                    Assert.False(scene.spin.interactable);
                    TestKit.Pump(() => scene.spin.interactable, 20000);

                    double before = balance;
                    balance = host.Accounts.Login("P700").Balance;
                    // Each spin costs 25: a balance going from 10000 to 10075 means a win of 100,
                    // and to 9975 a win of 0.
                    double win = balance - before + 25;
                    // The "0" at the end of the format shows a zero win as "0"; 1250 shows as
                    // "1,250".
                    Assert.Equal(win.ToString("###,###,###,##0"), scene.win.text);
                    // "##0.##" shows decimals only when there are any, e.g. 9975 → "9,975".
                    Assert.Equal(balance.ToString("###,###,###,##0.##"), scene.credit.text);
                    // Winning lines are listed exactly when the win is not zero.
                    Assert.Equal(scene.reels.winLineList.Count == 0, win == 0);
                }
                Assert.NotEmpty(scene.reels.winLineList);

                // each winning line runs its symbol (or the wild) from the left on the rows the game's lines name, framed and drawn
                var framed = new HashSet<(int, int)>();
                for (int i = 0; i < scene.reels.winLineList.Count; i++)
                {
                    int line = scene.reels.winLineList[i];
                    Assert.True(scene.lines.lineObj[line - 1].activeSelf);
                    // symbolWinCountList[i] is how many reels, from the left, the line's run
                    // covers.
                    for (int reel = 0; reel < scene.reels.symbolWinCountList[i]; reel++)
                    {
                        int row = lineRows[line - 1][reel];
                        Assert.True(scene.Shows(reel, row, scene.reels.symbolWinList[i]) || scene.Shows(reel, row, "w1"), $"line {line} reel {reel}");
                        // A cell on two winning lines is counted once.
                        framed.Add((reel, row));
                    }
                }
                // Across all 5 reels × 3 rows, framed cells must be on and every other frame off.
                for (int reel = 0; reel < 5; reel++)
                    for (int row = 0; row < 3; row++)
                        Assert.Equal(framed.Contains((reel, row)), scene.lines.reelFrame[reel].frame[row].activeSelf);
                // The count of lines drawn equals the winning lines, so none are left over from an
                // earlier spin.
                Assert.Equal(scene.reels.winLineList.Count, scene.lines.lineObj.Count(l => l.activeSelf));
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    
        [Fact]
        public void ASpinOverTheCreditIsRefusedAndReportedToTheHostAsInsufficientCoins()
        {
            var host = Loopback.Start();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
            try
            {
                var scene = Enter(host, "P701");
                Application.logMessageReceived += log;
                ExecuteEvents.Execute(scene.maxBet.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                ExecuteEvents.Execute(scene.spin.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                // Gives the refusal time to come back over the socket.
                EngineLoop.Run(30);

                Assert.True(scene.spin.interactable);
                Assert.Equal(10000, host.Accounts.Login("P701").Balance);
                // the host shows the error's code and message in its pop-up
                Assert.Equal(new[] { "Game Impl Receive Error : Insufficient Coins.", "showing  " + (int)FenriviaErrorCode.ERR_CLIENT_INSF_COIN + "\nInsufficient Coins." }, errors);
                Assert.True(TestKit.Get<Button>(Object.FindObjectOfType<PopupManager>(), "btnDefaultOne").gameObject.activeInHierarchy);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }

        [Fact]
        public void TheMaxBetButtonWithItsSpinSpinsAtTheMaximumBet()
        {
            var host = Loopback.Start();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
            try
            {
                var scene = Enter(host, "P702");
                // Sets the private maxBetWithSpin field, so the max bet button spins by itself
                // without a spin click.
                TestKit.Set(Object.FindObjectOfType<BasePanelMainView>(), "maxBetWithSpin", true);
                Application.logMessageReceived += log;
                ExecuteEvents.Execute(scene.maxBet.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                EngineLoop.Run(30);

                // the spin goes at the maximum bet, over the credit: refused, no spin at the bet before
                Assert.Contains("Game Impl Receive Error : Insufficient Coins.", errors);
                // The balance is unchanged, so no spin went through at the earlier bet either.
                Assert.Equal(10000, host.Accounts.Login("P702").Balance);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
