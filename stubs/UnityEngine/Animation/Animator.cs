// Stand-in for Unity's Animator (Mecanim): it holds its parameters and the state each layer plays; a trigger with a
// transition in its controller enters the transition's state; the state's normalizedTime advances with the engine's
// clock, and the events of the state's clip (the controller's clip of the state's name) are raised as the playing
// passes them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal const float DefaultStateLength = 1f;

        class LayerState
        {
            public string Name;
            public float StartTime, StartNormalized, Length = DefaultStateLength, Sampled;
        }

        readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        float speedValue = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>Changing the speed keeps the progress reached so far.</summary>
        public float speed
        {
            get => speedValue;
            set
            {
                foreach (LayerState s in layers.Values) { s.StartNormalized = Normalized(s); s.StartTime = Time.time; }
                speedValue = value;
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        int Hash(string name) { int h = StringToHash(name); hashNames[h] = name; return h; }

        float Normalized(LayerState s) => s.StartNormalized + (Time.time - s.StartTime) * speedValue / s.Length;

        void Restart(int layer, string state, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            float length = DefaultStateLength;
            AnimationClip clip = FindClip(state);
            if (clip != null && clip.length > 0f) length = clip.length;
            float start = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            layers[layer] = new LayerState { Name = state, StartTime = Time.time, StartNormalized = start, Length = length, Sampled = start * length - AnimationClip.Epsilon };
        }

        /// <summary>Each frame: the events of each layer's clip that the playing passed since the last frame; an animator that no
        /// script has played enters its controller's default state, where it has one, as Unity's does once enabled.</summary>
        internal void RaiseEvents()
        {
            if (layers.Count == 0 && runtimeAnimatorController?.defaultState != null) Restart(0, runtimeAnimatorController.defaultState, 0f);
            foreach (LayerState s in new List<LayerState>(layers.Values))
            {
                AnimationClip clip = FindClip(s.Name);
                if (clip == null) continue;
                float now = Normalized(s) * s.Length, from = s.Sampled;
                s.Sampled = now;
                clip.RaiseEvents(gameObject, from, now, clip.isLooping);
            }
        }

        AnimationClip FindClip(string state)
        {
            if (runtimeAnimatorController == null || state == null) return null;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                if (c != null && c.name == state) return c;
            return null;
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime) && layers.TryGetValue(layer < 0 ? 0 : layer, out LayerState s) && s.Name == stateName) return;
            Hash(stateName);
            Restart(layer, stateName, normalizedTime);
        }
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(NameOf(stateNameHash), layer, normalizedTime);

        /// <summary>
        /// The transition duration is ignored. The state starts at once with no blending, where
        /// Unity blends the two states over that duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName, -1, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateHashName, layer, normalizedTimeOffset);

        string NameOf(int hash) => hashNames.TryGetValue(hash, out string n) ? n : hash.ToString();

        public void SetTrigger(string name) => SetTrigger(Hash(name));
        /// <summary>A trigger that the controller has a transition on enters the transition's state (the transition takes it); else it stays set.</summary>
        public void SetTrigger(int id)
        {
            foreach (KeyValuePair<string, string> transition in runtimeAnimatorController?.triggers ?? new Dictionary<string, string>())
                if (StringToHash(transition.Key) == id) { Restart(0, transition.Value, 0f); return; }
            bools[id] = true;
        }
        public void ResetTrigger(string name) => bools[Hash(name)] = false;
        public void ResetTrigger(int id) => bools[id] = false;
        public void SetBool(string name, bool value) => bools[Hash(name)] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
        public void SetInteger(string name, int value) => ints[Hash(name)] = value;
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;
        public void SetFloat(string name, float value) => floats[Hash(name)] = value;
        public void SetFloat(int id, float value) => floats[id] = value;
        /// <summary>
        /// Damping is ignored and the value is set at once, where Unity moves the parameter toward
        /// it over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!layers.TryGetValue(layerIndex, out LayerState s)) return new AnimatorStateInfo(null, 0f, DefaultStateLength, speedValue);
            return new AnimatorStateInfo(s.Name, Normalized(s), s.Length, speedValue);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = layers.TryGetValue(layerIndex, out LayerState s) ? FindClip(s.Name) : null;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip, 1f) };
        }

        /// <summary>Drops the states played and the parameters set, as a fresh bind of the controller does.</summary>
        public void Rebind()
        {
            layers.Clear(); floats.Clear(); ints.Clear(); bools.Clear();
        }
        /// <summary>
        /// This only moves each layer's start time back by deltaTime so that its time runs ahead.
        /// Unlike Unity's manual update, it evaluates no transitions and raises no events.
        /// </summary>
        public void Update(float deltaTime)
        {
            foreach (LayerState s in layers.Values) s.StartTime -= deltaTime;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        internal AnimatorStateInfo(string name, float normalizedTime, float length, float speed)
        {
            this.name = name; this.normalizedTime = normalizedTime; this.length = length; this.speed = speed;
        }
        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        /// <summary>
        /// These are fixed values, where Unity's report the state's speed multiplier parameter and
        /// whether its motion loops.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(name);
        public int fullPathHash => Animator.StringToHash("Base Layer." + name);
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public struct AnimatorClipInfo
    {
        public AnimatorClipInfo(AnimationClip clip, float weight) { this.clip = clip; this.weight = weight; }
        public AnimationClip clip { get; }
        public float weight { get; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        /// <summary>The state a layer enters before any script plays one (the controller's default state; none: it waits).</summary>
        public string defaultState { get; set; }
        /// <summary>The controller's transitions on a trigger: the state each trigger leads to, from any state.</summary>
        public Dictionary<string, string> triggers { get; } = new Dictionary<string, string>();
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
}
