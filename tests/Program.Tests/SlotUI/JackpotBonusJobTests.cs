/*
 * Three tests drive the slot controller's jackpot and bonus paths in a built SlotMachineScene. Run
 * pumps frames and, on each frame, records a pop-out type when that pop-out becomes active. The
 * order assertions then compare that recorded list. Two tests script the spin through the result
 * simulator with AJackpotOf5000. The bonus test seeds the Loopback host so its first real spin
 * draws the bonus, and reads the connectors' log lines to check the bonus report. Every test fails
 * on any exception the scene logged and stops the host in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Program.Tests.GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;
using Simulator = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.ResultSimulator;

namespace Program.Tests.SlotUI
{
    /// <summary>Job 4 from the controller's start: a spin winning the jackpot → its starter pop-out → the mini game → the final panel counting the jackpot, shown on the play bar; a spin winning a bonus → its starter → the pick game, whose end reports the bonus game to the server.</summary>
    [Collection("Engine")]
    public class JackpotBonusJobTests
    {
        /// <summary>Plays frames until the condition holds, noting each pop-out as it shows.</summary>
        static void Run(SlotMachineScene scene, List<PopOutController.PopOutType> shown, System.Func<bool> until) => TestKit.Pump(() =>
        {
            // A type is added only when it differs from the last one recorded, so a pop-out that
            // stays active over many frames is listed once. If two were active at once, both would
            // be added again on every frame.
            foreach (var p in TestKit.Get<PopOutController.PopOutProperties[]>(scene.Controller.GetPopOutHandler, "popOutPropertieses"))
                if (p.popOutBase.gameObject.activeSelf && shown.LastOrDefault() != p.popOutType) shown.Add(p.popOutType);
            // The recording happens before the condition is checked, so the frame that meets the
            // condition is recorded too.
            return until();
        }, 30000);

        /// <summary>A spin of 25 that wins the major jackpot, 5,000, and no line.</summary>
        static Simulator.ResultProperties[] AJackpotOf5000() => new[]
        {
            new Simulator.ResultProperties
            {
                totalCoins = 10000 - 25 + 5000, coinsWin = 0, jackPot = new Simulator.ResultProperties.Jackpot { type = 1, amount = 5000 },
                reelResults = Enumerable.Range(0, ReelScene.Reels).Select(reel => new Simulator.ResultProperties.SpinResult { reel = reel, symbols = new[] { 4, 5, 6 } }).ToArray(),
                winningLines = new Simulator.ResultProperties.WinningLine[0], winningScatters = new Simulator.ResultProperties.WinningScatter[0]
            }
        };

        [Fact]
        public void AJackpotSpinShowsItsPopOutsToTheFinalAmountOnThePlayBar()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                // Only Spin is simulated; the login still goes to the Loopback host.
                var simulator = SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin); // the spin's result from the simulator, as set in the scene
                simulator.simulatedResult = AJackpotOf5000();
                scene.Host(host, "P743");
                var layout = scene.Controller.GetMainLayoutHandler;
                var shown = new List<PopOutController.PopOutType>();
                var betInfoWin = TestKit.Get<Text>(TestKit.Get<BetInfoPanel>(layout.NormalPlayBar, "betInfoPanel"), "winAmountText");

                // the starter's button → the mini game's second → the final panel counting 5,000, collected
                var starter = scene.PopOut(PopOutController.PopOutType.JackpotStarter);
                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                Run(scene, shown, () => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "buttonReference").interactable);
                // The jackpot's crucial condition, JackpotWinAmount more than 0, is met by the
                // 5000.
                Assert.Contains(SlotMachineEvent.Generic_CrucialEventTriggered, scene.Events);
                TestKit.Get<Button>(starter, "buttonReference").onClick.Invoke();
                // The cast holds because the scene builds this pop-out as a
                // JackpotFinalPopOutPanelV2.
                var final = (JackpotFinalPopOutPanelV2)scene.PopOut(PopOutController.PopOutType.JackpotFinal);
                // The single collect button the scene gave the final panel.
                var collect = TestKit.Get<Button[]>(final, "collectButtons")[0];
                Run(scene, shown, () => final.gameObject.activeSelf && collect.interactable);
                collect.onClick.Invoke();
                Run(scene, shown, () => !final.gameObject.activeSelf && scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured));
                Assert.Equal(new[] { PopOutController.PopOutType.JackpotStarter, PopOutController.PopOutType.MiniGame_Jackpot, PopOutController.PopOutType.JackpotFinal }, shown);
                // The slider text shows 5000 with thousands grouped.
                Assert.Equal("5,000", TestKit.Get<Text>(TestKit.Get<UITextNumberSlider>(final, "winAmountSlider"), "textComponent").text);
                // The bet info text shows the plain number without grouping, unlike the slider.
                Run(scene, shown, () => betInfoWin.text == "5000"); // the jackpot on the play bar
                Assert.Equal(14975L, scene.Controller.SlotDataHandler.CoinBalance);
                Assert.True(layout.NormalPlayBar.gameObject.activeSelf && layout.NormalPlayBar.StartSpinButton.interactable, "back to idle");
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void Room4400sJackpotGameHitsTheEnemyClickedWhicheverHandlerWokeFirst()
        {
            var host = Loopback.Start();
            try
            {
                var scene = new SlotMachineScene();
                SlotMachineScene.Simulate(scene.Controller.GetNetworkRequestHandler, NetworkRequestHandler.RequestType.Spin).simulatedResult = AJackpotOf5000();
                // room 4400's mini game: the woman (left, first in the manager's list) and the man, whose handler wakes first
                var miniGame = (Room4400_JackpotPopOut)scene.Add(typeof(Room4400_JackpotPopOut));
                miniGame.gameObject.SetActive(false);
                System.Array.Find(TestKit.Get<PopOutController.PopOutProperties[]>(scene.Controller.GetPopOutHandler, "popOutPropertieses"), p => p.popOutType == PopOutController.PopOutType.MiniGame_Jackpot).popOutBase = miniGame;
                scene.Add(typeof(Room4400_JackpotResultManager));
                GameObject Child(string name, Transform parent, params System.Type[] components)
                {
                    var child = new GameObject(name, components);
                    child.transform.SetParent(parent);
                    return child;
                }
                var man = Child("Man", scene.Root.transform);
                Child("Clickable", man.transform, typeof(Button), typeof(Animator));
                var selection = Child("Selection", scene.Root.transform).AddComponent<Room4400_JackpotSelectionManager>();
                var woman = Child("Woman", scene.Root.transform);
                Child("Clickable", woman.transform, typeof(Button), typeof(Animator));
                // The entries are listed in the same order as the handlers: woman, then man.
                selection.EntryBadPeople = new[] { Child("WomanEntry", selection.transform, typeof(Animator)), Child("ManEntry", selection.transform, typeof(Animator)) };
                selection.BruceLeeGO = Child("BruceLee", selection.transform);
                selection.PopOutReference = miniGame;
                selection.AllSelectionHandler = new[] { woman.AddComponent<Room4400_JackpotSelectionHandler>(), man.AddComponent<Room4400_JackpotSelectionHandler>() };
                scene.Host(host, "P745");

                var starter = scene.PopOut(PopOutController.PopOutType.JackpotStarter);
                scene.Controller.GetMainLayoutHandler.NormalPlayBar.StartSpinButton.onClick.Invoke();
                TestKit.Pump(() => starter.gameObject.activeSelf && TestKit.Get<Button>(starter, "buttonReference").interactable, 30000);
                TestKit.Get<Button>(starter, "buttonReference").onClick.Invoke();
                // Waits until both handlers are interactable, so the click below is not lost.
                TestKit.Pump(() => miniGame.gameObject.activeSelf && selection.AllSelectionHandler.All(h => h.bInteactable), 30000);
                // Index 0 is the woman's handler.
                selection.AllSelectionHandler[0].Clickable.GetComponent<Button>().onClick.Invoke();
                Assert.Equal(-100f, selection.BruceLeeGO.transform.localScale.x); // Bruce turns left, to the woman
                // Only the clicked handler stops being interactable.
                Assert.False(selection.AllSelectionHandler[0].bInteactable);
                Assert.True(selection.AllSelectionHandler[1].bInteactable, "the man is still there to click");
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally { host.Stop(); }
        }

        [Fact]
        public void ABonusSpinOfTheServerPlaysThePickGameReportingItAndTheBalanceHoldsTheBonus()
        {
            // the first spin draws three bonus symbols, the bonus 2 × the total bet: the one multiplier of the scene's pick game
            var host = Loopback.Start(seed: SlotMachineScene.SeedWhere("700009", 25, spin => (int)spin["CurrentMode"] == 2 && (int)spin["BonusMultiplier"] == 2));
            var sent = new List<string>(); // the requests the connectors send and their answers, as they log them
            Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[")) sent.Add(text); };
            try
            {
                var scene = new SlotMachineScene();
                Application.logMessageReceived += log;
                scene.Host(host, "P744");
                var layout = scene.Controller.GetMainLayoutHandler;
                var shown = new List<PopOutController.PopOutType>();

                // the starter's button → three picks → the game's end reports it to the server
                var bonusStarter = scene.PopOut(PopOutController.PopOutType.BonusGameStarter);
                var bonusGame = scene.PopOut(PopOutController.PopOutType.BonusGame);
                layout.NormalPlayBar.StartSpinButton.onClick.Invoke();
                Run(scene, shown, () => bonusStarter.gameObject.activeSelf && TestKit.Get<Button>(bonusStarter, "buttonReference").interactable);
                TestKit.Get<Button>(bonusStarter, "buttonReference").onClick.Invoke();
                Run(scene, shown, () => bonusGame.gameObject.activeSelf);
                // The bonus is 2 × the total bet of 25 = 50, shown through winAmountEvent on the
                // scene's WinAmountText.
                Assert.Equal("50", bonusGame.GetComponentsInChildren<Text>(true).First(t => t.name == "WinAmountText").text);
                DrataVik.StarterPack.Net.BaseConnector.AllowConnectionLog = true; // OneSlotConnectionManager turns it off for the process
                // Cleared after the flag is set, so sent holds only the bonus game's traffic.
                sent.Clear();
                // Three picks, matching the scene's target, minimum and maximum pick count of 3.
                foreach (var item in TestKit.Get<SelectableEventReactor[]>(bonusGame, "items"))
                    item.OnPointerUp(new PointerEventData(EventSystem.current));
                // Two or more lines are needed: the bonus request and the server's answer.
                Run(scene, shown, () => !bonusGame.gameObject.activeSelf && scene.Events.Contains(SlotMachineEvent.Spin_ResultPresentMatured) && sent.Count >= 2);
                Assert.Equal(new[] { PopOutController.PopOutType.BonusGameStarter, PopOutController.PopOutType.BonusGame }, shown);
                var request = sent.First(line => line.Contains(" POST ")); // the bonus game's report and the server's answer
                Assert.Contains("/SlotService/Bonus", request);
                // The prefix up to and including the first ']' is the connector's tag. The last
                // line with that tag is taken as the answer and must carry "Status":200.
                Assert.Contains("\"Status\":200", sent.Last(line => line.StartsWith(request.Substring(0, request.IndexOf(']') + 1))));
                var account = host.Accounts.Login("P744");
                // A single round means the bonus was paid within the spin that drew it, with
                // round[1] at least 50.
                Assert.True(account.Rounds.Count == 1 && account.Rounds[0][1] >= 50, "the bonus paid with the spin that drew it");
                Assert.Equal((long)account.Balance, scene.Controller.SlotDataHandler.CoinBalance); // the bonus in the balance as the game ends
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
