/*
 * Builds a crucial-event checker with three prioritised events and drives it through a
 * SlotDataController, whose update callback forwards each changed key and value to the checker.
 * The events are BigWin at a win ratio of 5 or more, Jackpot at a jackpot type of 0 or more, and
 * FreeSpin at a free spin count above 0. A line win is applied, then a jackpot. The test checks
 * which events are pending after each step and the order in which they are retrieved.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;
using Checker = ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;
using Executor = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class CrucialEventTriggerTests
    {
        /// <summary>
        /// Builds one event with a single condition. The left side reads the checker's tracked
        /// value for key, and the right side is the constant value, compared by comparer.
        /// </summary>
        private static Checker.CrucialEventProperties Event(Checker.CrucialEventType type, int priority, Checker.ConditionChecker key, Checker.ConditionType comparer, float value)
        {
            return new Checker.CrucialEventProperties
            {
                crucialEvent = type, priorityIdentifier = priority,
                conditions = new[]
                {
                    new Checker.CrucialEventProperties.ConditionProperties
                    {
                        leftChecker = new Checker.CheckerEntity(key, -1), comparer = comparer,
                        rightChecker = new Checker.CheckerEntity(Checker.ConditionChecker.Undefined, value)
                    }
                }
            };
        }

        [Fact]
        public void SpinDataTriggersJackpotThenBigWinByPriorityAndNotTheFreeSpinItLacks()
        {
            var scene = new SlotMachineScene(withController: false);
            var checker = scene.Root.AddComponent<Checker>();
            TestKit.Set(checker, "crucialEventPropertieses", new[]
            {
                Event(Checker.CrucialEventType.BigWin, 1, Checker.ConditionChecker.WinAmountRatio, Checker.ConditionType.MoreThanOrEquals, 5),
                Event(Checker.CrucialEventType.Jackpot, 2, Checker.ConditionChecker.JackpotType, Checker.ConditionType.MoreThanOrEquals, 0),
                Event(Checker.CrucialEventType.FreeSpin, 3, Checker.ConditionChecker.TotalFreeSpinCount, Checker.ConditionType.MoreThan, 0)
            });
            // With no condition checkers of its own, only the three events above are evaluated.
            TestKit.Set(checker, "conditionCheckerPropertieses", new Checker.ConditionCheckerProperties[0]);
            scene.Root.SetActive(true);
            checker.Setup();

            var data = new SlotDataController();
            data.AuthorizeEventDispatcher((id, parameters) => { }, null);
            // Each value the data controller updates is passed to UpdateChecker. This is how the
            // events see the win ratio, jackpot type and free spin count.
            data.Setup(false, (key, value) => checker.UpdateChecker(key, value), checker);
            data.TotalLines = 25;
            // A line bet of 4 over 25 lines is a total bet of 100. The 1200 win below is then a
            // ratio of 12, at or above BigWin's 5.
            data.SetLineBet(4, checker);
            var line = new Executor.WinLineFormat(1200, 1, 3, 5, 7, null);
            data.ApplyWinData(1200, new[] { new Executor.WinLineSetformat(0, new[] { line }) }, new Executor.WinScatterSetFormat[0], new SlotDataController.BonusData(), checker);
            // Peeking leaves the event queued: BigWin is still returned by the retrieve below.
            Assert.Equal(new[] { Checker.CrucialEventType.BigWin }, checker.PeekTriggeredEvent());

            data.ApplyJackpotData(new SlotDataController.JackpotData { type = 1, amount = 5000 }, checker);
            // After the jackpot, both events come out: Jackpot (priority 2) before BigWin
            // (priority 1). FreeSpin needs a free spin count above 0, which nothing in this test
            // sets.
            var triggered = checker.RetreiveTriggeredEvent().ConvertAll(e => e.crucialEvent);

            Assert.Equal(12f, data.WinRatio);
            Assert.Equal(new[] { Checker.CrucialEventType.Jackpot, Checker.CrucialEventType.BigWin }, triggered);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
