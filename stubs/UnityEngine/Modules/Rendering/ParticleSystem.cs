// Stand-in for the Unity engine: UnityEngine.ParticleSystem and ParticleSystemRenderer. The system keeps its settings
// (the modules write through to it) and its play state on simulated time; no particle is simulated or drawn.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;
            public AnimationCurve curveMin;
            public AnimationCurve curveMax;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; curveMultiplier = 1f; curveMin = null; curveMax = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; curveMin = null; curveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = 0f; constantMax = 0f; curveMultiplier = multiplier; curveMin = null; curveMax = curve; }

            public float constant { get { return constantMax; } set { constantMax = value; constantMin = value; } }
            public AnimationCurve curve { get { return curveMax; } set { curveMax = value; } }
            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier;
                    case ParticleSystemCurveMode.TwoCurves: return Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier;
                    default: return constantMax;
                }
            }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;
            public Gradient gradientMin;
            public Gradient gradientMax;

            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; gradientMin = null; gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; gradientMin = null; gradientMax = null; }
            public MinMaxGradient(Gradient gradient) { mode = ParticleSystemGradientMode.Gradient; colorMin = Color.white; colorMax = Color.white; gradientMin = null; gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) { mode = ParticleSystemGradientMode.TwoGradients; colorMin = Color.white; colorMax = Color.white; gradientMin = min; gradientMax = max; }

            public Color color { get { return colorMax; } set { colorMax = value; colorMin = value; } }
            public Gradient gradient { get { return gradientMax; } set { gradientMax = value; } }
            public Color Evaluate(float time) { return Evaluate(time, 1f); }
            public Color Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient: return gradientMax?.Evaluate(time) ?? Color.white;
                    case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor);
                    default: return colorMax;
                }
            }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;
            public int cycleCount;
            public float repeatInterval;
            public Burst(float time, short count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
            public Burst(float time, MinMaxCurve count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
        }

        /// <summary>The main settings; each property reads and writes the owning system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool prewarm { get { return ps.prewarm; } set { ps.prewarm = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return ps.startDelay; } set { ps.startDelay = value; } }
            public float startDelayMultiplier { get { return ps.startDelay.constantMax; } set { ps.startDelay.constant = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return ps.startLifetime.constantMax; } set { ps.startLifetime.constant = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public float startSpeedMultiplier { get { return ps.startSpeed.constantMax; } set { ps.startSpeed.constant = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public float startSizeMultiplier { get { return ps.startSize.constantMax; } set { ps.startSize.constant = value; } }
            public MinMaxCurve startRotation { get { return ps.startRotation; } set { ps.startRotation = value; } }
            public float startRotationMultiplier { get { return ps.startRotation.constantMax; } set { ps.startRotation.constant = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return ps.gravityModifier; } set { ps.gravityModifier = value; } }
            public float gravityModifierMultiplier { get { return ps.gravityModifier.constantMax; } set { ps.gravityModifier.constant = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public bool useUnscaledTime { get { return ps.useUnscaledTime; } set { ps.useUnscaledTime = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.simulationSpace; } set { ps.simulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return ps.scalingMode; } set { ps.scalingMode = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = Math.Max(0, value); } }
            public ParticleSystemStopAction stopAction { get { return ps.stopAction; } set { ps.stopAction = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return ps.rateOverTime.constantMax; } set { ps.rateOverTime.constant = value; } }
            public MinMaxCurve rateOverDistance { get { return ps.rateOverDistance; } set { ps.rateOverDistance = value; } }
            public int burstCount { get { return ps.bursts.Length; } set { Array.Resize(ref ps.bursts, Math.Max(0, value)); } }
            public void SetBursts(Burst[] bursts) { ps.bursts = (Burst[])bursts.Clone(); }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, ps.bursts.Length); Array.Copy(ps.bursts, bursts, n); return n; }
            public Burst GetBurst(int index) { return ps.bursts[index]; }
            public void SetBurst(int index, Burst burst) { ps.bursts[index] = burst; }
        }

        // Settings (the modules above read and write these).
        float duration = 5f;
        bool loop = true;
        bool prewarm;
        bool playOnAwake = true;
        MinMaxCurve startDelay = 0f;
        MinMaxCurve startLifetime = 5f;
        MinMaxCurve startSpeed = 5f;
        MinMaxCurve startSize = 1f;
        MinMaxCurve startRotation = 0f;
        MinMaxGradient startColor = Color.white;
        MinMaxCurve gravityModifier = 0f;
        float simulationSpeed = 1f;
        bool useUnscaledTime;
        ParticleSystemSimulationSpace simulationSpace;
        ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
        int maxParticles = 1000;
        ParticleSystemStopAction stopAction;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        MinMaxCurve rateOverDistance = 0f;
        Burst[] bursts = new Burst[0];

        // Play state on simulated time.
        bool playing, paused, emitting;
        float playedTime;      // seconds of system time before the last resume
        float resumedAt;       // clock value when last resumed
        float stoppedAt = float.NegativeInfinity;
        int emitted;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        float Clock { get { return useUnscaledTime ? Time.unscaledTime : Time.time; } }
        float Elapsed { get { return playedTime + (playing && !paused ? (Clock - resumedAt) * simulationSpeed : 0f); } }

        // A system that does not loop stops emitting after its duration; its particles live for startLifetime more.
        void Refresh()
        {
            if (!playing) return;
            float e = Elapsed;
            if (!loop && emitting && e >= duration + startDelay.constantMax) { emitting = false; stoppedAt = Clock - (e - duration - startDelay.constantMax) / Math.Max(simulationSpeed, 1e-6f); }
            if (!emitting && Clock - stoppedAt >= startLifetime.constantMax / Math.Max(simulationSpeed, 1e-6f)) { playing = false; paused = false; emitted = 0; }
        }

        public bool isPlaying { get { Refresh(); return playing && !paused; } }
        public bool isPaused { get { Refresh(); return playing && paused; } }
        public bool isStopped { get { Refresh(); return !playing; } }
        public bool isEmitting { get { Refresh(); return playing && emitting && !paused; } }
        public float time
        {
            get { Refresh(); if (!playing) return 0f; float e = Elapsed; return loop && duration > 0f ? e % duration : Math.Min(e, duration); }
            set { playedTime = value; resumedAt = Clock; }
        }
        public float totalTime { get { return Elapsed; } }
        public int particleCount
        {
            get
            {
                Refresh();
                if (!playing) return 0;
                int fromRate = emitting && emissionEnabled ? (int)(rateOverTime.constantMax * Math.Min(Elapsed, startLifetime.constantMax)) : 0;
                return Math.Min(maxParticles, fromRate + emitted);
            }
        }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        void Awake() { if (playOnAwake) Play(false); }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            Refresh();
            if (!playing) { playedTime = 0f; emitted = 0; }
            if (!playing || paused || !emitting) resumedAt = Clock;
            playing = true; paused = false; emitting = true;
            if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            Refresh();
            if (playing)
            {
                playedTime = Elapsed; resumedAt = Clock;
                if (emitting) { emitting = false; stoppedAt = Clock; }
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { playing = false; paused = false; emitted = 0; }
            }
            if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false, stopBehavior);
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            Refresh();
            if (playing && !paused) { playedTime = Elapsed; paused = true; }
            if (withChildren) foreach (ParticleSystem child in Children()) child.Pause(false);
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            emitted = 0;
            if (playing && !emitting) playing = false;
            if (withChildren) foreach (ParticleSystem child in Children()) child.Clear(false);
        }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren, bool restart = true)
        {
            if (restart) { playing = true; emitting = true; emitted = 0; playedTime = 0f; }
            playedTime += t; paused = true; resumedAt = Clock;
        }
        public void Emit(int count)
        {
            if (!playing) { playing = true; emitting = false; paused = false; playedTime = 0f; resumedAt = Clock; stoppedAt = Clock; }
            emitted = Math.Min(maxParticles, emitted + Math.Max(0, count));
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            Refresh();
            if (playing) return true;
            if (withChildren) foreach (ParticleSystem child in Children()) if (child.IsAlive(false)) return true;
            return false;
        }

        ParticleSystem[] Children()
        {
            var all = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            return Array.FindAll(all, p => p != this);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Material trailMaterial { get; set; }
        public Vector3 pivot { get; set; }
    }
}
