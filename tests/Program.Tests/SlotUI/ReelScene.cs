/*
 * Assembles by hand the reel and win-line object graph of the UnityUI slot scene, for tests that
 * run without the game's prefabs. Build writes the symbols, wild, win lines and shortest spin into
 * a DefaultSpec. It then creates a ReelController with five reels and its spin, stop and reveal
 * executors, and gives that controller to the ReelFlowHandler. Last, it creates a LineController
 * with a line-by-line presenter and sets it on the win line handler. Templates are created under
 * an inactive Prefabs object. Add creates each component on its own child object and passes
 * MonoBehaviours to Fill; Strip gives each reel an equal-weight strip of all symbol ids.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using static Program.Tests.SlotUI.SlotMachineScene;
using Distribution = ValbeTia.SlotMachine.UnityUI.Reel.SymbolsDistributionHandler;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotUI
{
    /// <summary>
    /// The reels and win lines of the UnityUI slot scene, as its prefabs hold them: one reel set (a ReelController) of
    /// 5 UIBasedReelObjects of 3 rows, spun by a PlainSpinExecutor and stopped reel by reel
    /// (ReelByReelReelResultPresentor with a ReelTopDragReelStopExecutor); symbol prefabs 0..11 (1 the wild, as the game server has them) in the
    /// DefaultSpec with their reel strips; the game server's 25 win lines, shown by a LineController through a LineByLinePresentExecutor
    /// drawing each line through the symbols (PrefabLinePresentInitiator).
    /// </summary>
    internal static class ReelScene
    {
        /// <summary>
        /// Reel geometry shared with the tests: reel x positions and container sizes are multiples
        /// of SymbolSize.
        /// </summary>
        public const int Reels = 5, Rows = 3, Wild = 1;
        public const float SymbolSize = 100f;
        public static readonly int[] SymbolIds = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        /// <summary>The win lines, the row of each reel: the game server's 25.</summary>
        public static readonly int[][] Lines = global::GameServer.SlotService.Lines;

        /// <summary>Fills the flow handler's reels, the win line handler's LineController and the spec's symbols, lines and delay; returns the LineController.</summary>
        public static LineController Build(ReelFlowHandler flow, SlotMachineController.WinLineHandler lines, DefaultSpec spec, Transform holder)
        {
            // The template holder is switched off, so the symbol, line and text templates created
            // under it stay inactive in the hierarchy.
            Transform prefabs = Child("Prefabs", holder);
            prefabs.gameObject.SetActive(false);

            // DefaultSpec: symbols with their prefabs, the wild, the lines, the shortest spin
            Set(spec.SymbolData, "wildIds", new[] { Wild });
            // One entry per id, each with no pay info and its own ReelObjectSymbol template named
            // after the id.
            Set(spec.SymbolData, "symbolPropertieses", SymbolIds.Select(id => new DefaultSpec.Symbol.SymbolProperties
            {
                symbolId = id, payInfos = new DefaultSpec.Symbol.SymbolProperties.PayInfo[0], reelObjectSymbol = Add<ReelObjectSymbol>("Symbol" + id, prefabs)
            }).ToArray());
            // Each row array in Lines, one row per reel, becomes a LineProperties in the same
            // order, so line indexes match the server's.
            Set(spec.LineData, "winLineProperties", Lines.Select(rows => new LineController.LinePropertiesHandler.LineProperties(rows)).ToArray());
            Set(spec.GeneralDelay, "minReelSpinDuration", 0.5f);

            // the reel set
            var reels = Add<ReelController>("Reels", holder);
            var reelObjects = new ReelController.ReelObjectsHandler.ReelObjectProperties[Reels];
            for (int r = 0; r < Reels; r++)
            {
                var reel = Add<UIBasedReelObject>("Reel" + r, reels.transform);
                // Reels / 2 is 2 in integer division, so the five reels sit at x = -200, -100, 0,
                // 100 and 200, centred on reel 2.
                reel.transform.localPosition = new Vector3((r - Reels / 2) * SymbolSize, 0f, 0f);
                reel.spinSpeed = -1500f;
                var container = (RectTransform)Child("Container", reel.transform);
                // The container is one symbol wide and three rows tall: 100 × 300.
                container.sizeDelta = new Vector2(SymbolSize, SymbolSize * Rows);
                Set(reel, "container", container.gameObject);
                Set(reel, "foregroundHolder", Child("Foreground", reel.transform).gameObject);
                Set(reel, "externalEventTriggerer", Add<GenericUnityEventTriggerHandler>("Events", reel.transform));
                reelObjects[r] = new ReelController.ReelObjectsHandler.ReelObjectProperties
                {
                    reelObject = reel, symbolGenerateCount = Rows + 2, defaultSymbolIds = new[] { r + 1, r + 2, r + 3 }
                };
            }
            Set(Get<ReelController.ReelObjectsHandler>(reels, "reelObjectsHandler"), "reelObjectPropertieses", reelObjects);
            Set(reels, "spinExecutor", Add<PlainSpinExecutor>("Spin", reels.transform));
            var presentor = Add<ReelByReelReelResultPresentor>("ResultPresent", reels.transform);
            // The stop executor sits under the presentor and follows an ease-in-out curve over a
            // duration of 0.25 until the reel is fully stopped.
            var stop = Add<ReelTopDragReelStopExecutor>("Stop", presentor.transform);
            Set(stop, "curve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            Set(stop, "durationUntilFullStop", 0.25f);
            Set(presentor, "reelStopExecutor", stop);
            // Reels are revealed left to right, 0 to 4, with a delay of 0.2 between reveals.
            Set(presentor, "reelRevealSequence", Enumerable.Range(0, Reels).ToArray());
            Set(presentor, "delayBetweenReelResultReveal", 0.2f);
            Set(Get<ReelResultPresentHandler>(reels, "resultPresentHandler"), "resultPresentExecutors", new ReelResultPresentExecutor[] { presentor });
            var strips = Get<Distribution>(reels, "symbolsDistributionHandler");
            // The only reel set is keyed Normal, and the default key names that same set.
            Set(strips, "defaultKey", "Normal");
            Set(strips, "reelSetPropertieses", new[]
            {
                new Distribution.ReelSetProperties { key = "Normal", reelPropertieses = Enumerable.Range(0, Reels).Select(_ => Strip()).ToArray() }
            });
            Set(Get<ReelFlowHandler.ReelControllerHandler>(flow, "reelControllerHandler"), "reelControllers", new[] { reels });
            Set(flow, "reelResultMutator", null);

            // the win lines
            var lineController = Add<LineController>("WinLines", holder);
            var executor = Add<LineByLinePresentExecutor>("LinePresent", lineController.transform);
            var initiator = Add<PrefabLinePresentInitiator>("LineInitiator", executor.transform);
            Set(initiator, "linePrefab", Add<LineRenderer>("Line", prefabs));
            Set(executor, "initiator", initiator);
            Set(executor, "amountReporterPrefab", Add<Text>("LineWinAmount", prefabs));
            Set(executor, "externalEventTrigger", Add<GenericUnityEventTriggerHandler>("Events", executor.transform));
            Set(executor, "lineAliveTime", 0.5f);
            Set(executor, "showNextLineInterval", 0.1f);
            // ShowAll runs one full cycle of all lines and OneByOne shows each line once. Normal
            // and Full run both, in that order.
            Set(executor, "actionPropertieses", new[]
            {
                new LineByLinePresentExecutor.ActionGroupVriant { variantKey = LinePresentVariant.ShowAll, actionIdentifiers = new[] { LineByLinePresentExecutor.ActionIdentifier.ShowAllLineCompleteCycle } },
                new LineByLinePresentExecutor.ActionGroupVriant { variantKey = LinePresentVariant.OneByOne, actionIdentifiers = new[] { LineByLinePresentExecutor.ActionIdentifier.ShowLineOneByOneOnce } },
                new LineByLinePresentExecutor.ActionGroupVriant { variantKey = LinePresentVariant.Normal, actionIdentifiers = new[] { LineByLinePresentExecutor.ActionIdentifier.ShowAllLineCompleteCycle, LineByLinePresentExecutor.ActionIdentifier.ShowLineOneByOneOnce } },
                new LineByLinePresentExecutor.ActionGroupVriant { variantKey = LinePresentVariant.Full, actionIdentifiers = new[] { LineByLinePresentExecutor.ActionIdentifier.ShowAllLineCompleteCycle, LineByLinePresentExecutor.ActionIdentifier.ShowLineOneByOneOnce } }
            });
            Set(lineController, "resultPresentExecutor", executor);
            Set(lines, "lineController", lineController);
            return lineController;
        }

        /// <summary>
        /// Each symbol id gets weight 1, so all twelve symbols appear on the strip with equal
        /// weight.
        /// </summary>
        static Distribution.ReelProperties Strip()
        {
            var strip = new Distribution.ReelProperties();
            strip.SetSymbolProperties(SymbolIds.Select(id => new Distribution.ReelProperties.SymbolProperties(id, 1f)).ToArray());
            return strip;
        }

        /// <summary>
        /// Creates an empty object under parent, on which the caller builds its component or reads
        /// its transform.
        /// </summary>
        static Transform Child(string name, Transform parent)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child.transform;
        }

        /// <summary>
        /// Only MonoBehaviours are passed to Fill; other components such as LineRenderer are
        /// returned just as created.
        /// </summary>
        static T Add<T>(string name, Transform parent) where T : Component
        {
            var component = Child(name, parent).gameObject.AddComponent<T>();
            if (component is MonoBehaviour) Fill(component, component.transform);
            return component;
        }
    }
}
