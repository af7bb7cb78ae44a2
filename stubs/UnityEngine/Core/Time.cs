// Stand-in for the engine's Time (UnityEngine): the clock the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static float _dt, _time, _fixedTime;
        internal static bool inFixed;

        /// <summary>Scaled frame time; inside FixedUpdate and the physics step, fixedDeltaTime (as the engine does).</summary>
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : _dt; } }
        public static float time { get { return inFixed ? _fixedTime : _time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            _dt = _time = _fixedTime = unscaledDeltaTime = unscaledTime = 0f;
            inFixed = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
