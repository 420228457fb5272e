// Stand-in for Unity's AudioMixer and AudioMixerGroup (UnityEngine.Audio): the mixer keeps
// the value of each parameter set on it, and its groups by name. Nothing is heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        /// <summary>False for a parameter never set, as for one the mixer does not expose.</summary>
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

        /// <summary>The groups whose path contains the sub-path; "Master" is the root of every path.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = string.IsNullOrEmpty(subPath) ? "Master" : subPath;
            if (!groups.ContainsKey(key)) groups[key] = new AudioMixerGroup(this) { name = key.Split('/').Last() };
            return groups.Where(g => g.Key.Contains(key)).Select(g => g.Value).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() : this(new AudioMixer()) { }
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; }
    }

    public enum AudioMixerUpdateMode { Normal, UnscaledTime }
}
