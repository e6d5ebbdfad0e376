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

            public Vector3 position { get { return m_Position; } set { m_Position = value; m_PositionSet = true; } }
            public bool applyShapeToPosition { get; set; }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_VelocitySet = true; } }
            public Vector3 axisOfRotation { get { return m_AxisOfRotation; } set { m_AxisOfRotation = value; m_AxisOfRotationSet = true; } }
            public Color32 startColor { get { return m_StartColor; } set { m_StartColor = value; m_StartColorSet = true; } }
            public float startSize { get { return m_StartSize; } set { m_StartSize = value; m_StartSizeSet = true; } }
            public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; m_StartLifetimeSet = true; } }
            public float rotation { get { return m_Rotation; } set { m_Rotation = value; m_RotationSet = true; } }
            public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_AngularVelocitySet = true; } }
            public uint randomSeed { get { return m_RandomSeed; } set { m_RandomSeed = value; m_RandomSeedSet = true; } }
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
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }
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
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }
            public Gradient gradientMin { get { return m_GradientMin; } set { m_GradientMin = value; } }
            public Gradient gradientMax { get { return m_GradientMax; } set { m_GradientMax = value; } }

            static Color Eval(Gradient g, float t) { return g != null ? g.Evaluate(t) : Color.white; }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }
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
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        [Serializable]
        public struct Burst
        {
            [SerializeField] float m_Time;
            [SerializeField] MinMaxCurve m_Count;

            public Burst(float _time, short _count) { m_Time = _time; m_Count = _count; }
            public Burst(float _time, MinMaxCurve _count) { m_Time = _time; m_Count = _count; }

            public float time { get { return m_Time; } set { m_Time = value; } }
            public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }

            public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
            public bool loop { get { return m_PS.m_Loop; } set { m_PS.m_Loop = value; } }
            public MinMaxCurve startDelay { get { return m_PS.m_StartDelay; } set { m_PS.m_StartDelay = value; } }
            public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_PS.m_StartSpeed; } set { m_PS.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_PS.m_StartSize; } set { m_PS.m_StartSize = value; } }
            public bool startRotation3D { get { return m_PS.m_StartRotation3D; } set { m_PS.m_StartRotation3D = value; } }
            public MinMaxCurve startRotation { get { return m_PS.m_StartRotationZ; } set { m_PS.m_StartRotationZ = value; } }
            public MinMaxCurve startRotationX { get { return m_PS.m_StartRotationX; } set { m_PS.m_StartRotationX = value; } }
            public MinMaxCurve startRotationY { get { return m_PS.m_StartRotationY; } set { m_PS.m_StartRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return m_PS.m_StartRotationZ; } set { m_PS.m_StartRotationZ = value; } }
            public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
            public MinMaxCurve gravityModifier { get { return m_PS.m_GravityModifier; } set { m_PS.m_GravityModifier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_PS.m_SimulationSpace; } set { m_PS.m_SimulationSpace = value; } }
            public float simulationSpeed { get { return m_PS.m_SimulationSpeed; } set { m_PS.m_SimulationSpeed = value; } }
            public bool useUnscaledTime { get { return m_PS.m_UseUnscaledTime; } set { m_PS.m_UseUnscaledTime = value; } }
            public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
            public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = Math.Max(0, value); } }
            public ParticleSystemStopAction stopAction { get { return m_PS.m_StopAction; } set { m_PS.m_StopAction = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
            public int burstCount { get { return m_PS.m_Bursts.Length; } }
            public void SetBursts(Burst[] bursts) { m_PS.m_Bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_PS;
            internal ShapeModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { get { return m_PS.m_ShapeEnabled; } set { m_PS.m_ShapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return m_PS.m_ShapeType; } set { m_PS.m_ShapeType = value; } }
            public float angle { get { return m_PS.m_ShapeAngle; } set { m_PS.m_ShapeAngle = Mathf.Clamp(value, 0f, 90f); } }
            public float radius { get { return m_PS.m_ShapeRadius; } set { m_PS.m_ShapeRadius = value; } }
            public Vector3 scale { get { return m_PS.m_ShapeScale; } set { m_PS.m_ShapeScale = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_PS;
            internal ColorOverLifetimeModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { get { return m_PS.m_ColorOverLifetimeEnabled; } set { m_PS.m_ColorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return m_PS.m_ColorOverLifetime; } set { m_PS.m_ColorOverLifetime = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem m_PS;
            internal CollisionModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { get { return m_PS.m_CollisionEnabled; } set { m_PS.m_CollisionEnabled = value; } }
            public MinMaxCurve bounce { get { return m_PS.m_Bounce; } set { m_PS.m_Bounce = value; } }
            public MinMaxCurve dampen { get { return m_PS.m_Dampen; } set { m_PS.m_Dampen = value; } }

            public Transform GetPlane(int index)
            {
                return index >= 0 && index < m_PS.m_Planes.Length ? m_PS.m_Planes[index] : null;
            }

            public void SetPlane(int index, Transform transform)
            {
                if (index < 0) return;
                if (index >= m_PS.m_Planes.Length) Array.Resize(ref m_PS.m_Planes, index + 1);
                m_PS.m_Planes[index] = transform;
            }
        }
    }
}
