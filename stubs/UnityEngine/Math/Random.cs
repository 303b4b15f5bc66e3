// Stand-in for the Unity engine: UnityEngine.Random, backed by System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // The generator state is the seed plus the number of draws taken since seeding, so it can be saved and replayed.
        [Serializable]
        public struct State
        {
            public int seed;
            public long draws;
        }

        private static readonly object s_Lock = new object();
        private static System.Random s_Rng;
        private static int s_Seed;
        private static long s_Draws;

        static Random() { Reseed(Environment.TickCount ^ Guid.NewGuid().GetHashCode()); }

        private static void Reseed(int newSeed)
        {
            s_Seed = newSeed;
            s_Rng = new System.Random(newSeed);
            s_Draws = 0;
        }

        private static int NextRaw()
        {
            lock (s_Lock)
            {
                s_Draws++;
                return s_Rng.Next();
            }
        }

        // A value in [0, 1], both ends included.
        private static float NextInclusive() => (float)(NextRaw() / (double)(int.MaxValue - 1));

        public static void InitState(int seed) { lock (s_Lock) Reseed(seed); }

        [Obsolete("Use Random.InitState to seed and Random.state to save or restore the generator.")]
        public static int seed
        {
            get { lock (s_Lock) return s_Seed; }
            set { InitState(value); }
        }

        public static State state
        {
            get { lock (s_Lock) return new State { seed = s_Seed, draws = s_Draws }; }
            set
            {
                lock (s_Lock)
                {
                    Reseed(value.seed);
                    for (long i = 0; i < value.draws; i++) s_Rng.Next();
                    s_Draws = value.draws;
                }
            }
        }

        public static float value => NextInclusive();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * NextInclusive();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            long span = Math.Abs((long)maxExclusive - minInclusive);
            long offset = (long)(NextRaw() / ((double)int.MaxValue) * span);
            if (offset >= span) offset = span - 1;
            // With min > max the result lies in (max, min], as in Unity.
            return minInclusive < maxExclusive ? (int)(minInclusive + offset) : (int)(minInclusive - offset);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = NextInclusive() * 2f * MathF.PI;
                float radius = MathF.Sqrt(NextInclusive());
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = NextInclusive() * 2f - 1f;
                float angle = NextInclusive() * 2f * MathF.PI;
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(NextInclusive());

        public static Quaternion rotation => rotationUniform;

        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = NextInclusive(), u2 = NextInclusive() * 2f * MathF.PI, u3 = NextInclusive() * 2f * MathF.PI;
                float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
                return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
            }
        }

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
