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

            // The colour-over-lifetime module is never switched on here, so a particle keeps its start colour.
            public Color32 GetCurrentColor(ParticleSystem system) { return startColor; }
        }

        public struct EmitParams
        {
            internal Vector3 m_Position, m_Velocity, m_AxisOfRotation;
            internal Color32 m_StartColor;
            internal float m_Rotation, m_AngularVelocity;
            internal uint m_RandomSeed;
            internal bool m_PositionSet, m_VelocitySet, m_AxisOfRotationSet, m_StartColorSet, m_RotationSet, m_AngularVelocitySet, m_RandomSeedSet;

            public Vector3 position { set { m_Position = value; m_PositionSet = true; } }
            public Vector3 velocity { set { m_Velocity = value; m_VelocitySet = true; } }
            public Vector3 axisOfRotation { set { m_AxisOfRotation = value; m_AxisOfRotationSet = true; } }
            public Color32 startColor { set { m_StartColor = value; m_StartColorSet = true; } }
            public float rotation { set { m_Rotation = value; m_RotationSet = true; } }
            public float angularVelocity { set { m_AngularVelocity = value; m_AngularVelocitySet = true; } }
            public uint randomSeed { set { m_RandomSeed = value; m_RandomSeedSet = true; } }
        }

        /// <summary>
        /// Unlike Unity's MinMaxCurve, which also has curve and random-between modes, this one
        /// holds only a single constant.
        /// </summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_ConstantMax = constant; }

            public float constant { get { return m_ConstantMax; } }
            public float constantMax { get { return m_ConstantMax; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Gradient m_GradientMax;
            [SerializeField] Color m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }

            public Color color { get { return m_ColorMax; } }

            public Color Evaluate(float time)
            {
                if (m_Mode != ParticleSystemGradientMode.Gradient) return m_ColorMax;
                return m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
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
            // No collision planes are set in the stand-in.
            public Transform GetPlane(int index) { return null; }
        }
    }
}
