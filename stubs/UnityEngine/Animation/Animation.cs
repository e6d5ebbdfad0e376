// Stand-in for Unity's UnityEngine.Animation (legacy component: clips play over time and fire their events; no pose is sampled).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays legacy clips by keeping one AnimationState per registered name, built lazily by States
    /// from the parallel name and clip lists. Update advances every enabled state with Step, which
    /// hands Loop and PingPong to Walk and clamps other wrap modes to the clip's length, and Fire
    /// sends each event the playhead passes through SendMessage. A state's stamp lets Fire cut a
    /// step short once an event's receiver has played, stopped or seeked that state.
    /// </summary>
    public class AnimationState
    {
        internal float m_Time;
        internal bool fresh;   // just started: events at the start time fire on the next step
        internal int stamp;    // bumped by every play, stop and seek, so a step interrupted by an event gives way

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float time { set { m_Time = value; fresh = false; stamp++; } }
        public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { time = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public bool playAutomatically { set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { set { m_WrapMode = value; } }

        public AnimationState this[string name] { get { return States().Find(s => s.name == name); } }

        public bool isPlaying { get { return States().Exists(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
            int i = m_Names.IndexOf(newName);
            if (i >= 0) { m_Animations[i] = clip; var s = this[newName]; if (s != null) s.clip = clip; return; }
            m_Animations.Add(clip);
            m_Names.Add(newName);
        }

        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }

        public bool Play()
        {
            if (m_Animation == null) return false;
            if (this[m_Animation.name] == null) AddClip(m_Animation, m_Animation.name);
            return Play(m_Animation.name);
        }
        // As in Unity: a state that is already playing goes on without rewinding; the others are stopped.
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("Animation.Play: " + name + " has no clip named " + animation);
                return false;
            }
            if (!gameObject.activeInHierarchy) return false;
            foreach (var s in states)
                if (s != state) StopState(s);
            if (!state.enabled) { state.enabled = true; state.fresh = state.m_Time == 0f; state.stamp++; }
            state.weight = 1f;
            return true;
        }

        public void Stop() { foreach (var s in States()) StopState(s); }

        public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }

        void Start()
        {
            if (m_PlayAutomatically && m_Animation != null && !isPlaying) Play();
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var s in States().ToArray())
                if (s.enabled && states.Contains(s)) Step(s, dt);
        }

        List<AnimationState> States()
        {
            for (int i = 0; i < m_Names.Count; i++)
                if (states.Find(s => s.name == m_Names[i]) == null)
                    states.Add(new AnimationState { name = m_Names[i], clip = m_Animations[i] });
            return states;
        }

        static void StopState(AnimationState s) { s.enabled = false; s.m_Time = 0f; s.fresh = false; s.stamp++; }

        // Advances one playing state by dt * speed, firing the events the playhead passes.
        void Step(AnimationState s, float dt)
        {
            float len = s.length, t0 = s.m_Time, t1 = t0 + dt * s.speed;
            int stamp = s.stamp;
            bool fresh = s.fresh;
            s.fresh = false;
            WrapMode w = m_WrapMode;
            if ((w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0f)
            {
                if (Walk(s, t0, t1, len, w == WrapMode.PingPong, fresh, stamp)) s.m_Time = t1;
                return;
            }
            if (!Fire(s, Math.Clamp(t0, 0f, len), Math.Clamp(t1, 0f, len), fresh, stamp)) return;
            bool ended = s.speed >= 0f ? t1 >= len : t1 <= 0f;
            if (ended && w != WrapMode.ClampForever) StopState(s);
            else s.m_Time = t1;
        }

        // Loop and PingPong: time runs on unwrapped (as Unity's AnimationState.time does); each pass over the clip
        // fires its events in playing order.
        bool Walk(AnimationState s, float t0, float t1, float len, bool pingPong, bool fresh, int stamp)
        {
            bool forward = t1 >= t0;
            int k = (int)Math.Floor(t0 / len);
            if (!forward && t0 == k * len) k--;
            float a = t0;
            for (int guard = 0; guard < 10000; guard++)
            {
                float b = forward ? Math.Min(t1, (k + 1) * len) : Math.Max(t1, k * len);
                float la = a - k * len, lb = b - k * len;
                bool boundary = forward ? la == 0f : la == len;
                bool include = guard == 0 ? fresh || (!pingPong && boundary && a != 0f) : !pingPong;
                if (pingPong && (k & 1) != 0) { la = len - la; lb = len - lb; }
                if (!Fire(s, la, lb, include, stamp)) return false;
                if (forward ? b >= t1 : b <= t1) return true;
                a = b;
                k += forward ? 1 : -1;
            }
            return true;
        }

        // Fires the clip's events between clip times a (included only when includeStart) and b, in playing order.
        // Returns false when an event's receiver played, stopped or seeked this state, or destroyed the component.
        bool Fire(AnimationState s, float a, float b, bool includeStart, int stamp)
        {
            if (s.clip == null || s.clip.eventList.Count == 0) return true;
            var events = s.clip.eventList.ToArray();
            bool forward = b >= a;
            for (int n = 0; n < events.Length; n++)
            {
                var e = events[forward ? n : events.Length - 1 - n];
                bool inside = forward ? (e.time > a || includeStart && e.time == a) && e.time <= b
                                      : (e.time < a || includeStart && e.time == a) && e.time >= b;
                if (!inside) continue;
                Send(e);
                if (s.stamp != stamp || this == null) return false;
            }
            return true;
        }

        /// <summary>
        /// Events are sent by function name with no argument and with no error when nothing
        /// receives them, unlike Unity, which can pass the event's parameter and logs an error for
        /// an event with no receiver.
        /// </summary>
        void Send(AnimationEvent e) { gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver); }
    }
}
