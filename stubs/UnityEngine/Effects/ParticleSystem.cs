// Stand-in for Unity's ParticleSystem and its modules: the system holds its settings and plays on the engine's
// clock for its duration plus the particles' lifetime (until stopped when looping). Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [System.Serializable]
        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f, rateOverTime = 10f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true, sheetEnabled;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay = 0f, startRotation = 0f, startFrame = 0f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public Vector3 shapeScale = Vector3.one;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
        }

        Settings settings = new Settings();
        bool playing, paused;
        float startTime, offset, pausedAt, stopTime = float.NegativeInfinity;

        public MainModule main => new MainModule(settings);
        public EmissionModule emission => new EmissionModule(settings);
        public ShapeModule shape => new ShapeModule(settings);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(settings);

        /// <summary>
        /// Elapsed time is offset plus the clock time since startTime times simulationSpeed, so
        /// changing simulationSpeed mid-play also rescales time already past: after 4 s at speed 1,
        /// setting speed 2 makes it read 8 s. Unity applies a new speed only to the frames that
        /// follow.
        /// </summary>
        float Elapsed => paused ? pausedAt : offset + (Time.time - startTime) * settings.simulationSpeed;
        /// <summary>
        /// Only the start lifetime's maximum counts, so after Stop the system counts as alive for
        /// exactly that span, scaled by simulationSpeed. Unity waits for the particles actually
        /// emitted, each with its own lifetime.
        /// </summary>
        float Lifetime => settings.startLifetime.constantMax;

        /// <summary>Seconds into the current cycle.</summary>
        public float time { get => settings.loop && settings.duration > 0f ? Elapsed % settings.duration : Mathf.Min(Elapsed, settings.duration); set { offset = value; startTime = Time.time; pausedAt = value; } }
        public bool isPlaying => playing && !paused && (settings.loop || Elapsed < settings.duration + Lifetime);
        public bool isStopped => !paused && !isPlaying && (Time.time - stopTime) * settings.simulationSpeed >= Lifetime;

        [System.Obsolete] public Color startColor { get => settings.startColor.color; set => settings.startColor = value; }
        [System.Obsolete] public float startSize { get => settings.startSize.constant; set => settings.startSize = value; }
        [System.Obsolete] public float startSpeed { get => settings.startSpeed.constant; set => settings.startSpeed = value; }
        [System.Obsolete] public float startLifetime { get => settings.startLifetime.constant; set => settings.startLifetime = value; }
        [System.Obsolete] public float duration => settings.duration;
        [System.Obsolete] public bool loop { get => settings.loop; set => settings.loop = value; }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.paused) { p.paused = false; p.offset = p.pausedAt; p.startTime = Time.time; }
                else if (!p.isPlaying) { p.playing = true; p.offset = 0f; p.startTime = Time.time; }
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                bool clear = stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear;
                if (p.playing) p.stopTime = clear ? float.NegativeInfinity : Time.time;
                p.playing = false; p.paused = false;
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.playing && !p.paused) { p.pausedAt = p.Elapsed; p.paused = true; }
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.stopTime = float.NegativeInfinity; } }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Systems(withChildren).Any(p => !p.isStopped);
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        /// <summary>Advances the system by t seconds and leaves it paused there.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep = true)
        {
            // fixedTimeStep is ignored and the time jumps straight to the target, where Unity
            // advances the simulation in fixed-delta steps when it is true.
            foreach (ParticleSystem p in Systems(withChildren))
            {
                float from = restart || !p.playing ? 0f : p.Elapsed;
                p.playing = true; p.paused = true; p.pausedAt = from + t;
            }
        }

        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => s.scalingMode; set => s.scalingMode = value; }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(Settings s) { this.s = s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            /// <summary>
            /// The setter keeps only the curve's constantMax and the getter returns it as a single
            /// constant, so a rate set as two constants loses its minimum; Unity stores the curve
            /// as given.
            /// </summary>
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value.constantMax; }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public Vector3 scale { get => s.shapeScale; set => s.shapeScale = value; }
        }

        public struct TextureSheetAnimationModule
        {
            readonly Settings s;
            internal TextureSheetAnimationModule(Settings s) { this.s = s; }
            public bool enabled { get => s.sheetEnabled; set => s.sheetEnabled = value; }
            public MinMaxCurve startFrame { get => s.startFrame; set => s.startFrame = value; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set { constantMin = constantMax = value; } }
            public float Evaluate(float time) => Mathf.Lerp(constantMin, constantMax, time);
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set { colorMin = colorMax = value; } }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

}
