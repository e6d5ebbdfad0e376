// Stand-in for Unity's UnityEngine.ParticleSystem (engine stand-in: a small CPU particle simulation, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, ConeVolume = 7, Circle = 10 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public sealed partial class ParticleSystem : Behaviour
    {
        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal MinMaxCurve m_StartDelay = 0f;
        [SerializeField] internal MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] internal MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] internal MinMaxCurve m_StartSize = 1f;
        [SerializeField] internal MinMaxCurve m_StartRotationX = 0f;
        [SerializeField] internal MinMaxCurve m_StartRotationY = 0f;
        [SerializeField] internal MinMaxCurve m_StartRotationZ = 0f;
        [SerializeField] internal MinMaxGradient m_StartColor = Color.white;
        [SerializeField] internal MinMaxCurve m_GravityModifier = 0f;
        [SerializeField] internal ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] internal float m_SimulationSpeed = 1f;
        [SerializeField] internal bool m_UseUnscaledTime;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal int m_MaxParticles = 1000;
        [SerializeField] internal ParticleSystemStopAction m_StopAction = ParticleSystemStopAction.None;

        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] internal Burst[] m_Bursts = new Burst[0];

        [SerializeField] internal bool m_ShapeEnabled = true;
        [SerializeField] internal ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        [SerializeField] internal float m_ShapeAngle = 25f;
        [SerializeField] internal float m_ShapeRadius = 1f;
        [SerializeField] internal Vector3 m_ShapeScale = Vector3.one;

        [SerializeField] internal bool m_ColorOverLifetimeEnabled;
        [SerializeField] internal MinMaxGradient m_ColorOverLifetime = Color.white;

        [SerializeField] internal bool m_CollisionEnabled;
        [SerializeField] internal MinMaxCurve m_Bounce = 1f;
        [SerializeField] internal MinMaxCurve m_Dampen = 0f;
        [SerializeField] internal Transform[] m_Planes = new Transform[0];

        enum State { Stopped, Playing, Stopping }

        static readonly System.Random s_Random = new System.Random();
        Particle[] m_Buffer = new Particle[16];
        int m_Count;
        State m_State;
        bool m_Paused;
        float m_Time;
        float m_DelayLeft;
        float m_EmitAccumulator;

        static float Rand() { return (float)s_Random.NextDouble(); }
        float duration { get { return Math.Max(0.05f, m_Duration); } }
        float normalizedTime { get { return Mathf.Clamp01(m_Time / duration); } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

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
            Step((m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_SimulationSpeed);
        }

        void Begin()
        {
            m_State = State.Playing;
            m_Paused = false;
            m_Time = 0f;
            m_EmitAccumulator = 0f;
            m_DelayLeft = m_StartDelay.Evaluate(0f, Rand());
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
            bool world = m_SimulationSpace != ParticleSystemSimulationSpace.Local;
            var gravity = Physics.gravity * m_GravityModifier.Evaluate(normalizedTime, Rand());
            if (!world) gravity = transform.InverseTransformDirection(gravity);
            int w = 0;
            for (int r = 0; r < m_Count; r++)
            {
                var p = m_Buffer[r];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) continue;
                p.velocity += gravity * dt;
                p.position += p.velocity * dt;
                p.rotation += p.angularVelocity * dt;
                if (m_CollisionEnabled) Collide(ref p, world);
                m_Buffer[w++] = p;
            }
            m_Count = w;

            float left = dt;
            while (left > 0f && m_State == State.Playing)
            {
                if (m_DelayLeft > 0f)
                {
                    float d = Math.Min(m_DelayLeft, left);
                    m_DelayLeft -= d; left -= d;
                    continue;
                }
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
            m_EmitAccumulator += m_RateOverTime.Evaluate(from / duration, Rand()) * (to - from);
            for (; m_EmitAccumulator >= 1f; m_EmitAccumulator -= 1f) EmitOne(ref none);
            foreach (var b in m_Bursts)
            {
                if (b.time < from || b.time >= to) continue;
                int n = Mathf.RoundToInt(b.count.Evaluate(from / duration, Rand()));
                for (int i = 0; i < n; i++) EmitOne(ref none);
            }
        }

        void FinishIfDone()
        {
            if (m_State != State.Stopping || m_Count > 0) return;
            m_State = State.Stopped;
            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Destroy: Object.Destroy(gameObject); break;
                case ParticleSystemStopAction.Disable: gameObject.SetActive(false); break;
                case ParticleSystemStopAction.Callback: gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver); break;
            }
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
            p.position = ep.m_PositionSet ? (ep.applyShapeToPosition ? ep.m_Position + pos : ep.m_Position) : pos;
            p.velocity = ep.m_VelocitySet ? ep.m_Velocity : dir * m_StartSpeed.Evaluate(t, Rand());
            p.startLifetime = ep.m_StartLifetimeSet ? ep.m_StartLifetime : m_StartLifetime.Evaluate(t, Rand());
            p.remainingLifetime = p.startLifetime;
            p.startSize = ep.m_StartSizeSet ? ep.m_StartSize : m_StartSize.Evaluate(t, Rand());
            p.startColor = ep.m_StartColorSet ? ep.m_StartColor : (Color32)m_StartColor.Evaluate(t, Rand());
            p.rotation = ep.m_RotationSet ? ep.m_Rotation : m_StartRotationZ.Evaluate(t, Rand()) * Mathf.Rad2Deg;
            p.angularVelocity = ep.m_AngularVelocitySet ? ep.m_AngularVelocity : 0f;
            p.axisOfRotation = ep.m_AxisOfRotationSet ? ep.m_AxisOfRotation : Vector3.forward;
            p.randomSeed = ep.m_RandomSeedSet ? ep.m_RandomSeed : (uint)s_Random.Next() ^ ((uint)s_Random.Next(2) << 31);
            Reserve(m_Count + 1);
            m_Buffer[m_Count++] = p;
        }

        static Vector3 OnUnitSphere()
        {
            float z = Rand() * 2f - 1f, a = Rand() * 2f * Mathf.PI, r = Mathf.Sqrt(1f - z * z);
            return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
        }

        void ShapePoint(out Vector3 pos, out Vector3 dir)
        {
            pos = Vector3.zero;
            dir = Vector3.forward;
            if (!m_ShapeEnabled) return;
            float theta = Rand() * 2f * Mathf.PI;
            switch (m_ShapeType)
            {
                case ParticleSystemShapeType.Sphere:
                case ParticleSystemShapeType.Hemisphere:
                    dir = OnUnitSphere();
                    if (m_ShapeType == ParticleSystemShapeType.Hemisphere && dir.z < 0f) dir.z = -dir.z;
                    pos = dir * (m_ShapeRadius * Rand());
                    break;
                case ParticleSystemShapeType.Cone:
                case ParticleSystemShapeType.ConeVolume:
                    float rho = Mathf.Sqrt(Rand());
                    float tilt = m_ShapeAngle * Mathf.Deg2Rad * (m_ShapeRadius > 0f ? rho : Rand());
                    pos = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), 0f) * (m_ShapeRadius * rho);
                    dir = new Vector3(Mathf.Sin(tilt) * Mathf.Cos(theta), Mathf.Sin(tilt) * Mathf.Sin(theta), Mathf.Cos(tilt));
                    break;
                case ParticleSystemShapeType.Box:
                    pos = new Vector3((Rand() - 0.5f) * m_ShapeScale.x, (Rand() - 0.5f) * m_ShapeScale.y, (Rand() - 0.5f) * m_ShapeScale.z);
                    break;
                case ParticleSystemShapeType.Circle:
                    dir = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), 0f);
                    pos = dir * (m_ShapeRadius * Mathf.Sqrt(Rand()));
                    break;
            }
        }

        void Collide(ref Particle p, bool world)
        {
            foreach (var plane in m_Planes)
            {
                if (plane == null) continue;
                var n = plane.up;
                var wp = world ? p.position : transform.TransformPoint(p.position);
                var wv = world ? p.velocity : transform.TransformDirection(p.velocity);
                float d = Vector3.Dot(wp - plane.position, n);
                if (d >= 0f || Vector3.Dot(wv, n) >= 0f) continue;
                float t = normalizedTime;
                wp -= n * d;
                wv = (wv - n * ((1f + m_Bounce.Evaluate(t, Rand())) * Vector3.Dot(wv, n))) * (1f - m_Dampen.Evaluate(t, Rand()));
                p.position = world ? wp : transform.InverseTransformPoint(wp);
                p.velocity = world ? wv : transform.InverseTransformDirection(wv);
            }
        }
    }
}
