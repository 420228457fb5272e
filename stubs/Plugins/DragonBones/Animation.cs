// Stand-in for the DragonBones plug-in's Animation: plays the armature's animations by name. Each play runs for
// its length in frames at its frame rate on the engine's clock; when it has played its times, the armature raises
// EventObject.COMPLETE. An animation the armature's data does not hold (no art here) plays as a blank of no length.
using System.Collections.Generic;
using System.Linq;

namespace DragonBones
{
    public class Animation
    {
        readonly UnityArmatureComponent armature;
        readonly List<AnimationState> states = new List<AnimationState>();
        public readonly AnimationDataMap animations = new AnimationDataMap();

        internal Animation(UnityArmatureComponent armature) { this.armature = armature; }

        public AnimationState GetState(string name) => states.LastOrDefault(s => s.name == name);

        public AnimationState Play(string animationName, int playTimes = -1) =>
            FadeIn(animationName, 0f, playTimes, 0, null, AnimationFadeOutMode.All);

        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0,
            string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            AnimationData data = animations[animationName] ?? new AnimationData(animationName, 0);
            if (fadeOutMode == AnimationFadeOutMode.SameLayerAndGroup) states.RemoveAll(s => s.layer == layer && s.group == group);
            else states.Clear();
            var state = new AnimationState(data, playTimes < 0 ? (int)data.playTimes : playTimes, layer, group);
            states.Add(state);
            return state;
        }

        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1)
        {
            AnimationState state = Play(animationName, playTimes);
            state?.Seek(time);
            return state;
        }
        public AnimationState GotoAndPlayByFrame(string animationName, uint frame = 0, int playTimes = -1) =>
            GotoAndPlayByTime(animationName, FrameTime(animationName, frame), playTimes);
        public AnimationState GotoAndPlayByProgress(string animationName, float progress = 0f, int playTimes = -1) =>
            GotoAndPlayByTime(animationName, (animations[animationName]?.duration ?? 0f) * progress, playTimes);

        public AnimationState GotoAndStopByTime(string animationName, float time = 0f)
        {
            AnimationState state = GotoAndPlayByTime(animationName, time, 1);
            state?.Stop();
            return state;
        }
        public AnimationState GotoAndStopByFrame(string animationName, uint frame = 0) =>
            GotoAndStopByTime(animationName, FrameTime(animationName, frame));

        /// <summary>Stops the named animation, or every animation when the name is null.</summary>
        public void Stop(string animationName = null)
        {
            foreach (AnimationState s in states)
                if (animationName == null || s.name == animationName) s.Stop();
        }

        float FrameTime(string animationName, uint frame)
        {
            AnimationData data = animations[animationName];
            return data != null && data.frameRate > 0 ? (float)frame / data.frameRate : 0f;
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToList())
            {
                bool wasCompleted = s.Completed;
                s.Advance(dt);
                if (!wasCompleted && s.Completed) armature.Dispatch(EventObject.COMPLETE, s);
            }
        }
    }
}
