// Stand-in for the DragonBones plug-in's AnimationState: one play of an animation, advanced by the engine's clock.
namespace DragonBones
{
    public class AnimationState
    {
        readonly AnimationData animationData;
        readonly int playTimes;
        int currentPlayTimes;
        internal readonly string group;
        internal readonly int layer;
        float time;
        bool playing = true;

        internal AnimationState(AnimationData data, int playTimes, int layer, string group)
        {
            animationData = data; this.playTimes = playTimes; this.layer = layer; this.group = group;
        }

        public string name => animationData.name;
        public float _duration => animationData.duration;
        /// <summary>The time within the current play.</summary>
        public float currentTime => _duration > 0f && !Completed ? time % _duration : time > _duration ? _duration : time;
        public bool isPlaying => playing && !Completed;

        internal bool Completed => playTimes > 0 && currentPlayTimes >= playTimes;
        internal void Stop() => playing = false;

        internal void Seek(float seconds) { time = seconds; currentPlayTimes = _duration > 0f ? (int)(time / _duration) : 0; }

        /// <summary>Moves the play on and counts the plays that have ended.</summary>
        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            int ended = _duration > 0f ? (int)(time / _duration) : 1;
            currentPlayTimes = playTimes > 0 ? System.Math.Min(ended, playTimes) : ended;
            if (Completed) time = _duration * playTimes;
        }
    }
}
