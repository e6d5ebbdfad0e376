// Stand-in for Unity's UnityEngine.Random (engine stand-in: draws from one shared System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator is seeded by System.Random itself, and there is no InitState or state
        /// property, so unlike Unity the sequence cannot be fixed or replayed.
        /// </summary>
        static readonly System.Random generator = new System.Random();

        static float NextFloat() { lock (generator) return (float)generator.NextDouble(); }

        public static float value { get { return NextFloat(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextFloat();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // An empty range gives its minimum; a reversed one counts down from it.
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (generator)
                return minInclusive <= maxExclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive - generator.Next(minInclusive - maxExclusive);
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
