// Stand-in for Unity's legacy Animation component and its AnimationState: a clip plays for its length on the
// engine's clock (looping clips play until stopped), raising its AnimationEvents as it passes them. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public bool isPlaying => states.Any(s => s.IsRunning);
        public bool IsPlaying(string name) => this[name]?.IsRunning ?? false;

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState(this, clip, newName));
        }
        public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            // This stops every other state whatever its layer, while Unity's default play mode
            // stops only the states in the same layer.
            foreach (AnimationState other in states) if (other != s) other.playing = false;
            s.Start();
            return true;
        }
        /// <summary>
        /// There is no fade. The clip starts at once, as with Play, where Unity blends the state
        /// weights over the fade length.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void Stop() { foreach (AnimationState s in states) s.Stop(); }
        public void Stop(string name) => this[name]?.Stop();
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { if (this[name] != null) this[name].time = 0f; }
        /// <summary>
        /// This does nothing, while Unity's Sample applies the current states' pose at once.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        /// <summary>Each frame: the events of the clips played that the playing time passed since the last frame.</summary>
        internal void RaiseEvents()
        {
            foreach (AnimationState s in states.ToList())
                if (s.playing && s.clip != null)
                {
                    float now = s.time, from = s.sampled;
                    s.sampled = now;
                    s.clip.RaiseEvents(gameObject, from, now, s.Loops);
                }
        }
    }

    [System.Serializable]
    public class AnimationState
    {
        Animation owner;
        float startTime, startOffset;
        float speedValue = 1f;
        internal bool playing;
        internal float sampled;

        AnimationState() { }
        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner; this.clip = clip; this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public bool enabled { get => IsRunning; set { if (value) Start(); else playing = false; } }

        public float speed
        {
            get => speedValue;
            set { float t = time, passed = sampled; speedValue = value; time = t; sampled = passed; }
        }
        /// <summary>Seconds into the clip, advancing with the engine's clock while it plays.</summary>
        public float time
        {
            get => playing ? startOffset + (Time.time - startTime) * speedValue : startOffset;
            set { startOffset = value; startTime = Time.time; sampled = value - AnimationClip.Epsilon; }
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }

        internal bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
        internal bool IsRunning => playing && owner.enabled && (Loops || time < length);

        internal void Start() { playing = true; startOffset = 0f; startTime = Time.time; sampled = -AnimationClip.Epsilon; }
        internal void Stop() { playing = false; startOffset = 0f; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;
        public AnimationEvent[] events { get => eventList.ToArray(); set { eventList.Clear(); if (value != null) eventList.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
        internal const float Epsilon = 1e-4f;

        /// <summary>
        /// Sends the events whose time the playing passed, in (from, to] seconds of play: once for a clip that plays
        /// once (up to its end), each round for a looping one.
        /// </summary>
        internal void RaiseEvents(GameObject target, float from, float to, bool loops)
        {
            if (eventList.Count == 0 || to <= from) return;
            List<AnimationEvent> ordered = eventList.OrderBy(e => e.time).ToList();
            if (!loops || length <= Epsilon)
            {
                foreach (AnimationEvent e in ordered) if (e.time > from && e.time <= to) e.Send(target);
                return;
            }
            for (float round = Mathf.Floor(from / length) * length; round <= to; round += length)
                foreach (AnimationEvent e in ordered) if (round + e.time > from && round + e.time <= to) e.Send(target);
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }

        /// <summary>Calls the event's function on the object's scripts, with the parameter its signature takes.</summary>
        internal void Send(GameObject target)
        {
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                System.Type p = EngineLoop.FindMethod(mb.GetType(), functionName, 1)?.GetParameters()[0].ParameterType;
                object arg = p == null ? null : p == typeof(float) ? floatParameter : p == typeof(int) ? intParameter
                    : p == typeof(string) ? stringParameter : p == typeof(AnimationEvent) ? this : (object)objectReferenceParameter;
                EngineLoop.CallByName(mb, functionName, arg);
            }
        }
    }

}
