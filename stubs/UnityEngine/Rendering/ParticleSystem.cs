// Stand-in for Unity's UnityEngine.ParticleSystem (engine stand-in: a small CPU particle simulation, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1 }

    public sealed partial class ParticleSystem : Behaviour
    {
        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] internal MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] internal MinMaxCurve m_StartSize = 1f;
        [SerializeField] internal MinMaxCurve m_StartRotationX = 0f;
        [SerializeField] internal MinMaxCurve m_StartRotationY = 0f;
        [SerializeField] internal MinMaxCurve m_StartRotationZ = 0f;
        [SerializeField] internal MinMaxGradient m_StartColor = Color.white;
        [SerializeField] internal ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal int m_MaxParticles = 1000;

        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal MinMaxCurve m_RateOverTime = 10f;

        // The shape is a cone of radius 1.
        [SerializeField] internal float m_ShapeAngle = 25f;

        [SerializeField] internal MinMaxGradient m_ColorOverLifetime = Color.white;

        enum State { Stopped, Playing, Stopping }

        static readonly System.Random s_Random = new System.Random();
        Particle[] m_Buffer = new Particle[16];
        int m_Count;
        State m_State;
        bool m_Paused;
        float m_Time;
        float m_EmitAccumulator;

        static float Rand() { return (float)s_Random.NextDouble(); }
        float duration { get { return Math.Max(0.05f, m_Duration); } }
        float normalizedTime { get { return Mathf.Clamp01(m_Time / duration); } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(); } }

        public bool isPlaying { get { return m_State != State.Stopped && !m_Paused; } }
        public int particleCount { get { return m_Count; } }
        public float time { get { return m_Time; } }

        List<ParticleSystem> Systems(bool withChildren)
        {
            var list = new List<ParticleSystem> { this };
            if (withChildren)
                foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                    if (!ReferenceEquals(ps, this)) list.Add(ps);
            return list;
        }

        void OnEnable()
        {
            if (m_PlayOnAwake) Play(false);
        }

        void Update()
        {
            if (m_Paused) return;
            Step(Time.deltaTime);
        }

        void Begin()
        {
            m_State = State.Playing;
            m_Paused = false;
            m_Time = 0f;
            m_EmitAccumulator = 0f;
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.m_State != State.Playing) ps.Begin();
                ps.m_Paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.m_Paused = true;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Count = 0;
                if (ps.m_State != State.Stopped) ps.m_State = State.Stopping;
                ps.m_Paused = false;
                ps.FinishIfDone();
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.m_Count = 0;
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (restart) { ps.m_Count = 0; ps.Begin(); }
                else if (ps.m_State == State.Stopped) ps.Begin();
                float step = fixedTimeStep && Time.fixedDeltaTime > 0f ? Time.fixedDeltaTime : t;
                for (float left = t; left > 0f; left -= step) ps.Step(Math.Min(step, left));
                ps.m_Paused = true;
            }
        }

        public void Emit(int count)
        {
            var none = new EmitParams();
            for (int i = 0; i < count; i++) EmitOne(ref none);
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++) EmitOne(ref emitParams);
        }

        public int GetParticles(Particle[] particles, int size = -1, int offset = 0)
        {
            int n = Math.Min(m_Count - offset, Math.Min(particles.Length, size < 0 ? particles.Length : size));
            if (n <= 0) return 0;
            Array.Copy(m_Buffer, offset, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size = -1, int offset = 0)
        {
            if (size < 0) size = particles.Length;
            size = Math.Min(size, particles.Length);
            offset = Mathf.Clamp(offset, 0, m_Count);
            int total = Math.Min(offset + size, m_MaxParticles);
            Reserve(total);
            Array.Copy(particles, 0, m_Buffer, offset, Math.Max(0, total - offset));
            m_Count = total;
            int w = 0;
            for (int r = 0; r < m_Count; r++)
                if (m_Buffer[r].remainingLifetime > 0f) m_Buffer[w++] = m_Buffer[r];
            m_Count = w;
        }

        void Reserve(int n)
        {
            if (m_Buffer.Length < n) Array.Resize(ref m_Buffer, Math.Max(n, m_Buffer.Length * 2));
        }

        void Step(float dt)
        {
            if (dt <= 0f) return;
            int w = 0;
            for (int r = 0; r < m_Count; r++)
            {
                var p = m_Buffer[r];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) continue;
                // Particles keep a constant velocity in this stub, with no gravity or other
                // forces, whereas Unity also applies the gravity modifier and any velocity or
                // force modules that are enabled.
                p.position += p.velocity * dt;
                p.rotation += p.angularVelocity * dt;
                m_Buffer[w++] = p;
            }
            m_Count = w;

            float left = dt;
            while (left > 0f && m_State == State.Playing)
            {
                float seg = Math.Min(left, duration - m_Time);
                EmitOver(m_Time, m_Time + seg);
                m_Time += seg; left -= seg;
                if (m_Time >= duration)
                {
                    if (m_Loop) m_Time = 0f;
                    else { m_Time = duration; m_State = State.Stopping; }
                }
            }
            FinishIfDone();
        }

        void EmitOver(float from, float to)
        {
            if (!m_EmissionEnabled) return;
            var none = new EmitParams();
            m_EmitAccumulator += m_RateOverTime.constant * (to - from);
            for (; m_EmitAccumulator >= 1f; m_EmitAccumulator -= 1f) EmitOne(ref none);
        }

        void FinishIfDone()
        {
            if (m_State != State.Stopping || m_Count > 0) return;
            m_State = State.Stopped;
        }

        void EmitOne(ref EmitParams ep)
        {
            if (m_Count >= m_MaxParticles) return;
            float t = normalizedTime;
            Vector3 pos, dir;
            ShapePoint(out pos, out dir);
            if (m_SimulationSpace != ParticleSystemSimulationSpace.Local)
            {
                pos = transform.TransformPoint(pos);
                dir = transform.TransformDirection(dir);
            }
            var p = new Particle();
            p.position = ep.m_PositionSet ? ep.m_Position : pos;
            p.velocity = ep.m_VelocitySet ? ep.m_Velocity : dir * m_StartSpeed.constant;
            p.startLifetime = m_StartLifetime.constant;
            p.remainingLifetime = p.startLifetime;
            p.startSize = m_StartSize.constant;
            p.startColor = ep.m_StartColorSet ? ep.m_StartColor : (Color32)m_StartColor.Evaluate(t);
            p.rotation = ep.m_RotationSet ? ep.m_Rotation : m_StartRotationZ.constant * Mathf.Rad2Deg;
            p.angularVelocity = ep.m_AngularVelocitySet ? ep.m_AngularVelocity : 0f;
            p.axisOfRotation = ep.m_AxisOfRotationSet ? ep.m_AxisOfRotation : Vector3.forward;
            p.randomSeed = ep.m_RandomSeedSet ? ep.m_RandomSeed : (uint)s_Random.Next() ^ ((uint)s_Random.Next(2) << 31);
            Reserve(m_Count + 1);
            m_Buffer[m_Count++] = p;
        }

        void ShapePoint(out Vector3 pos, out Vector3 dir)
        {
            float theta = Rand() * 2f * Mathf.PI, rho = Mathf.Sqrt(Rand());
            float tilt = m_ShapeAngle * Mathf.Deg2Rad * rho;
            pos = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), 0f) * rho;
            dir = new Vector3(Mathf.Sin(tilt) * Mathf.Cos(theta), Mathf.Sin(tilt) * Mathf.Sin(theta), Mathf.Cos(tilt));
        }
    }
}
