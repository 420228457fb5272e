// Stand-in for Unity's AudioMixer, AudioMixerGroup and AudioMixerSnapshot (UnityEngine.Audio): the mixer keeps
// the value of each parameter set on it, and its groups and snapshots by name. Nothing is heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        /// <summary>False for a parameter never set, as for one the mixer does not expose.</summary>
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        public bool ClearFloat(string name) => parameters.Remove(name);

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!snapshots.TryGetValue(name, out AudioMixerSnapshot s)) snapshots[name] = s = new AudioMixerSnapshot(this) { name = name };
            return s;
        }

        /// <summary>The groups whose path contains the sub-path; "Master" is the root of every path.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = string.IsNullOrEmpty(subPath) ? "Master" : subPath;
            if (!groups.ContainsKey(key)) groups[key] = new AudioMixerGroup(this) { name = key.Split('/').Last() };
            return groups.Where(g => g.Key.Contains(key)).Select(g => g.Value).ToArray();
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots != null && snapshots.Length > 0) currentSnapshot = snapshots[0];
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() : this(new AudioMixer()) { }
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; }
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }

    public enum AudioMixerUpdateMode { Normal, UnscaledTime }
}
