using System.Collections.Generic;
using CybeTra;
using CybeTra.Game;
using Program.Tests.TableArcade;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The baccarat table against the stand-in: joined, a bet placed and confirmed on the bet view, the hand dealt, rebet and cleared the next round.</summary>
    [Collection("Engine")]
    public class BaccaratTableJobTests
    {
        [Fact]
        public void ABetConfirmedIsTakenThenTheNextRoundRebetsClearsAndConfirmsAnew()
        {
            var host = Loopback.Start(betSeconds: 1);
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text + trace); };
            Application.logMessageReceived += log;
            try
            {
                var table = new BaccaratTableScene();
                EngineLoop.Run(2);
                table.game.OnInitialize(0, host.IssueTicket("P610", "baccarat"), 1f, 1f, 0, 1);
                TestKit.Pump(() => table.data.isConnected);
                table.OpenTable();
                EngineLoop.Run(2);
                var bet = table.View<Landscape_BetView>();
                var chips = table.View<Landscape_ChipsView>();
                GameObject Bet(string name) => (GameObject)TestKit.Get<object>(bet, name);
                void Click(string name) => ExecuteEvents.Execute(Bet(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                var myBanker = (GameObject)TestKit.Get<object>(chips, "myBankerBetText");
                double Balance() => host.Accounts.Login("P610").Balance;

                Bet("betGlowObject").SetActive(false);   // the scene holds the bet glow off until a round opens
                Object.FindObjectOfType<Baccarat_GameController>().OnRequestJoinTable(1);
                TestKit.Pump(() => Bet("betGlowObject").activeSelf);

                Click("bankerBetGameObject");
                Assert.Equal("100", myBanker.GetComponentInChildren<Text>().text);
                Click("confirmGameObject");
                TestKit.Pump(() => Balance() == 9900);

                // the server's hand goes to the card view, which starts the deal; the next round opens with the last bet to repeat
                var cards = (Animator)TestKit.Get<object>(table.View<Landscape_CardView>(), "cardAnimator");
                TestKit.Pump(() => cards.GetCurrentAnimatorStateInfo(0).IsName("ShuffleCardAnimation"));
                Assert.False(Bet("betGlowObject").activeSelf);
                TestKit.Pump(() => Bet("betGlowObject").activeSelf);
                Assert.True(Bet("rebetGameObject").activeSelf);
                double before = Balance();
                Click("rebetGameObject");
                Assert.True(myBanker.activeSelf);
                Click("clearGameObject");
                Assert.False(myBanker.activeSelf);
                Click("bankerBetGameObject");
                Click("bankerBetGameObject");
                Assert.Equal("200", myBanker.GetComponentInChildren<Text>().text);
                Click("confirmGameObject");
                TestKit.Pump(() => Balance() == before - 200);
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
