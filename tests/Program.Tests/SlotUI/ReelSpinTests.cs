/*
 * Runs the UnityUI reels and win lines end to end without a SlotMachineController. ReelScene
 * builds the objects, and the test wires the ReelFlowHandler and WinLineHandler callbacks into
 * counters and lists. It then spins, feeds in a result with one winning line through a wild, and
 * steps the engine loop until the reels stop and the line presentation completes. The assertions
 * cover the order of spin states, which symbol each reel shows and where, and which line points
 * are highlighted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using Xunit;
using Executor = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using LineShown = ValbeTia.SlotMachine.UnityUI.Line.LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class ReelSpinTests
    {
        /// <summary>
        /// The UnityUI reels and win lines joined as SlotMachineController's Awake joins them (SetupLine, SetupReel),
        /// the login's last result set on the reels, then a spin as RequestSpin and RequestShowReelResultCoroutine run
        /// it: the reels spin for the spec's shortest time, stop reel by reel on the result, the display-finished
        /// callback comes, and the LineController shows the winning line through the wild, one line at a time, to its end.
        /// </summary>
        [Fact]
        public void ReelsStopOnTheResultAndTheWinningLineIsShown()
        {
            var scene = new SlotMachineScene(withController: false);
            var flow = scene.Root.AddComponent<ReelFlowHandler>();
            SlotMachineScene.Fill(flow, scene.Root.transform);
            var lines = new SlotMachineController.WinLineHandler();
            var spec = new DefaultSpec();
            SlotMachineScene.Fill(lines, scene.Root.transform);
            SlotMachineScene.Fill(spec, scene.Root.transform);
            ReelScene.Build(flow, lines, spec, scene.Root.transform);
            scene.Start();
            // Build gave the flow handler a single reel controller, which is read back here to
            // inspect its reels.
            ReelController reels = TestKit.Get<ReelFlowHandler.ReelControllerHandler>(flow, "reelControllerHandler").reelControllers[0];
            // a climax on two 3s, its delay variants kept while the presentor's climax is switched off: the reels stop at the plain delay
            TestKit.Set(spec.SymbolData, "climaxInfos", new[] { new DefaultSpec.Symbol.ClimaxInfo { ids = new[] { 3 }, activeReelIndexes = new[] { 0, 1, 2, 3, 4 }, countRequiredToTrigger = 2 } });
            TestKit.Set(reels.GetComponentInChildren<ReelByReelReelResultPresentor>().ReelClimaxHandler, "delayVariants", new[] { 1f });

            // Awake: PreInitializeComponentChecking, SetupLine, SetupReel
            int linesCompleted = 0, reelsStarted = 0, readyToPresent = 0, displayFinished = 0;
            var linesAppeared = new List<(WinPresentController.WinShowPropertiesSet.Properties[] lines, WinPresentController.WinSymbolProperties[][] symbols)>();
            var shownIndividually = new List<object[]>();
            var presentStates = new List<ReelResultPresentExecutor.ExecutorState>();
            // Reel controllers are constructed first because lines.Setup takes the total reel
            // count from the flow handler at the moment it is called.
            flow.ConstructReelControllers();
            lines.AuthorizeEventDispatcher((id, parameters) => { }, null);
            // The completion callback counts finished line presentations, and the appeared
            // callback records each shown line set with its winning symbols.
            lines.Setup(flow.GetTotalReelsCounts(), spec.LineData.WinLinePorperties, spec.SymbolData.WildIds, flow.GetResultSymbolIdsWithLastState,
                flow.GetSymbolPosition, flow.IsTargetedSymbolIsSymbolType, flow.GetSymbolObject, () => linesCompleted++, flow.GetSymbolObjects,
                (variant, shown, symbols) => linesAppeared.Add((shown, symbols)), flow.SetBackgroundSymbolsState);
            lines.RegisterLineExecutorEvent(PresentExecutorActionIdentifier.ShowIndividual, parameters => shownIndividually.Add(parameters));
            // Reel start, ready-to-present and display-finished are counted, and each executor
            // state is recorded in order. Reel count changes are forwarded to the line handler.
            flow.SetupCallbacks(() => reelsStarted++, () => readyToPresent++, () => displayFinished++, (symbol, state) => { }, presentStates.Add, lines.UpdateTotalReelsCount);
            flow.Setup(spec.SymbolData.GetReelObjectSymbols().ToArray(), spec.SymbolData.GetSymbolsClimaxInfos().ToArray(), spec.GeneralDelay.MinReelSpinDuration);
            // All 25 server lines were loaded from the spec.
            Assert.Equal(ReelScene.Lines.Length, lines.TotalLines());

            // login: the last spin result on the reels
            int[][] last = { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7, 8, 1 }, new[] { 2, 3, 4 }, new[] { 5, 6, 7 } };
            flow.SetupReelsForegroundSymbols(new ReelResultData(last, null));
            // GetSymbolIds(0) returns controller 0's foreground ids in the same reel-by-row layout
            // as the array given.
            Assert.Equal(last, flow.GetSymbolIds(0));

            // RequestSpin → RequestSpinReels, the result answered, then RequestShowReelResultCoroutine
            flow.RequestSpinReels(ReelSpinExecutor.SpinVariant.NormalSpin);
            // The spin must both start and reach its shortest duration before a result is shown.
            Assert.True(EngineLoop.RunUntil(() => reelsStarted == 1 && readyToPresent == 1, 120), "the reels did not start or reach their shortest spin");
            Assert.True(reels.GetReelObjects().All(reel => reel.Spinning));
            // line 0 (the middle row): 3, wild, 3 from the left
            int[][] result = { new[] { 5, 3, 7 }, new[] { 9, 1, 6 }, new[] { 2, 3, 8 }, new[] { 4, 6, 1 }, new[] { 7, 2, 5 } };
            var reelResult = new ReelResultData(result, null);
            lines.ProcessWinLineNetworkRequest(new[] { new Executor.WinLineSetformat(0, new[] { new Executor.WinLineFormat(30, 1, 0, 3, 3, null) }) }, new Executor.WinScatterSetFormat[0]);
            flow.ApplyReelResult(reelResult);
            // The hits hold one list of (reel, row) positions per winning line.
            List<Vector2>[] hit = lines.GetHittedLocationIndexes();
            flow.ShowReelResult(reelResult, ReelResultPresentExecutor.PresentVariant.Normal, hit, true,
                new[] { ReelResultPresentExecutor.ExecutorState.Spinning, ReelResultPresentExecutor.ExecutorState.Stopping, ReelResultPresentExecutor.ExecutorState.Stopped }, new object[] { null });
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(2, 1) }, hit[0]);

            Assert.True(EngineLoop.RunUntil(() => displayFinished == 1, 600), "the reels did not finish showing the result");
            // The recorded states match the sequence requested from ShowReelResult, in the same
            // order.
            Assert.Equal(new[] { ReelResultPresentExecutor.ExecutorState.Spinning, ReelResultPresentExecutor.ExecutorState.Stopping, ReelResultPresentExecutor.ExecutorState.Stopped }, presentStates);
            Assert.Equal(result, flow.GetSymbolIds(0));
            foreach (ReelObject reel in reels.GetReelObjects())
            {
                Assert.False(reel.Spinning);
                List<ReelObjectSymbol> shown = reel.GetForegroundSymbolObjects();
                for (int row = 0; row < ReelScene.Rows; row++)
                {
                    Assert.Equal(result[reel.ReelIndex][row], shown[row].Id);
                    Assert.True(shown[row].gameObject.activeInHierarchy);
                    // Each shown symbol sits at its slot's y position, to three decimal places.
                    Assert.Equal(reel.GetSlotIndexPos(row).y, shown[row].transform.localPosition.y, 3);
                }
            }

            // the win lines, one by one
            lines.PresentWinLines(LinePresentVariant.OneByOne);
            // The presentation completes once, for the single winning line.
            Assert.True(EngineLoop.RunUntil(() => linesCompleted == 1, 600), "the line presentation did not complete");
            var line = Assert.Single(linesAppeared);
            Assert.Equal((0, 3, 30), (line.lines[0].lineIndex, line.lines[0].winSymbolId, line.lines[0].coinWin));
            // The wild on reel 1 is reported with its own id, 1, while the line's symbol is 3.
            Assert.Equal(new[] { (3, 0, 1), (1, 1, 1), (3, 2, 1) }, line.symbols[0].Select(s => (s.symbolId, s.reelIndex, s.posIndex)));
            var individual = Assert.Single(shownIndividually);
            var points = ((LineShown)individual[0]).pointObjects;
            // The line's points cover the middle row of all five reels: 3, 1, 3, 6, 2.
            Assert.Equal(result.Select(reel => reel[1]), points.Select(p => p.symbolObject.Id));
            // Only the two 3s are highlighted; the wild and the reels past the win are not.
            Assert.Equal(new[] { true, false, true, false, false }, points.Select(p => p.isHighlight));
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
