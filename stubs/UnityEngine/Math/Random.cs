// Stand-in for the Unity engine: UnityEngine.Random, backed by System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Rng;

        static Random() { s_Rng = new System.Random(Environment.TickCount ^ Guid.NewGuid().GetHashCode()); }

        public static void InitState(int seed)
        {
            // The seed drives System.Random, so a seed gives a different sequence here than
            // Unity's own generator gives for it; only runs of this stub repeat each other.
            lock (s_Lock) s_Rng = new System.Random(seed);
        }

        private static int NextRaw()
        {
            lock (s_Lock)
            {
                return s_Rng.Next();
            }
        }

        // A value in [0, 1], both ends included.
        private static float NextInclusive() => (float)(NextRaw() / (double)(int.MaxValue - 1));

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
    }
}
