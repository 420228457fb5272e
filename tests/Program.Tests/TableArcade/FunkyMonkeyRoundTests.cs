using System.Collections.Generic;
using System.Linq;
using Fenrivia;
using Fenrivia.Arcade;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.TableArcade
{
    [Collection("Engine")]
    public class FunkyMonkeyRoundTests
    {
        static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        static string Shown(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

        // the game server's messages as ArcadeDataManager parses them: {"id":group,"actionId":n,"eventData":[...]}
        const string History = "[[1,2,20,1,5,-1,0,0],[3,4,30,2,5,1,6,0],[5,6,40,3,5,-1,0,0]]";
        static string Odds => "[" + string.Join(",", Enumerable.Range(1, 18).Select(i => "[" + i + "," + (i + 1) + "]")) + "]";
        static string StartGame(double credit) => "{\"id\":\"2\",\"actionId\":\"1\",\"eventData\":[[\"monkeyfan\"," + credit + "],[[[10,5000]," + Odds + "," + History + "]]]}";
        const string WinGame = "{\"id\":\"2\",\"actionId\":\"9\",\"eventData\":[[\"monkeyfan\",1000,100,250],[[2,3,5,2,5,-1,0,250]],[[[10,5000]," + "ODDS" + "," + History + "]]]}";
        const string PlayerUpdate = "{\"id\":\"0\",\"actionId\":\"3\",\"eventData\":[0,1150]}";

        [Fact]
        public void BetAndWinDataFromTheServerRunTheClimbAndShowTheResultAndHistory()
        {
            EngineLoop.Reset();
            var s = FunkyMonkeyScene.Build();
            s.data.OnReceiveIncomingMessage(StartGame(1000));
            EngineLoop.Run(70);

            Assert.Equal("1,000", s.credit.text);
            Assert.Equal("x2", Shown(s.bet.betButtonComponent[0].multiplyObj));
            Assert.Equal("3-4", Shown(s.history.historyComponent[2].winningTxt));

            Click(s.bet.betButtonComponent[5].buttonObj);   // monkeys 2-3
            Click(s.bet.betButtonComponent[5].buttonObj);
            Click(s.bet.actionButton[2]);
            Assert.Equal("100", Shown(s.totalBet));
            Assert.True(s.noMoreBet.activeSelf);
            Assert.False(s.bet.betButtonComponent[5].buttonObj.GetComponent<Button>().interactable);

            s.data.OnReceiveIncomingMessage(WinGame.Replace("ODDS", Odds));
            s.data.OnReceiveIncomingMessage(PlayerUpdate);
            Assert.Equal("2-3", Shown(s.history.historyComponent[0].winningTxt));
            Assert.Equal("1,150", s.credit.text);

            // the climb: monkey 2 first, monkey 3 second, then the bet panel shows the win
            Assert.True(EngineLoop.RunUntil(() => s.totalWin.GetComponent<TextMeshProUGUI>().text == "250", 1500));
            Assert.True(s.game.monkeys[1].isWinner && s.game.monkeys[2].isSecondWinner);
            Assert.True(s.game.resultComponent[5].arrow.activeSelf);
            Assert.Equal("x7", s.game.resultObj[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void ABetOverTheBalanceIsRefusedAndReportedAsInsufficientCoins()
        {
            EngineLoop.Reset();
            var s = FunkyMonkeyScene.Build();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += log;
            try
            {
                s.data.OnReceiveIncomingMessage(StartGame(100));
                EngineLoop.Run(70);
                for (int i = 0; i < 4; i++) Click(s.bet.betButtonComponent[0].buttonObj);
            }
            finally
            {
                Application.logMessageReceived -= log;
            }

            Assert.Equal("100", Shown(s.totalBet));   // the refused chip undoes the last one
            Assert.Contains("Game Impl Receive Error : Insufficient Coins.", errors);
        }
    }
}
