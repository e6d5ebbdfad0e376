// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) and UnityEditor.Events.UnityEventTools: runtime and persistent (serialized, clone-safe) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    /// <summary>
    /// Unity's UnityAction goes up to four arguments; this stub stops at two, and its UnityEvent at
    /// one.
    /// </summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Unity's PersistentListenerMode also has Bool, absent here, so a bool argument can't be
    /// stored.
    /// </summary>
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String }

    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;

        internal void Invoke(Type[] eventTypes, object[] eventArgs)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
            object[] args;
            Type[] types;
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: args = eventArgs; types = eventTypes; break;
                case PersistentListenerMode.Void: args = new object[0]; types = Type.EmptyTypes; break;
                case PersistentListenerMode.Object: args = new object[] { m_ObjectArgument }; types = new[] { m_ObjectArgument == null ? typeof(Object) : m_ObjectArgument.GetType() }; break;
                case PersistentListenerMode.Int: args = new object[] { m_IntArgument }; types = new[] { typeof(int) }; break;
                case PersistentListenerMode.Float: args = new object[] { m_FloatArgument }; types = new[] { typeof(float) }; break;
                default: args = new object[] { m_StringArgument }; types = new[] { typeof(string) }; break;
            }
            MethodInfo method = UnityEventBase.GetValidMethodInfo(m_Target, m_MethodName, types);
            if (method == null) { Debug.LogWarning("UnityEvent: method " + m_MethodName + " not found on " + m_Target.GetType().Name); return; }
            try { method.Invoke(m_Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        internal List<PersistentCall> persistentCalls { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }
        internal abstract Type[] eventTypes { get; }

        protected void AddCall(Delegate call) { if (call != null) (m_Calls ?? (m_Calls = new List<Delegate>())).Add(call); }

        protected Delegate[] Prepare(object[] args)
        {
            foreach (var p in persistentCalls.ToArray()) p.Invoke(eventTypes, args);
            return m_Calls == null ? new Delegate[0] : m_Calls.ToArray();
        }

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != functionName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != argumentTypes.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++) ok = ps[i].ParameterType.IsAssignableFrom(argumentTypes[i]);
                    if (ok) return m;
                }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        internal override Type[] eventTypes { get { return Type.EmptyTypes; } }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction d in Prepare(new object[0])) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] eventTypes { get { return new[] { typeof(T0) }; } }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Prepare(new object[] { arg0 })) d(arg0); }
    }
}

namespace UnityEditor.Events
{
    // What the Unity editor does when a listener is wired in the inspector: the call is stored as target object + method
    // name, so Instantiate points it at the clone. The host uses this to wire prefabs.
    public static class UnityEventTools
    {
        static void Add(UnityEventBase unityEvent, Delegate call, PersistentListenerMode mode, Action<PersistentCall> setArgument = null)
        {
            var target = call.Target as Object;
            if (target == null) throw new ArgumentException("UnityEventTools: " + call.Method.Name + " is not a method of a UnityEngine.Object");
            var p = new PersistentCall { m_Target = target, m_MethodName = call.Method.Name, m_Mode = mode };
            if (setArgument != null) setArgument(p);
            unityEvent.persistentCalls.Add(p);
        }
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { Add(unityEvent, call, PersistentListenerMode.EventDefined); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { Add(unityEvent, call, PersistentListenerMode.EventDefined); }
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { Add(unityEvent, call, PersistentListenerMode.Void); }
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) { Add(unityEvent, call, PersistentListenerMode.Int, p => p.m_IntArgument = argument); }
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) { Add(unityEvent, call, PersistentListenerMode.Float, p => p.m_FloatArgument = argument); }
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) { Add(unityEvent, call, PersistentListenerMode.String, p => p.m_StringArgument = argument); }
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object { Add(unityEvent, call, PersistentListenerMode.Object, p => p.m_ObjectArgument = argument); }
    }
}
