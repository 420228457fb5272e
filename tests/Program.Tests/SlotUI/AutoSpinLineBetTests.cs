using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class AutoSpinLineBetTests
    {
        [Fact]
        public void LineBetIsKeptWhenOfferedAndAutoSpinRequestsEachSpinAfterItsDelayThenEnds()
        {
            var scene = new SlotMachineScene(withController: false);
            var authority = scene.Root.AddComponent<EventDispatcher>();
            scene.Root.SetActive(true);
            var events = new List<SlotMachineEvent>();
            var data = new SlotDataController();
            data.AuthorizeEventDispatcher((id, parameters) => events.Add(id), null);
            data.Setup(false, (checker, value) => { }, authority);
            data.TotalLines = 25;
            data.SetAvailableBetAmounts(new long[] { 10, 20, 50 }, authority);
            data.SetLineBet(20, authority);

            var shownTotalBets = new List<long>();
            var lineBet = new SlotMachineController.LineBetHandler();
            lineBet.AuthorizeEventDispatcher((id, parameters) => events.Add(id), null);
            lineBet.Setup(new List<CrucialEventConditionChecker.CrucialEventType>(), data, (amount, enforce) =>
            {
                data.SetLineBet(amount, authority);
                shownTotalBets.Add(data.TotalBet);
            }, authority);

            var autoSpin = new SlotMachineController.AutoSpinHandler();
            autoSpin.Setup(authority);
            var requests = new List<(int, object, float)>();
            var remaining = new List<int>();
            bool ended = false;
            autoSpin.requestSpinAction += (type, parameter) =>
            {
                requests.Add((type, parameter, Time.time));
                autoSpin.AutoSpinNextInterationHandler(0.5f);
            };
            autoSpin.spinCountChangedCallback += remaining.Add;
            autoSpin.autoSpinFinishedCallback += () => ended = true;

            autoSpin.ExecuteAutoSpin(3, (int)NetworkRequestHandler.RequestType.Spin, data.LineBet);
            EngineLoop.RunUntil(() => ended, 600);

            Assert.Equal(new[] { 500L }, shownTotalBets);
            Assert.Contains(SlotMachineEvent.Generic_TotalBetAmountUpdated, events);
            Assert.Equal(3, requests.Count);
            Assert.All(requests, r => Assert.Equal(((int)NetworkRequestHandler.RequestType.Spin, (object)20L), (r.Item1, r.Item2)));
            Assert.True(requests[2].Item3 - requests[1].Item3 >= 0.5f);
            Assert.Equal(new[] { 3, 2, 1, 0 }, remaining);
            Assert.False(autoSpin.IsAutoSpining());
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
