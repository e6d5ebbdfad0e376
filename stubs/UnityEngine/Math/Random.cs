// Stand-in for Unity's UnityEngine.Random (engine stand-in: Unity's xorshift128 generator).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint sx, sy, sz, sw;
        static readonly object gate = new object();

        static Random() { InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode()); }

        public static void InitState(int seed)
        {
            lock (gate)
            {
                sx = (uint)seed;
                sy = sx * 1812433253U + 1U;
                sz = sy * 1812433253U + 1U;
                sw = sz * 1812433253U + 1U;
            }
        }

        static uint NextUInt()
        {
            lock (gate)
            {
                uint t = sx ^ (sx << 11);
                sx = sy; sy = sz; sz = sw;
                return sw = sw ^ (sw >> 19) ^ t ^ (t >> 8);
            }
        }

        static float NextFloat() { return (NextUInt() & 0x007FFFFF) * (1.0F / 8388607.0F); }

        public static float value { get { return NextFloat(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextFloat();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(NextUInt() % (uint)((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(NextUInt() % (uint)((long)minInclusive - maxExclusive)));
            return minInclusive;
        }

        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = NextFloat(), u2 = Range(0F, 2F * Mathf.PI), u3 = Range(0F, 2F * Mathf.PI);
                float a = (float)Math.Sqrt(1F - u1), b = (float)Math.Sqrt(u1);
                return Quaternion.Normalize(new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3)));
            }
        }
    }
}
