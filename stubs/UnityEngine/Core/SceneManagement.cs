// Stand-in for Unity's SceneManager: scenes are registered by the host as builders; loading destroys the old scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int handle;
        public int buildIndex { get { return Scenes.Info(handle)?.index ?? -1; } }
        public string name { get { return Scenes.Info(handle)?.name; } }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // Stand-in hook: the host registers each scene of the build with the code that builds its objects.
        public static void RegisterScene(int buildIndex, string name, Action build) { Scenes.registered.RemoveAll(s => s.index == buildIndex); Scenes.registered.Add(new Scenes.Entry { index = buildIndex, name = name, build = build }); }

        public static Scene GetActiveScene() { return Scenes.Get(Scenes.activeHandle); }
        public static void LoadScene(int sceneBuildIndex) { Scenes.Request(Scenes.Find(sceneBuildIndex), null); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { var op = new AsyncOperation(); Scenes.Request(Scenes.Find(sceneBuildIndex), op); return op; }

        internal static void RaiseLoaded(Scene s) { sceneLoaded?.Invoke(s, LoadSceneMode.Single); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b) { activeSceneChanged?.Invoke(a, b); }
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.SceneManagement;

    internal static class Scenes
    {
        internal class Entry { public int index; public string name; public Action build; }
        internal class Pending { public Entry entry; public AsyncOperation op; public int frames; }
        internal const int DontDestroyHandle = -1;
        internal static readonly List<Entry> registered = new List<Entry>();
        static readonly Dictionary<int, Entry> loaded = new Dictionary<int, Entry>();
        internal static int activeHandle;
        static int nextHandle = 1;
        static readonly List<Pending> pending = new List<Pending>();

        internal static Entry Info(int handle)
        {
            if (handle == DontDestroyHandle) return new Entry { index = -1, name = "DontDestroyOnLoad" };
            return loaded.TryGetValue(handle, out var e) ? e : null;
        }
        internal static Scene Get(int handle) { return new Scene { handle = handle }; }
        internal static Entry Find(int index)
        {
            return registered.FirstOrDefault(e => e.index == index) ?? throw new ArgumentException("no scene registered with build index " + index);
        }
        internal static void Request(Entry entry, AsyncOperation op) { pending.Add(new Pending { entry = entry, op = op }); }

        // Runs at the end of each frame: a plain load happens now; an async one reports progress up to 0.9
        // and activates once allowSceneActivation is true.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null)
                {
                    p.frames++;
                    // Progress rises by a fixed 0.3 for each processed frame, whatever the scene
                    // holds, unlike Unity, where it follows the actual loading work: frames 1, 2
                    // and 3 give 0.3, 0.6 and then 0.9, where it stops.
                    p.op.progressValue = Mathf.Min(0.9f, p.frames * 0.3f);
                    if (p.op.progressValue < 0.9f || !p.op.allowSceneActivation) continue;
                }
                pending.Remove(p);
                Load(p.entry);
                p.op?.Complete();
                break;
            }
        }

        static void Load(Entry entry)
        {
            Scene old = Get(activeHandle);
            foreach (var go in Engine.gameObjects.ToArray())
                if (go.transform.parent == null && !go.destroyed && !go.isPrefabAsset && go.sceneHandle != DontDestroyHandle) Lifecycle.DestroyNow(go);
            if (activeHandle != 0) { SceneManager.RaiseUnloaded(old); loaded.Remove(activeHandle); }
            int handle = nextHandle++;
            loaded[handle] = entry;
            activeHandle = handle;
            SceneManager.RaiseActiveChanged(old, Get(handle));
            Engine.Guard(entry.build);
            SceneManager.RaiseLoaded(Get(handle));
        }

        internal static void Reset() { pending.Clear(); loaded.Clear(); activeHandle = 0; }
    }
}
