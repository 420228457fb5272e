// Stand-in for the DragonBones plug-in's AnimationState: one play of an animation, advanced by the engine's clock.
namespace DragonBones
{
    public class AnimationState
    {
        public readonly AnimationData animationData;
        public int playTimes;
        public int currentPlayTimes;
        public float timeScale = 1f;
        public readonly string group;
        public readonly int layer;
        float time;
        bool playing = true;

        internal AnimationState(AnimationData data, int playTimes, int layer, string group)
        {
            animationData = data; this.playTimes = playTimes; this.layer = layer; this.group = group;
        }

        public string name => animationData.name;
        public float _duration => animationData.duration;
        public float totalTime => animationData.duration;
        /// <summary>The time within the current play.</summary>
        public float currentTime => _duration > 0f && !isCompleted ? time % _duration : time > _duration ? _duration : time;
        public bool isCompleted => playTimes > 0 && currentPlayTimes >= playTimes;
        public bool isPlaying => playing && !isCompleted;

        public void Play() => playing = true;
        public void Stop() => playing = false;

        internal void Seek(float seconds) { time = seconds; currentPlayTimes = _duration > 0f ? (int)(time / _duration) : 0; }

        /// <summary>Moves the play on; returns the plays that ended during the step.</summary>
        internal int Advance(float dt)
        {
            if (!isPlaying) return 0;
            time += dt * timeScale;
            int ended = _duration > 0f ? (int)(time / _duration) : 1;
            if (playTimes > 0 && ended > playTimes) ended = playTimes;
            int newly = ended - currentPlayTimes;
            currentPlayTimes = ended;
            if (isCompleted) time = _duration * playTimes;
            return newly;
        }
    }
}
