// Stand-in for Unity's Time: advanced by the engine loop by a fixed frame step, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float _time, _unscaledTime, _deltaTime, _unscaledDeltaTime, _fixedTime, _timeScale = 1f;
        static bool inFixed;
        public static float time { get { return inFixed ? _fixedTime : _time; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// In this stub this is the sum of the engine loop's frame steps, not wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return _unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0 ? 0 : value; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            _unscaledDeltaTime = dt;
            _unscaledTime += dt;
            _deltaTime = dt * _timeScale;
            _time += _deltaTime;
        }
        internal static void BeginFixed() { _fixedTime += fixedDeltaTime; inFixed = true; }
        internal static void EndFixed() { inFixed = false; }
        internal static void Reset() { _time = _unscaledTime = _deltaTime = _unscaledDeltaTime = _fixedTime = 0; _timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false; }
    }
}
