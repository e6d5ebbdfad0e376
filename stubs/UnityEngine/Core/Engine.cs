// Stand-in for Unity's player loop: lifecycle messages, the frame loop, coroutines, Invoke timers, destruction.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

    // The host's handle on the engine: steps frames and resets state between tests.
    public static class Engine
    {
        public static float frameTime = 1f / 60f;
        public static bool quitRequested;
        public static bool rethrowExceptions;
        internal static int prefabMode;
        internal static int mainThreadId = Environment.CurrentManagedThreadId;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        internal static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        static float fixedAccumulator;

        // Objects made inside are prefabs: not live until Instantiate copies them.
        public static IDisposable Prefabs() { prefabMode++; return new Scope(() => prefabMode--); }
        class Scope : IDisposable { readonly Action end; public Scope(Action end) { this.end = end; } public void Dispose() { end(); } }

        // Makes objects built inside Prefabs() part of the active scene and wakes them in the order given,
        // as a scene load does (the host passes the scene root last).
        public static void Awaken(params GameObject[] roots)
        {
            foreach (var root in roots)
            {
                foreach (var t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.isPrefabAsset = false;
                root.sceneHandle = Scenes.activeHandle;
            }
            foreach (var root in roots) Lifecycle.Activate(root);
        }

        public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-5f && !quitRequested; t += frameTime) Frame(); }

        public static void Frame()
        {
            mainThreadId = Environment.CurrentManagedThreadId;
            Time.BeginFrame(frameTime);
            while (mainThreadQueue.TryDequeue(out var action)) Guard(action);
            Input.BeginFrame();
            FlushStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                Broadcast("FixedUpdate");
                Guard(Physics.Simulate);
                Coroutines.Resume(Coroutines.Phase.Fixed);
                Time.EndFixed();
            }
            FlushStarts();
            Broadcast("Update");
            RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Frame);
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
                if (delayedDestroys[i].Key <= Time.time) { Object.Destroy(delayedDestroys[i].Value); delayedDestroys.RemoveAt(i); }
            FlushDestroys();
            Scenes.ProcessPending();
            FlushDestroys();
        }

        // Loads a requested scene now (the start loads scene 0 before the first frame, as Unity does).
        public static void LoadPendingScenes() { FlushDestroys(); Scenes.ProcessPending(); FlushDestroys(); }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Lifecycle.DestroyNow(o);
            }
        }

        internal static void FlushStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Call(b, message);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
            {
                if (inv.owner == null || !invokes.Contains(inv)) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                Messages.Invoke(inv.owner, inv.method, null, out bool found);
                if (!found) Debug.LogError("Invoke: " + inv.owner.GetType().Name + " has no method " + inv.method);
            }
        }

        /// <summary>
        /// Only OnApplicationQuit is sent here; Unity then also disables and destroys every object,
        /// sending OnDisable and OnDestroy.
        /// </summary>
        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Call(b, "OnApplicationQuit");
            quitRequested = true;
        }

        // Clears every object, timer and scene (tests start each case from nothing).
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) if (go.transform.parent == null) { try { Lifecycle.DestroyNow(go); } catch (Exception) { } }
            gameObjects.Clear(); behaviours.Clear(); pendingStart.Clear(); invokes.Clear(); destroyQueue.Clear(); delayedDestroys.Clear();
            Coroutines.running.Clear();
            while (mainThreadQueue.TryDequeue(out _)) { }
            fixedAccumulator = 0; quitRequested = false; prefabMode = 0;
            Time.Reset();
            Input.ResetAll();
            Scenes.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (rethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }
        internal static void OnMainThread(Action a)
        {
            if (Environment.CurrentManagedThreadId == mainThreadId) a(); else mainThreadQueue.Enqueue(a);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var m)) return m;
                var list = new List<MethodInfo>();
                var seen = new HashSet<int>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && !mi.IsGenericMethodDefinition && seen.Add(mi.GetParameters().Length)) list.Add(mi);
                return cache[(type, name)] = list.ToArray();
            }
        }

        // Calls a message with no argument; a message that returns IEnumerator runs as a coroutine, as in Unity.
        internal static void Call(Component target, string name, object arg = null, bool withArg = false)
        {
            var methods = Find(target.GetType(), name);
            MethodInfo mi = methods.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? (withArg ? methods.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
            if (mi == null) return;
            try
            {
                object r = mi.Invoke(target, mi.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb && !target.destroyed) mb.StartCoroutine(e);
            }
            catch (Exception e) { Engine.Report(e); }
        }

        internal static bool Send(Component target, string name, object value)
        {
            var methods = Find(target.GetType(), name);
            MethodInfo mi = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (mi == null) return false;
            try
            {
                object r = mi.Invoke(target, mi.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Engine.Report(e); }
            return true;
        }

        internal static object Invoke(Component target, string name, object value, out bool found)
        {
            var methods = Find(target.GetType(), name);
            MethodInfo mi = methods.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? methods.FirstOrDefault();
            found = mi != null;
            if (mi == null) return null;
            try { return mi.Invoke(target, mi.GetParameters().Length == 1 ? new[] { value } : mi.GetParameters().Length == 0 ? null : mi.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray()); }
            catch (Exception e) { Engine.Report(e); return null; }
        }
    }

    internal static class Lifecycle
    {
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || c.destroyed) return;
            b.awoken = true;
            Engine.behaviours.Add(b);
            Messages.Call(b, "Awake");
            if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Enable(b);
        }

        // OnEnable and OnDisable alternate, as in Unity, however an object is reached twice.
        internal static void Enable(Behaviour b)
        {
            if (b.onEnableSent) return;
            b.onEnableSent = true;
            Messages.Call(b, "OnEnable");
            if (!b.started && !Engine.pendingStart.Contains(b)) Engine.pendingStart.Add(b);
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.onEnableSent) return;
            b.onEnableSent = false;
            Messages.Call(b, "OnDisable");
        }

        // Awake and OnEnable for a hierarchy that has just become live and active.
        internal static void Activate(GameObject root)
        {
            foreach (var go in root.SelfAndDescendants(false).ToArray())
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || c.destroyed || !go.activeInHierarchy) continue;
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Enable(b);
                }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || !go.IsLive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }
        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.awoken && b.enabled && !b.destroyed)
                {
                    if (b is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
                    Disable(b);
                }
            foreach (Transform child in g.transform.children.ToArray()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                // As in Unity, the object's own OnDestroy runs before its children go, so a child it unparents survives.
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c, active);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                DestroyComponent(go.transform, active);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                Engine.gameObjects.Remove(go);
            }
            else if (o is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroy: a Transform goes only with its GameObject"); return; }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                Disable(b);
                if (b is MonoBehaviour mb) { Coroutines.Stop(mb, x => true); mb.CancelInvoke(); }
                Messages.Call(b, "OnDestroy");
                Engine.behaviours.Remove(b);
            }
            c.destroyed = true;
            Engine.pendingStart.Remove(c as Behaviour);
        }
    }
}
