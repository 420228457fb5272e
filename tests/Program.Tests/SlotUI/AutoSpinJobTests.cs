using System.Collections.Generic;
using System.Linq;
using Program.Tests.GameServer;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Xunit;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 2 from the controller's start: the play bar's bet buttons set the line bet, then an auto spin of 10 picked from its drop-down.</summary>
    [Collection("Engine")]
    public class AutoSpinJobTests
    {
        [Fact]
        public void TheBetButtonsSetTheLineBetAndTheDropDownsAutoSpinPlaysItTenTimesCountingDown()
        {
            var host = Loopback.Start(seed: 68); // ten plain spins: no free spins, bonus, jackpot or big win to stop the run
            try
            {
                var scene = new SlotMachineScene();
                var replies = new List<JSONNode>();
                // Only spin replies are kept, so the count below is the number of spins.
                scene.Controller.GetNetworkRequestHandler.requestRespondedCallback = (type, raw) => { if (type == NetworkRequestHandler.RequestType.Spin) replies.Add(JSON.Parse(raw)); };
                scene.Host(host, "P722");
                var account = host.Accounts.Login("P722");
                var bar = scene.Controller.GetMainLayoutHandler.NormalPlayBar;
                var bets = bar.BetAmountHandleComponent;
                var betText = TestKit.Get<Text>(bar, "betAmountText");
                var click = new PointerEventData(EventSystem.current);
                // A bet text of 25 is line bet 1 × 25 lines.
                Assert.Equal(("25", 1L), (betText.text, scene.Controller.SlotDataHandler.LineBet)); // the server's line bets 1,2,3,5,10 × 25 lines

                bets.IncreaseButton.OnPointerClick(click);
                Assert.Equal("50", betText.text);
                // The top line bet of 10 × 25 lines gives 250. With no higher bet left, both raise
                // buttons turn off.
                bets.ToMaxButton.OnPointerClick(click);
                Assert.Equal("250", betText.text);
                Assert.False(bets.IncreaseButton.interactable || bets.ToMaxButton.interactable);

                // the drop-down opens on a click once the bar is ready, and the player picks "10"
                var dropDown = TestKit.Get<SelectableItemGroup>(bar, "autoSpinDropDown");
                // The drop-down is not usable straight after login. Clicking before this wait
                // would not open it.
                EngineLoop.RunUntil(() => dropDown.GetSelectable().IsInteractable(), 60);
                ((SelectableEventReactor)dropDown.GetSelectable()).OnPointerUp(click);
                var items = TestKit.Get<LayoutGroup>(dropDown, "itemHolder").GetComponentsInChildren<SelectableItem>();
                Assert.Equal(new[] { "10", "50", "100" }, items.Select(i => i.GetComponentInChildren<Text>().text));
                TestKit.Get<SelectableEventReactor>(items[0], "selectableEventReactor").OnPointerUp(click);
                // The line bet stays at the max of 10 after the pick. This 10 is the bet, not the
                // spin count.
                Assert.Equal(10L, scene.Controller.SlotDataHandler.LineBet);

                var countText = TestKit.Get<Text>(bar, "autoSpinRemainingCountText");
                var stopButton = TestKit.Get<SelectableEventReactor>(bar, "stopAutoSpinButton");
                var countdown = new List<string>(); // what the stop-auto-spin button shows while it is up
                TestKit.Pump(() =>
                {
                    // A text is recorded only while the stop button is up and only when it
                    // changes, so each count appears once.
                    if (stopButton.gameObject.activeSelf && (countdown.Count == 0 || countdown[^1] != countText.text)) countdown.Add(countText.text);
                    return !scene.Controller.GetAutoSpinHandler.IsAutoSpining();
                }, 30000);

                // Ten spins run but the list goes from 9 to 1, with no "10" ever shown.
                Assert.Equal(new[] { "9", "8", "7", "6", "5", "4", "3", "2", "1" }, countdown);
                Assert.Equal(10, replies.Count);
                Assert.All(replies, r => Assert.Equal(250L, (long)r["TotalBet"].AsDouble)); // line bet 10 × 25 lines, each spin
                long won = replies.Sum(r => (long)r["TotalCoinsWin"].AsDouble);
                // A nonzero win makes the balance check below include winnings, not just the bets
                // taken.
                Assert.True(won > 0);
                // Starting from 10,000, ten spins of 250 take 2,500.
                Assert.Equal(10000 - 2500 + won, (long)account.Balance);
                Assert.Equal((long)account.Balance, scene.Controller.SlotDataHandler.CoinBalance);
                // back to idle: the stop-auto-spin button down, the start button, bets and drop-down usable again
                Assert.False(stopButton.gameObject.activeSelf);
                Assert.True(bar.StartSpinButton.interactable && bets.DecreaseButton.interactable && dropDown.GetSelectable().interactable);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }
    }
}
