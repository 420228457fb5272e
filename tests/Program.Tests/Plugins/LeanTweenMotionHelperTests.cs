/*
 * Checks LeanTweenMotionHelper's chained moves and its kill. Helper sets the private
 * defaultDuration through reflection, and each test counts completions, starts a move and steps
 * EngineLoop at what the counts treat as 60 frames a second.
 */
using System.Reflection;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Xunit;

namespace Program.Tests.Plugins
{
    [Collection("Engine")]
    public class LeanTweenMotionHelperTests
    {
        static LeanTweenMotionHelper Helper(float duration)
        {
            var helper = new GameObject("Mover").AddComponent<LeanTweenMotionHelper>();
            // The tests treat this duration as the whole chain's length, which is split among its
            // moves.
            typeof(LeanTweenMotionHelper).GetField("defaultDuration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(helper, duration);
            return helper;
        }

        [Fact]
        public void ChainedMovesRunOneAfterAnotherThenReportCompletion()
        {
            EngineLoop.Reset();
            LeanTweenMotionHelper helper = Helper(1f);
            int completed = 0;
            helper.SetCompletedCallback(() => completed++);

            // the helper's 1 s split between the two moves: the first ends at 0.5 s, the second at 1 s
            helper.TweenMoveLocalPoses(new[] { new Vector3(10f, 0f, 0f), new Vector3(10f, 20f, 0f) });

            // 45 frames is 0.75 s: the first move has ended at 0.5 s, so x is 10, but y is still
            // short of 20.
            EngineLoop.Run(45);
            Vector3 p = helper.transform.localPosition;
            Assert.Equal(10f, p.x, 3);
            Assert.True(p.y < 20f);
            Assert.Equal(0, completed);

            // Seventy frames in all passes 1 s, so the last position is reached and the callback
            // has run exactly once.
            EngineLoop.Run(25);
            Assert.Equal(new Vector3(10f, 20f, 0f), helper.transform.localPosition);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void KillTweenStopsTheMoveWhereItIsAndNeverCompletes()
        {
            EngineLoop.Reset();
            LeanTweenMotionHelper helper = Helper(1f);
            int completed = 0;
            helper.SetCompletedCallback(() => completed++);

            helper.TweenMoveWorldPoses(new[] { new Vector3(0f, 30f, 0f) });
            EngineLoop.Run(30);
            helper.KillTween();
            // After 60 more frames the killed move leaves y where it stopped and never calls back.
            float stoppedAt = helper.transform.position.y;
            EngineLoop.Run(60);

            Assert.Equal(stoppedAt, helper.transform.position.y);
            Assert.Equal(0, completed);
        }
    }
}
