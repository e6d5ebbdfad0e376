// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (engine stand-in, real blending).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0F), new GradientColorKey(Color.white, 1F) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1F, 0F), new GradientAlphaKey(1F, 1F) };

        /// <summary>
        /// Write-only in this stub, unlike Unity, where colorKeys and alphaKeys can also be read
        /// back.
        /// </summary>
        public GradientColorKey[] colorKeys
        {
            set { var l = new List<GradientColorKey>(value ?? new GradientColorKey[0]); Sort(l, k => k.time); m_ColorKeys = l.ToArray(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            set { var l = new List<GradientAlphaKey>(value ?? new GradientAlphaKey[0]); Sort(l, k => k.time); m_AlphaKeys = l.ToArray(); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        static void Sort<T>(List<T> list, Func<T, float> time)
        {
            for (int i = 1; i < list.Count; i++)
                for (int j = i; j > 0 && time(list[j - 1]) > time(list[j]); j--) { T t = list[j]; list[j] = list[j - 1]; list[j - 1] = t; }
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, time, k => m_ColorKeys[k].time);
                GradientColorKey lhs = m_ColorKeys[Math.Max(i, 0)], rhs = m_ColorKeys[Math.Min(i + 1, n - 1)];
                Color col = Color.LerpUnclamped(lhs.color, rhs.color, Fraction(lhs.time, rhs.time, time));
                c.r = col.r; c.g = col.g; c.b = col.b;
            }
            int na = m_AlphaKeys.Length;
            if (na > 0)
            {
                int i = Segment(na, time, k => m_AlphaKeys[k].time);
                GradientAlphaKey lhs = m_AlphaKeys[Math.Max(i, 0)], rhs = m_AlphaKeys[Math.Min(i + 1, na - 1)];
                c.a = Mathf.LerpUnclamped(lhs.alpha, rhs.alpha, Fraction(lhs.time, rhs.time, time));
            }
            return c;
        }

        static int Segment(int n, float time, Func<int, float> keyTime)
        {
            int i = -1;
            while (i + 1 < n && keyTime(i + 1) < time) i++;
            return i;
        }

        static float Fraction(float t0, float t1, float t) { return t1 > t0 ? Mathf.Clamp01((t - t0) / (t1 - t0)) : 0F; }
    }
}
