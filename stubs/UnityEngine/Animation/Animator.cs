// Stand-in for Unity's UnityEngine.Animator (parameters are stored and read back; the state last played runs over time, 1 s long; no state machine).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time;

        public int shortNameHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); } }
        public float normalizedTime { get { return m_Time; } }
        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        string stateName;
        float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { if (!ReferenceEquals(value, m_Controller)) { m_Controller = value; Rebind(); } }
        }
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0; }
        // Triggers are bool parameters; with no transitions to consume them they stay set until ResetTrigger.
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }

        // A negative-infinity normalizedTime keeps the time of a state that is already current, as in Unity.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime)) { if (stateName != this.stateName) stateTime = 0f; }
            else stateTime = normalizedTime;
            this.stateName = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = stateName, m_Time = stateTime };
        }

        // Only exits recorder playback mode in Unity; there is no recorder here.
        public void StopPlayback() { }

        public void Rebind() { parameters.Clear(); stateName = null; stateTime = 0f; }

        public void Update(float deltaTime) { stateTime += deltaTime * speed; }

        void Update() { Update(Time.deltaTime); }

        // A CRC-32 of the UTF-8 name: one name always gives the same hash.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }
}
