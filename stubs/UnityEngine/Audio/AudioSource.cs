// Stand-in for Unity's AudioSource: it holds its settings and plays its clip on the engine's clock
// (isPlaying stays true until the clip's length has run out, or until stopped when looping). Nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        bool playing, paused;
        float startTime, offset, pausedAt;
        float pitchValue = 1f;
        double scheduledEnd = double.PositiveInfinity;

        public AudioClip clip { get => clipValue; set { if (value != clipValue) { Stop(); clipValue = value; } } }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float pitch
        {
            get => pitchValue;
            set { float t = time; pitchValue = value; if (playing) { offset = t; startTime = Now; } }
        }

        static float Now => Time.unscaledTime;
        float ClipLength => clipValue != null ? clipValue.length : 0f;
        float Elapsed => paused ? pausedAt : offset + (Now - startTime) * Mathf.Abs(pitchValue);

        public bool isPlaying => playing && !paused && clipValue != null && enabled && (loop || Elapsed < ClipLength) && AudioSettings.dspTime < scheduledEnd;

        /// <summary>Seconds into the clip; wraps when looping.</summary>
        public float time
        {
            get
            {
                if (!playing || clipValue == null) return 0f;
                float t = Elapsed;
                return loop && ClipLength > 0f ? t % ClipLength : Mathf.Min(t, ClipLength);
            }
            set { offset = value; startTime = Now; pausedAt = value; }
        }
        public int timeSamples
        {
            get => clipValue == null ? 0 : (int)(time * clipValue.frequency);
            set => time = clipValue == null ? 0f : (float)value / clipValue.frequency;
        }

        public void Play() { playing = true; paused = false; offset = 0f; startTime = Now; scheduledEnd = double.PositiveInfinity; }
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);
        public void PlayDelayed(float delay)
        {
            playing = true; paused = false; offset = -delay; startTime = Now; scheduledEnd = double.PositiveInfinity;
        }
        public void Stop() { playing = false; paused = false; offset = 0f; }
        /// <summary>The clip stops when the audio clock (AudioSettings.dspTime) reaches the time.</summary>
        public void SetScheduledEndTime(double time) => scheduledEnd = time;
        public void Pause() { if (playing && !paused) { pausedAt = Elapsed; paused = true; } }
        /// <summary>
        /// Does nothing in this stub, leaving isPlaying and time as they were; Unity plays the clip
        /// once alongside whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// The engine's unscaled time here; Unity reads the audio system's own sample clock, which
        /// runs apart from the frame clock.
        /// </summary>
        public static double dspTime => Time.unscaledTime;
    }
}
