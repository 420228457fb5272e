// Stand-in for Unity's AudioClip: a clip of a given number of samples at a frequency, whose samples are kept.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];

        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream flag is ignored here; in Unity, a streamed clip fetches its data on demand
        /// instead of holding it.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
            clip.name = name;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (start >= data.Length) return false;
            Array.Copy(data, start, buffer, 0, Math.Min(buffer.Length, data.Length - start));
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (start >= data.Length) return false;
            Array.Copy(buffer, 0, data, start, Math.Min(buffer.Length, data.Length - start));
            return true;
        }
    }
}
