// Stand-in for the Unity engine: UnityEngine.ParticleSystem and ParticleSystemRenderer. The system keeps its settings
// (the main module writes through to it); no particle is simulated or drawn.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMax;

            public MinMaxCurve(float constant) { constantMax = constant; }

            public float constant { get { return constantMax; } set { constantMax = value; } }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>The main settings; each property reads and writes the owning system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public float startSizeMultiplier { get { return ps.startSize.constantMax; } set { ps.startSize.constant = value; } }
        }

        // Settings (the main module reads and writes these).
        float duration = 5f;
        MinMaxCurve startLifetime = 5f;
        MinMaxCurve startSize = 1f;

        public MainModule main { get { return new MainModule(this); } }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
