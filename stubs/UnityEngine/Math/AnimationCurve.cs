// Stand-in for Unity's UnityEngine.AnimationCurve, Keyframe and WrapMode (engine stand-in, Hermite evaluation; a curve holds its end values outside its keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0F; m_OutTangent = 0F; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }

        public float time { get { return m_Time; } }
        public float value { get { return m_Value; } }
        public float inTangent { get { return m_InTangent; } }
        public float outTangent { get { return m_OutTangent; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// There is no getter here; Unity's keys can also be read.
        /// </summary>
        public Keyframe[] keys
        {
            set
            {
                var list = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve = SortByTime(list).ToArray();
            }
        }

        static List<Keyframe> SortByTime(List<Keyframe> list)
        {
            var sorted = new List<Keyframe>(list.Count);
            foreach (var k in list)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].time > k.time) i--;
                sorted.Insert(i, k);
            }
            return sorted;
        }

        public float Evaluate(float time)
        {
            int n = m_Curve.Length;
            if (n == 0) return 0F;
            if (n == 1) return m_Curve[0].value;
            // Outside the keys the end values are always held, because this stub has no
            // preWrapMode or postWrapMode, which Unity uses to loop or ping-pong the curve.
            if (time < m_Curve[0].time) return m_Curve[0].value;
            if (time > m_Curve[n - 1].time) return m_Curve[n - 1].value;
            int i = 0;
            while (i < n - 2 && time >= m_Curve[i + 1].time) i++;
            Keyframe lhs = m_Curve[i], rhs = m_Curve[i + 1];
            float dx = rhs.time - lhs.time;
            if (dx <= 0F) return rhs.value;
            if (float.IsInfinity(lhs.outTangent) || float.IsInfinity(rhs.inTangent)) return time >= rhs.time ? rhs.value : lhs.value;
            float t = (time - lhs.time) / dx, t2 = t * t, t3 = t2 * t;
            float m1 = lhs.outTangent * dx, m2 = rhs.inTangent * dx;
            float a = 2F * t3 - 3F * t2 + 1F, b = t3 - 2F * t2 + t, c = t3 - t2, d = -2F * t3 + 3F * t2;
            return a * lhs.value + b * m1 + c * m2 + d * rhs.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0F, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0F));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0F, 0.0F), new Keyframe(timeEnd, valueEnd, 0.0F, 0.0F));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
    }
}
