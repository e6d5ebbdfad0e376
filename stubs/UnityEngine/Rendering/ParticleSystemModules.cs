// Stand-in for Unity's ParticleSystem structs and modules (engine stand-in: module setters write back to the owning system).
using System;

namespace UnityEngine
{
    public sealed partial class ParticleSystem
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float angularVelocity { get; set; }
            public float rotation { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public uint randomSeed { get; set; }

            public Color32 GetCurrentColor(ParticleSystem system)
            {
                Color c = startColor;
                if (system != null && system.m_ColorOverLifetimeEnabled)
                {
                    float age = startLifetime > 0f ? Mathf.Clamp01(1f - remainingLifetime / startLifetime) : 1f;
                    c *= system.m_ColorOverLifetime.Evaluate(age, (randomSeed & 0xFFFF) / 65535f);
                }
                return c;
            }
        }

        public struct EmitParams
        {
            internal Vector3 m_Position, m_Velocity, m_AxisOfRotation;
            internal Color32 m_StartColor;
            internal float m_StartSize, m_StartLifetime, m_Rotation, m_AngularVelocity;
            internal uint m_RandomSeed;
            internal bool m_PositionSet, m_VelocitySet, m_AxisOfRotationSet, m_StartColorSet, m_StartSizeSet, m_StartLifetimeSet, m_RotationSet, m_AngularVelocitySet, m_RandomSeedSet;

            public Vector3 position { set { m_Position = value; m_PositionSet = true; } }
            public bool applyShapeToPosition { get; }
            public Vector3 velocity { set { m_Velocity = value; m_VelocitySet = true; } }
            public Vector3 axisOfRotation { set { m_AxisOfRotation = value; m_AxisOfRotationSet = true; } }
            public Color32 startColor { set { m_StartColor = value; m_StartColorSet = true; } }
            public float rotation { set { m_Rotation = value; m_RotationSet = true; } }
            public float angularVelocity { set { m_AngularVelocity = value; m_AngularVelocitySet = true; } }
            public uint randomSeed { set { m_RandomSeed = value; m_RandomSeedSet = true; } }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] ParticleSystemCurveMode m_Mode;
            [SerializeField] float m_CurveMultiplier;
            [SerializeField] AnimationCurve m_CurveMin;
            [SerializeField] AnimationCurve m_CurveMax;
            [SerializeField] float m_ConstantMin;
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMax = constant; m_CurveMultiplier = 1f; }

            public float constant { get { return m_ConstantMax; } }
            public float constantMax { get { return m_ConstantMax; } }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f, b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                    default: return m_ConstantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Gradient m_GradientMin;
            [SerializeField] Gradient m_GradientMax;
            [SerializeField] Color m_ColorMin;
            [SerializeField] Color m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }

            public Color color { get { return m_ColorMax; } }

            static Color Eval(Gradient g, float t) { return g != null ? g.Evaluate(t) : Color.white; }

            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Gradient: return Eval(m_GradientMax, time);
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(Eval(m_GradientMin, time), Eval(m_GradientMax, time), lerpFactor);
                    case ParticleSystemGradientMode.RandomColor: return Eval(m_GradientMax, lerpFactor);
                    default: return m_ColorMax;
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [Serializable]
        public struct Burst
        {
            [SerializeField] float m_Time;
            [SerializeField] MinMaxCurve m_Count;

            public float time { get { return m_Time; } }
            public MinMaxCurve count { get { return m_Count; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }

            public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
            public bool loop { set { m_PS.m_Loop = value; } }
            public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { set { m_PS.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_PS.m_StartSize; } }
            public MinMaxCurve startRotationX { set { m_PS.m_StartRotationX = value; } }
            public MinMaxCurve startRotationY { set { m_PS.m_StartRotationY = value; } }
            public MinMaxCurve startRotationZ { set { m_PS.m_StartRotationZ = value; } }
            public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_PS.m_SimulationSpace; } set { m_PS.m_SimulationSpace = value; } }
            public bool playOnAwake { set { m_PS.m_PlayOnAwake = value; } }
            public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { set { m_PS.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { set { m_PS.m_RateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_PS;
            internal ShapeModule(ParticleSystem ps) { m_PS = ps; }

            public float angle { set { m_PS.m_ShapeAngle = Mathf.Clamp(value, 0f, 90f); } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_PS;
            internal ColorOverLifetimeModule(ParticleSystem ps) { m_PS = ps; }

            public MinMaxGradient color { set { m_PS.m_ColorOverLifetime = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem m_PS;
            internal CollisionModule(ParticleSystem ps) { m_PS = ps; }

            public Transform GetPlane(int index)
            {
                return index >= 0 && index < m_PS.m_Planes.Length ? m_PS.m_Planes[index] : null;
            }
        }
    }
}
