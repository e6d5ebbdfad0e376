// Stand-in for Unity's UnityEngine.Input (keys, mouse and touches come from a queue that the host or a test fills).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // A queued change to one input: a key or mouse button (its KeyCode), the mouse position or a finger.
        struct Pending { public int id; public Action apply; }
        const int MousePositionId = -1, TouchIdBase = -100;

        static readonly List<Pending> queue = new List<Pending>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> current = new List<Touch>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;

        // The buttons the game reads: Fire1 and Fire2 on the keys and mouse buttons of Unity's default input settings,
        // and the game's JumpLeft/JumpRight, which this stand-in maps to gamepad shoulder buttons JoystickButton4 and JoystickButton5.
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "JumpLeft", new[] { KeyCode.JoystickButton4 } },
            { "JumpRight", new[] { KeyCode.JoystickButton5 } },
        };
        // Keyboard axes as in Unity's defaults: negative keys, positive keys; sensitivity 3, gravity 3, snap.
        static readonly Dictionary<string, KeyCode[][]> axisKeys = new Dictionary<string, KeyCode[][]>
        {
            { "Horizontal", new[] { new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D } } },
            { "Vertical", new[] { new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W } } },
        };
        const float AxisSensitivity = 3f, AxisGravity = 3f;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetButtonDown(string buttonName) { return Array.Exists(Button(buttonName), down.Contains); }

        public static float GetAxis(string axisName) { Axis(axisName); return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName)
        {
            var keys = Axis(axisName);
            return (Array.Exists(keys[1], held.Contains) ? 1f : 0f) - (Array.Exists(keys[0], held.Contains) ? 1f : 0f);
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        public static int touchCount { get { return current.Count; } }
        public static Touch GetTouch(int index) { return current[index]; }

        static KeyCode[] Button(string name)
        {
            if (name != null && buttons.TryGetValue(name, out var keys)) return keys;
            throw new ArgumentException("Input: no button named " + name);
        }
        static KeyCode[][] Axis(string name)
        {
            if (name != null && axisKeys.TryGetValue(name, out var keys)) return keys;
            throw new ArgumentException("Input: no axis named " + name);
        }

        // Stand-in hooks for the host and tests. Each queues changes that BeginFrame applies in order; a change to
        // an input (a key, the mouse position, a finger) already changed in that frame waits for the next one, and so
        // do that input's later changes (so a key is down for one frame, then up).
        public static void PressKey(KeyCode key) { Enqueue((int)key, () => KeyDown(key)); Enqueue((int)key, () => KeyUp(key)); }
        public static void PressMouseButton(int button) { var k = KeyCode.Mouse0 + button; Enqueue((int)k, () => KeyDown(k)); }
        public static void ReleaseMouseButton(int button) { var k = KeyCode.Mouse0 + button; Enqueue((int)k, () => KeyUp(k)); }
        public static void SetMousePosition(Vector3 p) { Enqueue(MousePositionId, () => mouse = p); }
        public static void QueueTouch(Touch t) { Enqueue(TouchIdBase - t.fingerId, () => current.Add(t)); }

        // One touch per frame with finger 0: Began at from, Moved along the line, Ended at to.
        public static void QueueSwipe(Vector2 from, Vector2 to, int frames)
        {
            frames = Math.Max(frames, 2);
            Vector2 previous = from;
            for (int i = 0; i < frames; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / (float)(frames - 1));
                var phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
                QueueTouch(new Touch { fingerId = 0, position = p, deltaPosition = p - previous, phase = phase, tapCount = 1 });
                previous = p;
            }
        }

        public static void ResetAll()
        {
            queue.Clear(); held.Clear(); down.Clear(); up.Clear(); current.Clear(); axes.Clear();
            mouse = Vector3.zero;
        }

        // Called by the engine at the start of every frame: moves queued input into this frame's state.
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); current.Clear();
            var changed = new HashSet<int>();
            var waiting = new HashSet<int>();
            for (int i = 0; i < queue.Count; )
            {
                var p = queue[i];
                if (!waiting.Contains(p.id) && changed.Add(p.id)) { queue.RemoveAt(i); p.apply(); }
                else { waiting.Add(p.id); i++; }
            }
            for (int i = 0; i < current.Count; i++)
                if (current[i].phase != TouchPhase.Began && current[i].deltaTime == 0f) { var t = current[i]; t.deltaTime = Time.unscaledDeltaTime; current[i] = t; }
            foreach (var name in axisKeys.Keys)
            {
                float raw = GetAxisRaw(name), v = axes.TryGetValue(name, out float old) ? old : 0f;
                if (raw != 0f && v != 0f && Math.Sign(raw) != Math.Sign(v)) v = 0f;
                float step = (raw != 0f ? AxisSensitivity : AxisGravity) * Time.unscaledDeltaTime;
                axes[name] = v + Math.Clamp(raw - v, -step, step);
            }
        }

        static void Enqueue(int id, Action apply) { queue.Add(new Pending { id = id, apply = apply }); }
        static void KeyDown(KeyCode k) { if (held.Add(k)) down.Add(k); }
        static void KeyUp(KeyCode k) { if (held.Remove(k)) up.Add(k); }
    }
}
