/*
 * Checks LoopScale's timing frame by frame: the scale holds at its low value through the start
 * delay, then rises toward the high value and falls back again.
 */
using System.Reflection;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.Build
{
    [Collection("Engine")]
    public class FrameLoopTests
    {

        [Fact]
        public void LoopScaleWaitsForItsStartDelayThenPulsesTheScale()
        {
            EngineLoop.Reset();
            var go = new GameObject("Pulse");
            // Kept inactive while the private fields are set by reflection, so the component first
            // runs with its data in place.
            go.SetActive(false);
            var pulse = go.AddComponent<LoopScale>();
            Set(pulse, "startDelay", 0.5f);
            Set(pulse, "oneIterationDuration", 1f);
            Set(pulse, "lowScaleValue", new Vector3(1f, 1f, 1f));
            Set(pulse, "highScaleValue", new Vector3(2f, 2f, 2f));
            go.SetActive(true);

            EngineLoop.Run(20);
            Assert.Equal(Vector3.one, go.transform.localScale);

            EngineLoop.Run(40);
            Assert.InRange(go.transform.localScale.x, 1.4f, 1.6f);

            EngineLoop.Run(29);
            Assert.InRange(go.transform.localScale.x, 1.95f, 2f);

            // Past the peak, the scale comes back down through the middle range.
            EngineLoop.Run(31);
            Assert.InRange(go.transform.localScale.x, 1.4f, 1.6f);
        }
    }
}
